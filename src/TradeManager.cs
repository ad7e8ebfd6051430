/*
 * Owns one native trading center proxy and builds the accounts, positions, orders, logs and
 * trading profile sources from it on first access, activating the matching native source before
 * returning it. The getters use double-checked locking on this over volatile fields. A second
 * construction path creates the proxy on its own MTA active-object thread for studies; such
 * instances are cached per key in a static dictionary, and their Dispose runs the cleanup on that
 * same thread. Cleanup disposes every source, then fully releases the proxy.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Threading;
using ATCenterProxy.interop;
using IxteTo.ActiveObject;

#endregion

namespace ZendeDor.TradeManager
{
    #region TradeManager

    public sealed class TradeManager : ITradeManager
    {
        //--------------------Composition-----------------------
        private volatile Accounts m_accounts_src;
        /// <summary>
        /// Volatile fields let the unlocked first check in each getter see an assigned reference
        /// without taking the lock.
        /// </summary>
        private volatile Positions m_positions_src;
        private volatile Orders m_orders_src;
        private volatile Logs m_logs_src;
        private volatile TradingProfileS m_profiles;
        private CATCenterProxyObj m_ATCProxy;
        //------------------------------------------------------
        
        internal CATCenterProxyObj RawImpl  { get { return m_ATCProxy; } }
        
        #region Construction

        /// <summary>
        /// The control uses (false, true): events are not processed explicitly and the proxy is
        /// master.
        /// </summary>
        public TradeManager(bool _explicit_proc_events, bool _master)
        {
            m_ATCProxy = new CATCenterProxyObjClass();
            m_ATCProxy.ExplicitProcessEvents = _explicit_proc_events;
            m_ATCProxy.Master = _master;
        }
        
        /// <summary>
        /// Default is explicit event processing on and not master.
        /// </summary>
        public TradeManager() : this(true, false)
        {}
        
        #endregion

        #region Dispose

        private volatile bool disposed;

        /// <summary>
        /// Disposes a non-null field and then sets it to null through the ref.
        /// </summary>
        private static void dispose<T>(ref T _obj) where T : class, IDisposable
        {
            if (!ReferenceEquals(null, _obj))
                _obj.Dispose();
            _obj = null;
        }
        
        public void Dispose()
        {
            #region Implementation

            // The flag is set before cleanup, so a second call returns at once.
            if (disposed)
                return;
            
            disposed = true;
            
            // A studies instance cleans up synchronously on the thread that created its proxy,
            // then stops that thread.
            if (m_for_studies)
            {
                m_ao_for_studies.DoSync(() => dispose_impl());
                m_ao_for_studies.Dispose();
            }
            else
                 dispose_impl();
            #endregion
        }

        /// <summary>
        /// Sources go first, since each was built from the proxy released after them.
        /// </summary>
        private void dispose_impl()
        {
            dispose(ref m_accounts_src);
            dispose(ref m_positions_src);
            dispose(ref m_orders_src);
            dispose(ref m_logs_src);
            dispose(ref m_profiles);
            #region Comment

            /// There are suggestes, to call ReleaseComObject() twice. But it seems for this
            /// particular situation FinalReleaseComObject() is best choice.

            #endregion
            if (System.Runtime.InteropServices.Marshal.IsComObject(m_ATCProxy)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(m_ATCProxy);
            m_ATCProxy = null;
        }
        #endregion
        
        #region Properties

        #region Interface Implementation

        public ITradingProfile[] TradingProfiles
        {
            get
            {
                if (ReferenceEquals(null, m_profiles))
                    lock (this)
                    {
                        if (ReferenceEquals(null, m_profiles))
                        {
                            // The field is assigned only after Load and ProcessEvents, so the
                            // unlocked check never sees a profile set still loading.
                            TradingProfileS p = new TradingProfileS(m_ATCProxy);
                            p.Load();
                            ProcessEvents();
                            m_profiles = p;
                        }
                    }
                return m_profiles.Profiles;
            }
        }
        
        public ITradingData TradingData     { get { return this; } }

        public void ProcessEvents(TimeSpan max_time)
        {
            // The span is passed as whole milliseconds; the default one minute becomes 60000.
            m_ATCProxy.ProcessEvents((uint)max_time.TotalMilliseconds);
        }
        
        public void ProcessEvents()
        {
            ProcessEvents(TimeSpan.FromMinutes(1));
        }
        #endregion

        #region ITradingData

        public IAccounts Accounts
        {
            get
            {
                if (ReferenceEquals(null, m_accounts_src))
                    lock (this)
                    {
                        // The wrapper is created and then its native source activated
                        // synchronously, inside the lock.
                        if (ReferenceEquals(null, m_accounts_src))
                        {
                            m_accounts_src = new Accounts(m_ATCProxy);
                            m_ATCProxy.TradeInfo.ActivateExSync(ETM_DataSourceTypes.TM_Source_Accounts_Info);
                        }
                    }
                return m_accounts_src;
            }
        }

        public IPositions Positions
        {
            get
            {
                if (ReferenceEquals(null, m_positions_src))
                    lock (this)
                    {
                        if (ReferenceEquals(null, m_positions_src))
                        {
                            m_positions_src = new Positions(m_ATCProxy);
                            m_ATCProxy.TradeInfo.ActivateExSync(ETM_DataSourceTypes.TM_Source_Open_Position);
                        }
                    }
                return m_positions_src;
            }
        }

        public IOrders Orders
        {
            get
            {
                if (ReferenceEquals(null, m_orders_src))
                    lock (this)
                    {
                        if (ReferenceEquals(null, m_orders_src))
                        {
                            m_orders_src = new Orders(m_ATCProxy);
                            m_ATCProxy.TradeInfo.ActivateExSync(ETM_DataSourceTypes.TM_Source_Working_Orders);
                        }
                    }
                return m_orders_src;
            }
        }

        public ILogs Logs
        {
            get
            {
                if (ReferenceEquals(null, m_logs_src))
                    lock (this)
                    {
                        if (ReferenceEquals(null, m_logs_src))
                        {
                            m_logs_src = new Logs(m_ATCProxy);
                            m_ATCProxy.TradeInfo.ActivateExSync(ETM_DataSourceTypes.TM_Source_Logs);
                        }
                    }
                return m_logs_src;
            }
        }

        #endregion

        #endregion

        private static long UniqueID = 0;

        public static long GetUniqueID
        {
            // Each read returns the next value from a shared counter, starting at 1, with no two
            // threads getting the same value.
            get { return Interlocked.Increment(ref UniqueID); }
        }

        //---------------------TradeManager For Studies----------------------
        private static Dictionary<long, TradeManager> instanceForStudies;

        /// <summary>
        /// CompareExchange installs the dictionary only if it is still null, so racing first
        /// callers share one; a key gets a studies instance on first request and the same one
        /// afterwards.
        /// </summary>
        public static TradeManager TMForStudiesInstance(long key)
        {
            if (instanceForStudies == null)
                Interlocked.CompareExchange(ref instanceForStudies, new Dictionary<long, TradeManager>(), null);

            lock (instanceForStudies)
            {
                if (!(instanceForStudies.ContainsKey(key)))
                    instanceForStudies.Add(key, new TradeManager(true));

                return instanceForStudies[key];
            }
        }

        /// <summary>
        /// Returns true when there is no dictionary or the key was removed, false when the key is
        /// absent; the removed instance is not disposed here.
        /// </summary>
        public static bool StudyUnsubscribeTM(long key)
        {
            if (instanceForStudies == null)
                return true;

            lock (instanceForStudies)
            {
                if (!(instanceForStudies.ContainsKey(key)))
                    return false;

                instanceForStudies.Remove(key);
                return true;
            }
        }

        private bool m_for_studies = false;
        private ActiveObject m_ao_for_studies;

        /// <summary>
        /// The argument is never read; any call takes the studies path, and the proxy is created
        /// inside DoSync on the new MTA thread.
        /// </summary>
        public TradeManager(bool dummy_for_studies)
        {
            m_for_studies = true;
            m_ao_for_studies = new ActiveObjectOnThread(true, ApartmentState.MTA);
            m_ao_for_studies.DoSync<CATCenterProxyObj>(() =>
            {
                m_ATCProxy = new CATCenterProxyObjClass();
                m_ATCProxy.ExplicitProcessEvents = true;
                m_ATCProxy.Master = false;
                return m_ATCProxy;
            });
        }
    }

    #endregion
}
