// Stand-in for the trading platform's COM interop (ATCenterProxy.interop): the item lists and
// their filters. A list shows the items that pass all its filters and sends its notifications
// through the proxy, which queues them while ExplicitProcessEvents is true.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ATCenterProxy.interop
{
    public abstract class CEventSource : ITC_ItemsChanged_Event
    {
        internal readonly CATCenterProxyObjClass m_proxy;

        internal CEventSource(CATCenterProxyObjClass _proxy)
        {
            m_proxy = _proxy;
        }

        public event ITC_ItemsChanged_OnItemChangedEventHandler OnItemChanged;

        internal void send(ETM_ChangeTypeOfEvent kind, params object[] items)
        {
            m_proxy.Post(() =>
            {
                var handler = OnItemChanged;
                if (handler != null)
                    handler(kind, items);
            });
        }
    }

    internal sealed class CListLikeFilterClass : CEventSource, ITC_ListLikeFilter
    {
        private readonly Func<object, object> m_field;
        private readonly Func<object, object, bool> m_match;
        private readonly List<object> m_values = new List<object>();
        private object m_current;
        private bool m_is_default = true;
        private bool m_reset_empty;

        public CListLikeFilterClass(CATCenterProxyObjClass _proxy, Func<object, object> _field, Func<object, object, bool> _match)
            : base(_proxy)
        {
            m_field = item => norm(_field(item));
            m_match = _match ?? Equals;
        }

        /// <summary>
        /// Enumerations travel as their int values, as they do over COM.
        /// </summary>
        private static object norm(object _value)
        {
            return _value is Enum ? Convert.ToInt32(_value) : _value;
        }

        public object Current
        {
            get { return m_current; }
            set
            {
                m_current = norm(value);
                m_is_default = m_reset_empty && string.IsNullOrEmpty(Convert.ToString(value));
            }
        }

        public bool CurrentIsDefault { get { return m_is_default; } }

        public void SetCurrentAsDefault()
        {
            m_current = null;
            m_is_default = true;
        }

        public void ResetEmptyFilter2Default(bool reset)
        {
            m_reset_empty = reset;
        }

        internal bool Passes(object item)
        {
            return m_is_default || m_match(m_current, m_field(item));
        }

        /// <summary>
        /// Sends the values of these items that the filter has not offered yet.
        /// </summary>
        internal void Collect(IEnumerable<object> items)
        {
            var added = items.Select(m_field).Where(v => v != null && !m_values.Contains(v)).Distinct().ToArray();
            if (added.Length == 0)
                return;
            m_values.AddRange(added);
            send(ETM_ChangeTypeOfEvent.trmDataAppended, added);
        }
    }

    internal sealed class CDateIntervalFilterClass : ITC_DateIntervalFilter
    {
        private readonly Func<object, DateTime> m_field;

        public CDateIntervalFilterClass(Func<object, DateTime> _field)
        {
            m_field = _field;
            from = to = (int)DateTime.Today.ToOADate();
        }

        public int from { get; set; }
        public int to { get; set; }

        internal bool Passes(object item)
        {
            var day = (int)m_field(item).Date.ToOADate();
            return from <= day && day <= to;
        }
    }

    public abstract class CItemsCollClass : CEventSource, ITC_List
    {
        internal readonly List<object> m_items = new List<object>();
        private readonly List<Func<object, bool>> m_filters = new List<Func<object, bool>>();
        private readonly List<CListLikeFilterClass> m_list_filters = new List<CListLikeFilterClass>();
        private bool m_active;

        internal CItemsCollClass(CATCenterProxyObjClass _proxy)
            : base(_proxy)
        {
        }

        internal ITC_ListLikeFilter list_filter(Func<object, object> field, Func<object, object, bool> match = null)
        {
            var f = new CListLikeFilterClass(m_proxy, field, match);
            m_list_filters.Add(f);
            m_filters.Add(f.Passes);
            return f;
        }

        internal ITC_DateIntervalFilter date_filter(Func<object, DateTime> field)
        {
            var f = new CDateIntervalFilterClass(field);
            m_filters.Add(f.Passes);
            return f;
        }

        private bool passes(object item)
        {
            return m_filters.All(f => f(item));
        }

        private object[] shown { get { return m_items.Where(passes).ToArray(); } }

        public int Count { get { return shown.Length; } }

        public object this[int index] { get { return shown[index]; } }

        public bool UseMapping { get; set; }

        internal void Activate()
        {
            m_active = true;
            send(ETM_ChangeTypeOfEvent.ctCollection, shown);
            foreach (var f in m_list_filters)
                f.Collect(m_items);
        }

        public void Apply()
        {
            ApplySync();
        }

        public void ApplySync()
        {
            send(ETM_ChangeTypeOfEvent.ctStartFiltering);
            send(ETM_ChangeTypeOfEvent.ctClear);
            send(ETM_ChangeTypeOfEvent.ctCollection, shown);
            send(ETM_ChangeTypeOfEvent.ctFinishFiltering);
        }

        /// <summary>
        /// Adds a new item or reports a changed one; a changed item that no longer passes the
        /// filters leaves the list's view.
        /// </summary>
        internal void Put(object item)
        {
            bool is_new = !m_items.Contains(item);
            if (is_new)
                m_items.Add(item);
            if (!m_active)
                return;
            foreach (var f in m_list_filters)
                f.Collect(new[] { item });
            if (passes(item))
                send(ETM_ChangeTypeOfEvent.ctObjSets, item);
            else if (!is_new)
                send(ETM_ChangeTypeOfEvent.ctDestroyObj, item);
        }

        internal void Remove(object item)
        {
            if (m_items.Remove(item) && m_active && passes(item))
                send(ETM_ChangeTypeOfEvent.ctDestroyObj, item);
        }
    }

    internal sealed class CAccountsCollClass : CItemsCollClass, ITC_AccountList
    {
        public CAccountsCollClass(CATCenterProxyObjClass _proxy) : base(_proxy) { }
    }

    internal sealed class COpenPositionsCollClass : CItemsCollClass, ITC_OpenPositionList, ITC_PositionListFilter
    {
        public COpenPositionsCollClass(CATCenterProxyObjClass _proxy)
            : base(_proxy)
        {
            BrokerFilter = list_filter(i => ((ITC_PositionItem)i).Profile);
            AccountFilter = list_filter(i => ((ITC_PositionItem)i).Account);
            SymbolFilter = list_filter(i => ((ITC_PositionItem)i).Symbol);
        }

        public ITC_ListLikeFilter BrokerFilter { get; private set; }
        public ITC_ListLikeFilter AccountFilter { get; private set; }
        public ITC_ListLikeFilter SymbolFilter { get; private set; }
    }

    public sealed class COrdersCollClass : CItemsCollClass, ITC_OrderList
    {
        internal COrdersCollClass(CATCenterProxyObjClass _proxy)
            : base(_proxy)
        {
            ProfileFilter = list_filter(i => ((ITC_OrderItem)i).Profile);
            AccountFilter = list_filter(i => ((ITC_OrderItem)i).Account);
            SymbolFilter = list_filter(i => ((ITC_OrderItem)i).Symbol);
            OrdersStateFilter = list_filter(i => state_group((OrderItem)i), (cur, val) =>
                (int)cur == (int)ETM_FilterOrdersStates.ETM_FOS_All || cur.Equals(val) ||
                (int)cur == (int)ETM_FilterOrdersStates.ETM_FOS_PendingAndFilled && (int)val != (int)ETM_FilterOrdersStates.ETM_FOS_CancelledAndRejected);
            StrategyIDFilter = list_filter(i => ((ITC_OrderItem)i).StrategyID);
            TimeFilter = date_filter(i => ((ITC_OrderItem)i).GeneratedDT);
        }

        private static ETM_FilterOrdersStates state_group(OrderItem o)
        {
            if (o.IsLive)
                return ETM_FilterOrdersStates.ETM_FOS_Pending;
            return o.State == ETM_OrderState.ETM_OS_Filled ? ETM_FilterOrdersStates.ETM_FOS_Filled : ETM_FilterOrdersStates.ETM_FOS_CancelledAndRejected;
        }

        public ITC_ListLikeFilter ProfileFilter { get; private set; }
        public ITC_ListLikeFilter AccountFilter { get; private set; }
        public ITC_ListLikeFilter SymbolFilter { get; private set; }
        public ITC_ListLikeFilter OrdersStateFilter { get; private set; }
        public ITC_ListLikeFilter StrategyIDFilter { get; private set; }
        public ITC_DateIntervalFilter TimeFilter { get; private set; }
    }

    public sealed class CLogsCollClass : CItemsCollClass, ITC_LogList
    {
        internal CLogsCollClass(CATCenterProxyObjClass _proxy)
            : base(_proxy)
        {
            BrokerFilter = list_filter(i => ((ITC_LogItem)i).Profile);
            SourceFilter = list_filter(i => ((ITC_LogItem)i).Source);
            SymbolFilter = list_filter(i => ((ITC_LogItem)i).Symbol);
            CategoryFilter = list_filter(i => ((ITC_LogItem)i).Category);
            TimeFilter = date_filter(i => ((ITC_LogItem)i).Time);
        }

        public ITC_ListLikeFilter BrokerFilter { get; private set; }
        public ITC_ListLikeFilter SourceFilter { get; private set; }
        public ITC_ListLikeFilter SymbolFilter { get; private set; }
        public ITC_ListLikeFilter CategoryFilter { get; private set; }
        public ITC_DateIntervalFilter TimeFilter { get; private set; }
    }
}
