// Stand-in for the trading platform's COM interop (ATCenterProxy.interop): the broker profiles
// and their manual trading. Add, Remove and ChangeConnectionState are the platform's side of a
// profile coming or going and of a connection change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ATCenterProxy.interop
{
    public delegate void CProfile_OnRealTimeEventHandler(double bid, double ask);
    public delegate void CProfile_OnConnectionChangedEventHandler(ETM_ConnectionChanged state);

    public sealed class CProfileS : CEventSource
    {
        internal readonly List<CProfile> m_profiles = new List<CProfile>();

        internal CProfileS(CATCenterProxyObjClass _proxy) : base(_proxy) { }

        public object Profiles { get { return m_profiles.Cast<object>().ToArray(); } }

        public void Add(CProfile profile)
        {
            m_profiles.RemoveAll(p => p.ID == profile.ID);
            m_profiles.Add(profile);
            send(ETM_ChangeTypeOfEvent.ETM_ChangeAdd, profile);
        }

        public void Remove(CProfile profile)
        {
            if (m_profiles.Remove(profile))
                send(ETM_ChangeTypeOfEvent.ETM_ChangeRemove, profile);
        }
    }

    public sealed class CProfile
    {
        public string ID { get; internal set; }
        public string Name { get; internal set; }
        public string PluginName { get; internal set; }
        public ETM_ConnectionChanged ConnectionState { get; internal set; }
        public MTPA_ModifiableOrderFields ModifiableOrderFields { get; internal set; }
        public CManualTrading ManualTrading { get; internal set; }

        public event CProfile_OnRealTimeEventHandler OnRealTime;
        public event CProfile_OnConnectionChangedEventHandler OnConnectionChanged;

        public void ChangeConnectionState(ETM_ConnectionChanged state)
        {
            ConnectionState = state;
            ManualTrading.m_proxy.Post(() =>
            {
                var handler = OnConnectionChanged;
                if (handler != null)
                    handler(state);
            });
        }

        internal void RaiseRealTime(double bid, double ask)
        {
            ManualTrading.m_proxy.Post(() =>
            {
                var handler = OnRealTime;
                if (handler != null)
                    handler(bid, ask);
            });
        }
    }

    public sealed class CManualTrading
    {
        internal readonly CATCenterProxyObjClass m_proxy;
        private readonly CProfile m_profile;
        private string m_symbol, m_data_feed;

        internal CManualTrading(CATCenterProxyObjClass _proxy, CProfile _profile)
        {
            m_proxy = _proxy;
            m_profile = _profile;
        }

        /// <summary>
        /// The accounts of the account list that belong to this profile.
        /// </summary>
        public string[] Accounts
        {
            get { return m_proxy.m_accounts.m_items.Cast<ITC_AccountItem>().Where(a => a.Profile == m_profile.Name).Select(a => a.Name).ToArray(); }
        }

        public string CurrentAccount { get; private set; }

        public string CurrentAccountSync { set { CurrentAccount = value; } }

        public void GetCurrentSymbolEx(out string symbol, out string data_feed)
        {
            symbol = m_symbol;
            data_feed = m_data_feed;
        }

        public void PutCurrentSymbolExSync(string symbol, string data_feed)
        {
            m_symbol = symbol;
            m_data_feed = data_feed;
            QuoteItem quote;
            if (m_proxy.m_quotes.TryGetValue(symbol, out quote))
                m_profile.RaiseRealTime(quote.Bid, quote.Ask);
        }

        public int PlaceOrder3(MTPA_Order order)
        {
            return m_proxy.place(m_profile.Name, CurrentAccount, m_symbol, order, null);
        }

        public int[] PlaceOCOGroupOrders(MTPA_OCOGroupType type, MTPA_Order[] orders)
        {
            var group = "OCO" + (m_proxy.m_last_order_id + 1);
            return orders.Select(o => m_proxy.place(m_profile.Name, CurrentAccount, m_symbol, o, group)).ToArray();
        }

        public void ModifyOrder(int order_id, MTPA_Order order, MTPA_ModifiableOrderFields fields)
        {
            var item = m_proxy.order(order_id);
            if (fields.HasFlag(MTPA_ModifiableOrderFields.MTPA_MOF_Contracts))
                item.Contracts = order.Contracts;
            if (fields.HasFlag(MTPA_ModifiableOrderFields.MTPA_MOF_LimitPrice))
                item.LimitPrice = order.LimitPrice;
            if (fields.HasFlag(MTPA_ModifiableOrderFields.MTPA_MOF_StopPrice))
                item.StopPrice = order.StopPrice;
            m_proxy.m_orders.Put(item);
        }

        public void CancelOrder(int order_id)
        {
            m_proxy.finish(m_proxy.order(order_id));
        }
    }
}
