/*
 * Copies one open-position item into a read-only row and keeps the item itself in Object. The sign
 * of the quantity picks a Long, Short or Flat label. The average price is formatted once at
 * construction, and open P/L is formatted on each read. IDs, raw numbers and the native item are
 * hidden from bound views.
 */
using System.ComponentModel;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    /// <summary>
    /// An open position, copied from the platform's item.
    /// </summary>
    public sealed class Position : IDentifiable, INativeObject
    {
        internal Position(ITC_PositionItem _item)
        {
            Object = _item;
            ID = _item.ID;
            BrokerID = _item.BrokerID;
            Profile = _item.Profile;
            Account = _item.Account;
            BrokerSymbol = _item.Symbol;
            Value = _item.Value;
            // Unlike Order's prices, a zero average price is not blanked: it shows as "0.00".
            AvgPriceStr = _item.AvgPrice.ToString("0.00###");
            OpenPL = _item.OpenPL;
        }

        [Browsable(false)]
        public string ID { get; private set; }

        public string Profile { get; private set; }

        public string Account { get; private set; }

        [DisplayName("Symbol")]
        public string SymbolStr { get { return BrokerSymbol; } }

        /// <summary>
        /// The sign of Value decides the label: 3 gives "Long", -2 gives "Short" and 0 gives
        /// "Flat".
        /// </summary>
        [DisplayName("Position")]
        public string PositionStr { get { return Value > 0 ? "Long" : Value < 0 ? "Short" : "Flat"; } }

        [DisplayName("Quantity")]
        public int Value { get; private set; }

        [DisplayName("Avg. Price")]
        public string AvgPriceStr { get; private set; }

        /// <summary>
        /// N2 rounds to two places with the current culture's grouping: -1234.567 gives "-1,234.57"
        /// in en-US.
        /// </summary>
        [DisplayName("Open P/L")]
        public string OpenPLStr { get { return OpenPL.ToString("N2"); } }

        [Browsable(false)]
        public double OpenPL { get; private set; }

        [Browsable(false)]
        public string BrokerID { get; private set; }

        [Browsable(false)]
        public string BrokerSymbol { get; private set; }

        [Browsable(false)]
        public object Object { get; private set; }
    }
}
