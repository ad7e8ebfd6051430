/*
 * Copies one platform order item into a read-only row for display, and keeps the item itself in
 * Object for use with commands. Prices are formatted once at construction: they are blank when
 * zero, otherwise shown with two to five decimals. Enum-backed columns such as action, state,
 * category and TIF are recomputed on each read from the stored enums. IDs, raw enums and the
 * native item are hidden from bound views by Browsable(false). IsDead splits final orders from the
 * rest.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    /// <summary>
    /// An order, copied from the platform's item.
    /// </summary>
    public sealed class Order : IDentifiable, INativeObject
    {
        internal Order(ITC_OrderItem _item)
        {
            // Object holds the item reference itself, so it can be handed back to the platform
            // later.
            Object = _item;
            MCBasedID = _item.ID;
            BrokerBasedID = _item.BrokerID;
            GeneratedDT = _item.GeneratedDT;
            FinalDT = _item.FinalDT;
            Account = _item.Account;
            Profile = _item.Profile;
            SymbolStr = _item.Symbol;
            Resolution = _item.Resolution;
            Name = _item.Name;
            StrategyName = _item.StrategyName;
            Workspace = _item.Workspace;
            Action = _item.Action;
            State = _item.State;
            Category = _item.Category;
            TIF = _item.TIF;
            Contracts = _item.Contracts;
            FilledContracts = _item.FilledContracts;
            StopPriceStr = price(_item.StopPrice);
            LimitPriceStr = price(_item.LimitPrice);
            ExecPriceStr = price(_item.ExecPrice);
            OCOGroupID = _item.OCOGroupID;
        }

        /// <summary>
        /// Zero is treated as no price and shows blank. Otherwise two decimals are always shown and
        /// up to three more only if nonzero, in the current culture's format: 1.5 gives "1.50" and
        /// 1.234567 rounds to "1.23457".
        /// </summary>
        private static string price(double _value)
        {
            return _value == 0 ? string.Empty : _value.ToString("0.00###");
        }

        /// <summary>
        /// "ETM_OTIF_GoodTillCancel" reads "Good Till Cancel".
        /// </summary>
        private static string text(Enum _value)
        {
            // Keeps the text after the last underscore, then puts a space wherever a lowercase
            // letter meets an uppercase one. ETM_OA_Buy gives "Buy", and ETM_OTIF_IOC stays "IOC"
            // because it has no lowercase letter. A name without an underscore is used whole,
            // since LastIndexOf gives -1 and the substring then starts at 0.
            var name = _value.ToString();
            return Regex.Replace(name.Substring(name.LastIndexOf('_') + 1), "(?<=[a-z])(?=[A-Z])", " ");
        }

        [DisplayName("Generated")]
        public DateTime GeneratedDT { get; private set; }

        /// <summary>
        /// Null when the item reports no final time.
        /// </summary>
        [DisplayName("Filled/Canceled")]
        public DateTime? FinalDT { get; private set; }

        public string Account { get; private set; }

        public string Profile { get; private set; }

        [DisplayName("Symbol")]
        public string SymbolStr { get; private set; }

        public string Resolution { get; private set; }

        [DisplayName("Order Name")]
        public string Name { get; private set; }

        [DisplayName("Strategy")]
        public string StrategyName { get; private set; }

        public string Workspace { get; private set; }

        [DisplayName("Action")]
        public string ActionStr { get { return text(Action); } }

        [DisplayName("State")]
        public string StateStr { get { return text(State); } }

        [DisplayName("Category")]
        public string CategoryStr { get { return text(Category); } }

        [DisplayName("TIF")]
        public string TIFStr { get { return text(TIF); } }

        [DisplayName("Quantity")]
        public int Contracts { get; private set; }

        [DisplayName("Filled")]
        public int FilledContracts { get; private set; }

        /// <summary>
        /// Worked out on each read: 10 ordered and 4 filled gives 6 left.
        /// </summary>
        [DisplayName("Left")]
        public int LeftContracts { get { return Contracts - FilledContracts; } }

        [DisplayName("Stop")]
        public string StopPriceStr { get; private set; }

        [DisplayName("Limit")]
        public string LimitPriceStr { get; private set; }

        [DisplayName("Exec. Price")]
        public string ExecPriceStr { get; private set; }

        /// <summary>
        /// Shows BrokerBasedID under its own column header, since the raw property is hidden.
        /// </summary>
        [DisplayName("Broker ID")]
        public string BrokerSpecificID { get { return BrokerBasedID; } }

        [DisplayName("OCO Group")]
        public string OCOGroupID { get; private set; }

        /// <summary>
        /// The ID that keys an Order is the item's own ID (MCBasedID), not the broker's ID.
        /// </summary>
        [Browsable(false)]
        public string ID { get { return MCBasedID; } }

        [Browsable(false)]
        public string MCBasedID { get; private set; }

        [Browsable(false)]
        public string BrokerBasedID { get; private set; }

        /// <summary>
        /// Filled, cancelled, rejected and ignored orders are final.
        /// </summary>
        [Browsable(false)]
        public bool IsDead
        {
            get
            {
                // Any state other than these four makes IsDead false.
                return State == ETM_OrderState.ETM_OS_Filled || State == ETM_OrderState.ETM_OS_Cancelled
                    || State == ETM_OrderState.ETM_OS_Rejected || State == ETM_OrderState.ETM_OS_Ignored;
            }
        }

        /// <summary>
        /// Gives orders a Time property, as Log has, taken from the generation time.
        /// </summary>
        [Browsable(false)]
        public DateTime Time { get { return GeneratedDT; } }

        [Browsable(false)]
        public ETM_OrderAction Action { get; private set; }

        [Browsable(false)]
        public ETM_OrderState State { get; private set; }

        [Browsable(false)]
        public ETM_OrderCategory Category { get; private set; }

        [Browsable(false)]
        public ETM_OrderTIF TIF { get; private set; }

        [Browsable(false)]
        public object Object { get; private set; }
    }
}
