/*
 * Presents the trading center's open position list as a DataSource of Position, turning each
 * native item into a Position through Convertor. The list's broker, account and symbol filters are
 * wrapped as string list filters and registered with a FiltersManager that gets this object as its
 * IFilterApplier. UseMapping switches both the native list's mapping and how get_id keys each
 * position.
 */
#region Usings

using System.Collections.Generic;
using System.Linq;
using ATCenterProxy.interop;

#endregion

namespace ZendeDor.TradeManager
{
    #region Position

    internal sealed class Positions : DataSource<Position>, IPositions, IFilterApplier
    {
        private readonly ITC_OpenPositionList m_src;
        private readonly ListFilterATCPWrapString m_profile_filter, m_accounts_filter, m_symbols_filter;
        private readonly FiltersManager m_filters_manager;
        
        private bool m_use_mapping = true;
        
        #region Construction

        /// <summary>
        /// The same native list serves as the change-event source and, through Convertor, as the
        /// item source.
        /// </summary>
        public Positions(ITradingCenter _tc)
            : base((ITC_ItemsChanged_Event)_tc.TradeInfo.OpenPositions, new Convertor(_tc.TradeInfo.OpenPositions))
        {
            m_src = _tc.TradeInfo.OpenPositions;

            // The position list is also its own filter set; the three filters come from it.
            ITC_PositionListFilter filters = (ITC_PositionListFilter)m_src;
            m_profile_filter    = new ListFilterATCPWrapString(filters.BrokerFilter);
            m_accounts_filter   = new ListFilterATCPWrapString(filters.AccountFilter);
            m_symbols_filter    = new ListFilterATCPWrapString(filters.SymbolFilter);

            m_filters_manager = new FiltersManager(this);
            m_filters_manager.Add(m_profile_filter);
            m_filters_manager.Add(m_accounts_filter);
            m_filters_manager.Add(m_symbols_filter);
        }

        #endregion
        
        #region Interfaces

        #region IPositions

        public IListFilter<string> AccountFltr
        {
            get { return m_accounts_filter; }
        }
        
        public IListFilter<string> SymbolFltr
        {
            get { return m_symbols_filter; }
        }

        public bool UseMapping
        {
            // The chained assignment sets the native list's flag and the local field to the same
            // value.
            set { ((ITC_PositionListFilter)m_src).UseMapping = m_use_mapping = value; }
        }

        /// <summary>
        /// sync chooses ApplySync on the native list instead of Apply.
        /// </summary>
        void IFilterApplier.Apply(bool sync)
        {
            ITC_PositionListFilter filters = (ITC_PositionListFilter)m_src;
            if (sync)
                filters.ApplySync();
            else
                filters.Apply();
        }

        public IListFilter<string> ProfileFltr
        {
            get { return m_profile_filter; }
        }
        
        public FiltersManager FiltersManager
        {
            get { return m_filters_manager; }
        }
        
        /// <summary>
        /// Disposes the three filters and the manager before base, then releases the native list if
        /// it is a COM object.
        /// </summary>
        public override void Dispose()
        {
            if (disposed)
                return;
            
            m_profile_filter.Dispose();
            m_accounts_filter.Dispose();
            m_symbols_filter.Dispose();
            m_filters_manager.Dispose();
            
            base.Dispose();
            if (System.Runtime.InteropServices.Marshal.IsComObject(m_src)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_src);
        }

        #endregion

        #endregion

        /// <summary>
        /// With mapping off a position is keyed by its BrokerID; otherwise the base rule applies.
        /// </summary>
        protected override string get_id(Position _obj)
        {
            if (!m_use_mapping)
                return _obj.BrokerID;
            else 
                return base.get_id(_obj);
        }

        #region Helper

        private sealed class Convertor : IEntityConvertor<Position>
        {
            private readonly ITC_OpenPositionList m_src;
            private volatile bool disposed;
            
            #region Construction

            public Convertor(ITC_OpenPositionList _src)
            {
                m_src = _src;
            }

            #endregion

            public Position ToEntity(object _item)
            {
                return new Position((ITC_PositionItem)_item);
            }
            
            /// <summary>
            /// Snapshots the list by index from 0 to Count - 1; Count is read again on each pass.
            /// </summary>
            public object[] All
            {
                get 
                {
                    List<object> r = new List<object>();
                    for (int i=0; i<m_src.Count; ++i)
                        r.Add(m_src[i]);
                    return r.ToArray();
                }
            }

            /// <summary>
            /// The flag makes a second call return without releasing the list again.
            /// </summary>
            public void Dispose()
            {
                if (disposed)
                    return;
                
                disposed = true;
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_src)) System.Runtime.InteropServices.Marshal.ReleaseComObject(m_src);
            }
        }

        #endregion
    }

    #endregion
}
