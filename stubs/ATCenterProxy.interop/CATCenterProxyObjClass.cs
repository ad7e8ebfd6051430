// Stand-in for the trading platform's COM interop (ATCenterProxy.interop). The platform is a host
// program and is not rebuilt here: this proxy serves the items of the file that the setting
// STANDIN_DATA names (no setting, no data), one item a line:
//   <kind> Name=value;Name=value...   kind: profile, account, position, order, log or quote
// Blank lines and lines starting with # are skipped. A date is written in the invariant culture
// or as "today[+-days] hh:mm". Notifications wait in a queue for ProcessEvents while
// ExplicitProcessEvents is true and go at once otherwise.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ATCenterProxy.interop
{
    public class CATCenterProxyObjClass : CATCenterProxyObj, ITC_TradeInfo, ITC_TradeManagement, ITC_CommandsFactory
    {
        private readonly Queue<Action> m_queue = new Queue<Action>();
        internal readonly CAccountsCollClass m_accounts;
        internal readonly COpenPositionsCollClass m_positions;
        internal readonly COrdersCollClass m_orders;
        internal readonly CLogsCollClass m_logs;
        internal readonly Dictionary<string, QuoteItem> m_quotes = new Dictionary<string, QuoteItem>();
        internal int m_last_order_id;

        private static readonly Dictionary<string, Type> s_kinds = new Dictionary<string, Type>
        {
            {"profile", typeof(CProfile)}, {"account", typeof(AccountItem)}, {"position", typeof(PositionItem)},
            {"order", typeof(OrderItem)}, {"log", typeof(LogItem)}, {"quote", typeof(QuoteItem)}
        };

        public CATCenterProxyObjClass()
        {
            m_accounts = new CAccountsCollClass(this);
            m_positions = new COpenPositionsCollClass(this);
            m_orders = new COrdersCollClass(this);
            m_logs = new CLogsCollClass(this);
            Profiles = new CProfileS(this);

            var path = Environment.GetEnvironmentVariable("STANDIN_DATA");
            if (string.IsNullOrEmpty(path))
                return;
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                store(read_item(line));

            int id;
            m_last_order_id = m_orders.m_items.Cast<ITC_OrderItem>().Select(o => int.TryParse(o.ID, out id) ? id : 0).DefaultIfEmpty(0).Max();
        }

        private static object read_item(string line)
        {
            var parts = line.Split(new[] { ' ', '\t' }, 2);
            var item = Activator.CreateInstance(s_kinds[parts[0]], true);
            foreach (var field in parts.Length > 1 ? parts[1].Split(';') : new string[0])
            {
                var pair = field.Split(new[] { '=' }, 2);
                var prop = item.GetType().GetProperty(pair[0].Trim());
                if (prop == null || pair.Length < 2)
                    throw new FormatException("Unknown field '" + field + "' in: " + line);
                prop.SetValue(item, parse(pair[1].Trim(), Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType), null);
            }
            return item;
        }

        private static object parse(string text, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type != typeof(DateTime))
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            if (!text.StartsWith("today"))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            var parts = text.Split(' ');
            var days = parts[0].Length > 5 ? int.Parse(parts[0].Substring(5), CultureInfo.InvariantCulture) : 0;
            return DateTime.Today.AddDays(days) + (parts.Length > 1 ? TimeSpan.Parse(parts[1], CultureInfo.InvariantCulture) : TimeSpan.Zero);
        }

        private void store(object item)
        {
            var profile = item as CProfile;
            var quote = item as QuoteItem;
            if (profile != null)
            {
                profile.ManualTrading = new CManualTrading(this, profile);
                Profiles.m_profiles.Add(profile);
            }
            else if (quote != null)
                m_quotes[quote.Symbol] = quote;
            else
                list(item).m_items.Add(item);
        }

        private CItemsCollClass list(object item)
        {
            if (item is ITC_AccountItem)
                return m_accounts;
            if (item is ITC_PositionItem)
                return m_positions;
            return item is ITC_OrderItem ? (CItemsCollClass)m_orders : m_logs;
        }

        #region CATCenterProxyObj

        public bool ExplicitProcessEvents { get; set; }
        public bool Master { get; set; }
        public ITC_TradeInfo TradeInfo { get { return this; } }
        public ITC_TradeManagement TradeManagement { get { return this; } }
        public CProfileS Profiles { get; private set; }

        internal void Post(Action notification)
        {
            if (!ExplicitProcessEvents)
            {
                notification();
                return;
            }
            lock (m_queue)
                m_queue.Enqueue(notification);
        }

        /// <summary>
        /// Delivers the queued notifications until none is left or the time is up.
        /// </summary>
        public void ProcessEvents(uint max_ms)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds <= max_ms)
            {
                Action next;
                lock (m_queue)
                {
                    if (m_queue.Count == 0)
                        return;
                    next = m_queue.Dequeue();
                }
                next();
            }
        }

        #endregion

        #region ITC_TradeInfo

        public ITC_AccountList Accounts { get { return m_accounts; } }
        public ITC_OpenPositionList OpenPositions { get { return m_positions; } }
        public ITC_OrderList StrategyOrders { get { return m_orders; } }
        public ITC_LogList Log { get { return m_logs; } }

        public void ActivateExSync(ETM_DataSourceTypes source)
        {
            switch (source)
            {
            case ETM_DataSourceTypes.TM_Source_Accounts_Info: m_accounts.Activate(); break;
            case ETM_DataSourceTypes.TM_Source_Open_Position: m_positions.Activate(); break;
            case ETM_DataSourceTypes.TM_Source_Working_Orders: m_orders.Activate(); break;
            case ETM_DataSourceTypes.TM_Source_Logs: m_logs.Activate(); break;
            }
        }

        #endregion

        #region Trading

        public ITC_CommandsFactory CommandsFactory { get { return this; } }

        /// <summary>
        /// A command acts on the live orders and the open positions that it names at the time it
        /// is asked; it is enabled while there is any.
        /// </summary>
        public CmdBase CreateCommand(ETM_Commands id, object item)
        {
            var orders = m_orders.m_items.Cast<OrderItem>();
            var positions = m_positions.m_items.Cast<PositionItem>();
            Func<IEnumerable<object>> targets;
            switch (id)
            {
            case ETM_Commands.TM_Comm_Cancel_Order:
                targets = () => orders.Where(o => o == item);
                break;
            case ETM_Commands.TM_Comm_Cancel_All_Orders:
                targets = () => orders;
                break;
            case ETM_Commands.TM_Comm_Cancel_Symbol_Orders:
                var symbol = item is ITC_OrderItem ? ((ITC_OrderItem)item).Symbol : ((ITC_PositionItem)item).Symbol;
                targets = () => orders.Where(o => o.Symbol == symbol);
                break;
            case ETM_Commands.TM_Comm_Close_Positions:
                targets = () => positions.Where(p => p == item);
                break;
            default:
                targets = () => orders.Cast<object>().Concat(positions);
                break;
            }
            return new CmdBase(() => targets().Where(t => !(t is OrderItem) || ((OrderItem)t).IsLive).Where(t => !(t is PositionItem) || ((PositionItem)t).Value != 0), finish);
        }

        /// <summary>
        /// Cancels a live order, or closes a position.
        /// </summary>
        internal void finish(object item)
        {
            var order = item as OrderItem;
            if (order == null)
            {
                m_positions.Remove(item);
                return;
            }
            if (!order.IsLive)
                return;
            order.State = ETM_OrderState.ETM_OS_Cancelled;
            order.FinalDT = DateTime.Now;
            m_orders.Put(order);
        }

        internal OrderItem order(int order_id)
        {
            return m_orders.m_items.Cast<OrderItem>().Single(o => o.ID == order_id.ToString(CultureInfo.InvariantCulture));
        }

        internal int place(string profile, string account, string symbol, MTPA_Order order, string oco_group)
        {
            var id = ++m_last_order_id;
            m_orders.Put(new OrderItem
            {
                ID = id.ToString(CultureInfo.InvariantCulture), BrokerID = "B" + id, Profile = profile, Account = account,
                Symbol = symbol, Name = "Manual", Action = order.Action, State = ETM_OrderState.ETM_OS_Submitted,
                Category = order.Category, TIF = order.TIF, Contracts = order.Contracts, LimitPrice = order.LimitPrice,
                StopPrice = order.StopPrice, OCOGroupID = oco_group, GeneratedDT = DateTime.Now
            });
            return id;
        }

        #endregion
    }

    /// <summary>
    /// A command made for some platform items; Execute acts on those that it is still enabled for.
    /// </summary>
    public class CmdBase
    {
        private readonly Func<IEnumerable<object>> m_targets;
        private readonly Action<object> m_action;

        internal CmdBase(Func<IEnumerable<object>> _targets, Action<object> _action)
        {
            m_targets = _targets;
            m_action = _action;
        }

        public bool Enabled { get { return m_targets().Any(); } }

        public void Execute()
        {
            foreach (var target in m_targets().ToArray())
                m_action(target);
        }
    }
}
