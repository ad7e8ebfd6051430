/*
 * Wraps objects from the trading platform's interop layer. FiltersManager listens for changes on
 * registered filters and calls an applier, holding changes back while application is suspended.
 * DateTimeFilterATCPWrap stores dates as whole-day integer OLE Automation values and raises
 * CurrentChanged only when a stored value actually changes. TradingProfile forwards properties and
 * order calls to a CProfile and relays its real-time and connection events. TradingProfileS keeps
 * TradingProfile wrappers keyed by profile ID, rebuilt by Load and updated by add and remove
 * notifications.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ZendeDor.TradeManager;

namespace ZendeDor.TradeManager{
    internal sealed class FiltersManager : IDisposable {
        private readonly List< IBaseFilterNotify > m_filters = new List< IBaseFilterNotify >();
        private readonly IFilterApplier m_applier;
        /// <summary>
        /// Nesting depth of SuspendApplyFilter calls. Filter changes are applied at once only while
        /// it is zero.
        /// </summary>
        private volatile int m_suspended_cnt;
        /// <summary>
        /// Set when a change arrives while suspended, so the matching resume can apply it once.
        /// </summary>
        private volatile bool m_need_apply;
        /// <summary>
        /// Passed to IFilterApplier.Apply on every apply.
        /// </summary>
        public bool SyncApply { get; set; }
        private volatile bool disposed;

        public FiltersManager( IFilterApplier _applier )  {
            m_applier = _applier;
        }
        public void Add( IBaseFilterNotify _filter ) {
            _filter.CurrentChanged += _filter_CurrentChanged;
            m_filters.Add( _filter );
        }

        /// <summary>
        /// Either applies now and clears the pending flag, or only records that an apply is owed.
        /// For example, after Suspend, Suspend and three filter changes, nothing is applied. The
        /// first Resume leaves the count at 1. The second Resume reaches 0 with the flag set, so
        /// Apply runs once.
        /// </summary>
        private void _filter_CurrentChanged(object sender, EventArgs e) {
            if(0 == m_suspended_cnt)  {
                m_need_apply = false;
                m_applier.Apply( SyncApply );
            }
            else {
                m_need_apply = true;
            }
        }

        /// <summary>
        /// Detaches from every added filter so they no longer call into this manager. A second call
        /// does nothing.
        /// </summary>
        public void Dispose() {
            if( disposed )
                return;
            disposed = true;
            foreach( var _filter in m_filters )
                _filter.CurrentChanged -= _filter_CurrentChanged;
            m_filters.Clear();
        }

        /// <summary>
        /// SyncApply is a plain flag, not a counter. Nested Start calls are undone by the first
        /// Finish.
        /// </summary>
        public void StartLoadFilterValues() {
            SyncApply = true;
        }

        public void FinishLoadFilterValues() {
            SyncApply = false;
        }

        public void SuspendApplyFilter()  {
            System.Threading.Interlocked.Increment(ref m_suspended_cnt);
        }

        /// <summary>
        /// Each call must pair with an earlier SuspendApplyFilter. Only the decrement that reaches
        /// zero while a change is pending triggers an apply, and it triggers exactly one.
        /// </summary>
        public void ResumeApplyFilter()  {
            if (System.Threading.Interlocked.Decrement(ref m_suspended_cnt) == 0 && m_need_apply  )
                _filter_CurrentChanged(this, EventArgs.Empty);
        }
    }
    /// <summary>
    /// The underlying filter holds integer day values, so only the date part of a DateTime
    /// survives.
    /// </summary>
    internal sealed  class DateTimeFilterATCPWrap : IDateTimeFilter, IDisposable {
        private readonly ATCenterProxy.interop.ITC_DateIntervalFilter m_src;
        public DateTimeFilterATCPWrap( ATCenterProxy.interop.ITC_DateIntervalFilter _src  ) {
            m_src = _src;
        }

        public DateTime From  {
            get { return _oa_date2date_time( m_src.from ); }
            set {
                // The change test compares the value read back after conversion. Setting another
                // time on the same day therefore raises no event.
                var old_from = From;
                m_src.from = _date_time2oa_date( value );
                if( old_from != From && null != CurrentChanged )
                    CurrentChanged( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// An integer OA date has no fractional part, so the result is always midnight. For
        /// example, 0 gives 30 December 1899.
        /// </summary>
        private static DateTime _oa_date2date_time( int _oa_dt ) {
            return DateTime.FromOADate( _oa_dt );
        }
        /// <summary>
        /// The cast truncates the fraction. For example, OA 45000.75 (18:00) is stored as 45000,
        /// and the time of day is lost.
        /// </summary>
        private static int _date_time2oa_date( DateTime _dt ) {
            return (int) _dt.ToOADate();
        }

        public DateTime To  {
            get { return _oa_date2date_time( m_src.to ); }
            set {
                var old_to = To;
                m_src.to = _date_time2oa_date( value );
                if( old_to != To && null != CurrentChanged )
                    CurrentChanged( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Writes both bounds before checking, so a change to either or both raises CurrentChanged
        /// at most once. Setting From and To separately could raise it twice.
        /// </summary>
        public void Set( DateTime from, DateTime to )  {
            var old_from = From;
            m_src.from = _date_time2oa_date( from );
            var old_to = To;
            m_src.to = _date_time2oa_date( to );
            if( old_from != From || old_to != To ) {
                if( null != CurrentChanged )
                    CurrentChanged( this, EventArgs.Empty );
            }
        }

        public event EventHandler CurrentChanged;
        private volatile bool disposed;
        public void Dispose() {
            if( disposed )
                return;
            disposed = true;
            // The release is skipped when the source is not a runtime-callable wrapper. Handlers
            // attached to CurrentChanged are left in place.
            if( Marshal.IsComObject( m_src ) ) Marshal.ReleaseComObject( m_src );
        }
    }

    /// <summary>
    /// Every public member except Dispose throws ObjectDisposedException after disposal.
    /// </summary>
    internal sealed class TradingProfile : ITradingProfile, IDisposable {
        public string Name {
            get {
                _check_for_disposed();
                return m_prof.Name;
            }
        }
        public string PluginName {
            get {
                _check_for_disposed();
                return m_prof.PluginName;
            }
        }
        public ATCenterProxy.interop.ETM_ConnectionChanged ConnectionState {
            get {
                _check_for_disposed();
                return m_prof.ConnectionState;
            }
        }
        public MCSymbolInfo CurrentSymbol {
            get  {
                _check_for_disposed();
                // Starts from a default struct and fills its two fields through the out
                // parameters.
                MCSymbolInfo result = default( MCSymbolInfo );
                m_prof.ManualTrading.GetCurrentSymbolEx( out result.symbol, out result.data_feed );
                return result;
            }
            set  {
                _check_for_disposed();
                m_prof.ManualTrading.PutCurrentSymbolExSync( value.symbol, value.data_feed );
            }
        }
        public string CurrentAccount {
            get  {
                _check_for_disposed();
                return m_prof.ManualTrading.CurrentAccount;
            }
            set {
                _check_for_disposed();
                m_prof.ManualTrading.CurrentAccountSync = value;
            }
        }
        public string[] Accounts {
            get  {
                _check_for_disposed();
                return m_prof.ManualTrading.Accounts;
            }
        }
        public ATCenterProxy.interop.MTPA_ModifiableOrderFields ModifiableFields {
            get  {
                _check_for_disposed();
                return m_prof.ModifiableOrderFields;
            }
        }

        public event TRealtime RT;
        public event TConnection Connection;

        private readonly ATCenterProxy.interop.CProfile m_prof;
        /// <summary>
        /// Subscribes to the platform profile's events. Dispose removes these handlers, so each
        /// wrapper must be disposed when it is dropped.
        /// </summary>
        public TradingProfile( ATCenterProxy.interop.CProfile _prof ) {
            m_prof = _prof;
            m_prof.OnRealTime += _prof_OnRealTime;
            m_prof.OnConnectionChanged += _prof_OnConnectionChanged;
        }
        public int PlaceOrder( OrderParams order ) {
            _check_for_disposed();
            return m_prof.ManualTrading.PlaceOrder3( order.AsMTPA );
        }
        public int[] PlaceOCOOrders( ATCenterProxy.interop.MTPA_OCOGroupType oco_type, params OrderParams[] orders )  {
            _check_for_disposed();
            // Converts each order with AsMTPA, keeping argument order. The platform's returned ID
            // array is passed back unchanged.
            return m_prof.ManualTrading.PlaceOCOGroupOrders( oco_type, ( from order in orders select order.AsMTPA ).ToArray() );
        }
        public void ModifyOrder( int order_id, OrderParams order, ATCenterProxy.interop.MTPA_ModifiableOrderFields fields_for_modify ) {
            _check_for_disposed();
            m_prof.ManualTrading.ModifyOrder( order_id, order.AsMTPA, fields_for_modify );
        }
        public void CancelOrder(int order_id) {
            _check_for_disposed();
            m_prof.ManualTrading.CancelOrder( order_id );
        }

        #region events
        /// <summary>
        /// Subscriber exceptions are caught and traced so they do not propagate back into the
        /// platform's callback.
        /// </summary>
        void _prof_OnRealTime( double bid, double ask ) {
            try {
                if( null != RT )
                    RT( bid, ask );
            } catch( Exception exc ) {
                Trace.TraceError( exc.ToString() );
            }
        }

        void _prof_OnConnectionChanged( ATCenterProxy.interop.ETM_ConnectionChanged _new_state ) {
            try {
                if( null != Connection )
                    Connection( _new_state );
            } catch( Exception exc ) {
                Trace.TraceError( exc.ToString() );
            }
        }
        #endregion
        private volatile bool disposed;
        /// <summary>
        /// Only unsubscribes from the profile's events. After this, property and order calls throw.
        /// </summary>
        public void Dispose()  {
            if( disposed )
                return;
            disposed = true;
            m_prof.OnRealTime -= _prof_OnRealTime;
            m_prof.OnConnectionChanged -= _prof_OnConnectionChanged;
        }
        private void _check_for_disposed() {
            if( disposed )
                throw new ObjectDisposedException( this.GetType().Name );
        }
    }

    internal sealed partial class TradingProfileS : IDisposable {
        private readonly ATCenterProxy.interop.CProfileS m_src;
        private volatile bool disposed;
        /// <summary>
        /// Every stored wrapper has subscribed to its profile's events and is disposed when
        /// replaced or removed.
        /// </summary>
        private readonly Dictionary< /*profile ID*/string, TradingProfile > m_items = new Dictionary< string, TradingProfile >();

        /// <summary>
        /// Keeps the dictionary keyed by profile ID in step with the platform. A repeated Add
        /// disposes the wrapper under that ID and replaces it. A Remove for an unknown ID is
        /// ignored.
        /// </summary>
        void _src_OnItemChanged( ATCenterProxy.interop.ETM_ChangeTypeOfEvent kind_of_changes, object[] _items ) {
            switch( kind_of_changes ) {
                case ATCenterProxy.interop.ETM_ChangeTypeOfEvent.ETM_ChangeAdd:
                    foreach( var item in _items ) {
                        // Items are expected to be CProfile objects. Any other type throws
                        // InvalidCastException.
                        var profile = (ATCenterProxy.interop.CProfile) item;
                        var old = default( TradingProfile );
                        if( m_items.TryGetValue( profile.ID, out old ) )
                            old.Dispose();
                        // Adds the new wrapper or overwrites the disposed one under the same ID.
                        m_items[ profile.ID ] = new TradingProfile( profile );
                    }
                    break;
                case ATCenterProxy.interop.ETM_ChangeTypeOfEvent.ETM_ChangeRemove:
                    foreach( var item in _items ) {
                        var _profile_id = ( (ATCenterProxy.interop.CProfile)item ).ID;
                        var profile = default( TradingProfile );
                        if( m_items.TryGetValue( _profile_id, out profile ) ) {
                            // Removed from the dictionary before disposal, so Profiles never
                            // returns a wrapper that has just been disposed.
                            m_items.Remove( _profile_id );
                            profile.Dispose();
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Disposes and drops the current wrappers first, so reloading leaves no old event
        /// subscriptions behind. It then wraps each profile the platform currently reports.
        /// </summary>
        public void Load() {
            _clear_items();
            foreach( var item in (object[]) m_src.Profiles ) {
                var profile = (ATCenterProxy.interop.CProfile) item;
                m_items[ profile.ID ] = new TradingProfile( profile );
            }
        }
        private void _clear_items() {
            foreach( var profile in m_items.Values )
                profile.Dispose();
            m_items.Clear();
        }

        /// <summary>
        /// Returns a snapshot copy. Later adds and removes do not change an array already returned,
        /// and it may still hold wrappers that have since been disposed.
        /// </summary>
        public ITradingProfile[] Profiles {
            get {
                return m_items.Values.ToArray();
            }
        }
    }

}
