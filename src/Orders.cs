/*
 * Specializes the data source for strategy orders taken from the trading center proxy. One
 * StrategyOrders collection does three jobs: it is the change-event source, it supplies the
 * converter's full list, and it owns the filter objects that six wrappers here register with a
 * FiltersManager. The manager calls back through IFilterApplier.Apply to push filter changes,
 * either synchronously or not. The UseMapping setting sets the collection's mapping mode and also
 * picks which order ID becomes the map key.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    internal sealed class Orders : DataSource <Order>, IOrders, IFilterApplier
    {
        #region private class Convertor

        /// <summary>
        /// Wraps each raw COM order item in an Order and can list every item currently in the order
        /// collection.
        /// </summary>
        private sealed class Convertor : IEntityConvertor <Order>, IDisposable
        {
            readonly private ITC_OrderList m_src;
            private volatile bool disposed;

            public Convertor(ITC_OrderList _src) { m_src = _src; }

            public Order ToEntity(object _item) { return new Order((ITC_OrderItem)_item); }


            #region IEntityConvertor<Order> Members


            /// <summary>
            /// Reads Count once and copies items by index into a new array, so each call returns a
            /// fresh snapshot.
            /// </summary>
            public object[] All
            {
                get
                {
                    var coll = new List<object>();

                    for (int i = 0, count = m_src.Count; i < count; i++ )
                        coll.Add(m_src[i]);

                    return coll.ToArray();
                }
            }

            #endregion

            /// <summary>
            /// The flag makes repeated calls do nothing. The COM reference is released only when
            /// the source really is a runtime callable wrapper.
            /// </summary>
            public void Dispose()
            {
                if (disposed)
                    return;

                disposed = true;

                if (Marshal.IsComObject(m_src)) Marshal.ReleaseComObject(m_src);
            }
        }
        #endregion

        readonly private ListFilterATCPWrapString       m_profile_filter;
        readonly private ListFilterATCPWrapString       m_accounts_filter;
        readonly private ListFilterATCPWrapString       m_symbols_filter;
        readonly private ListFilterATCPWrap <ETM_FilterOrdersStates> m_states_filter;
        readonly private DateTimeFilterATCPWrap         m_date_time_fltr;
        readonly private ListFilterATCPWrapInt          m_strategy_id_filter;
        readonly private FiltersManager                 m_filter_manager;

        readonly private COrdersCollClass               m_order_src;

        /// <summary>
        /// Starts as true, so orders are keyed by MCBasedID until UseMapping is set.
        /// </summary>
        private bool m_use_mapping = true;

        /// <summary>
        /// Each wrapper is built around the collection's own filter object and then registered with
        /// a manager that receives this instance as its applier.
        /// </summary>
        public Orders(ITradingCenter _proxy)
            : base((ITC_ItemsChanged_Event)_proxy.TradeInfo.StrategyOrders, new Convertor(_proxy.TradeInfo.StrategyOrders))
        {
            m_order_src = (COrdersCollClass)_proxy.TradeInfo.StrategyOrders;

            m_filter_manager = new FiltersManager(this);

            m_filter_manager.Add(m_profile_filter = new ListFilterATCPWrapString(m_order_src.ProfileFilter));
            m_filter_manager.Add(m_accounts_filter = new ListFilterATCPWrapString(m_order_src.AccountFilter));
            m_filter_manager.Add(m_symbols_filter = new ListFilterATCPWrapString(m_order_src.SymbolFilter));

            m_filter_manager.Add(m_states_filter = new ListFilterATCPWrapOrderStates(m_order_src.OrdersStateFilter));
            m_filter_manager.Add(m_date_time_fltr = new DateTimeFilterATCPWrap(m_order_src.TimeFilter));
            m_filter_manager.Add(m_strategy_id_filter = new ListFilterATCPWrapInt(m_order_src.StrategyIDFilter));
        }
        /// <summary>
        /// The filter wrappers and the manager are disposed first, then the base source. The order
        /// collection's COM reference is released last.
        /// </summary>
        public override void Dispose()
        {
            if (disposed)
                return;

            m_profile_filter.Dispose();
            m_accounts_filter.Dispose();
            m_symbols_filter.Dispose();
            m_states_filter.Dispose();
            m_date_time_fltr.Dispose();
            m_strategy_id_filter.Dispose();
            m_filter_manager.Dispose();

            base.Dispose();

            if (Marshal.IsComObject(m_order_src)) Marshal.ReleaseComObject(m_order_src);
        }

        /// <summary>
        /// With sync true the collection's ApplySync is called and the method returns. Otherwise
        /// Apply is called.
        /// </summary>
        void IFilterApplier.Apply(bool sync)
        {
            if (sync)
            {
                m_order_src.ApplySync();
                return;
            }

            m_order_src.Apply();
        }

        public IListFilter<string> ProfileFltr { get { return m_profile_filter; } }
        public IListFilter<string> AccountFltr { get { return m_accounts_filter; } }
        public IListFilter<string> SymbolFltr { get { return m_symbols_filter; } }
        public IListFilter<ETM_FilterOrdersStates> StatesFilter { get { return m_states_filter; } }
        public IDateTimeFilter IntervalFltr { get { return m_date_time_fltr; } }
        public IListFilter<int> StrategyIDFltr { get { return m_strategy_id_filter; } }
        public FiltersManager FiltersManager { get { return m_filter_manager; } }
        /// <summary>
        /// Write-only. One chained assignment updates both the collection's flag and the local
        /// field that get_id reads.
        /// </summary>
        public bool UseMapping { set { m_order_src.UseMapping = m_use_mapping = value; } }

        /// <summary>
        /// Example: with mapping on, an order is keyed by MCBasedID, and with it off, by
        /// BrokerBasedID.
        /// </summary>
        protected override string get_id(Order _obj) { return (m_use_mapping) ? _obj.MCBasedID : _obj.BrokerBasedID; }

        /// <summary>
        /// Passes straight through to the manager, as does ResumeFilterApply.
        /// </summary>
        public void SuspendFilterApply()
        {
            FiltersManager.SuspendApplyFilter();
        }
        public void ResumeFilterApply()
        {
            FiltersManager.ResumeApplyFilter();
        }
    }
}
