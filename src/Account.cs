/*
 * Copies one platform account item into a row that does not change after it is built. The name and
 * profile, plus the amounts rendered as text, are the properties bound views show. The ID and the
 * raw nullable amounts are hidden from those views by Browsable(false) but stay readable from
 * code.
 */
using System.ComponentModel;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    /// <summary>
    /// A trading account, copied from the platform's item.
    /// </summary>
    public sealed class Account : IDentifiable
    {
        /// <summary>
        /// Every value is read once here, so an Account shows the item as it was when built;
        /// showing a later change needs a new Account.
        /// </summary>
        internal Account(ITC_AccountItem _item)
        {
            ID = _item.ID;
            Profile = _item.Profile;
            Name = _item.Name;
            Balance = _item.Balance;
            Equity = _item.Equity;
            OpenPL = _item.OpenPL;
        }

        /// <summary>
        /// A missing amount gives an empty cell rather than 0. N2 uses the current culture, so
        /// 1234.5 gives "1,234.50" under a culture with comma grouping.
        /// </summary>
        private static string ToStr(double? _value)
        {
            return _value.HasValue ? _value.Value.ToString("N2") : string.Empty;
        }

        [Browsable(false)]
        public string ID { get; private set; }

        public string Profile { get; private set; }

        [DisplayName("Account")]
        public string Name { get; private set; }

        [DisplayName("Balance")]
        public string BalanceStr { get { return ToStr(Balance); } }

        [DisplayName("Equity")]
        public string EquityStr { get { return ToStr(Equity); } }

        [DisplayName("Open P/L")]
        public string OpenPLStr { get { return ToStr(OpenPL); } }

        [Browsable(false)]
        public double? Balance { get; private set; }

        [Browsable(false)]
        public double? Equity { get; private set; }

        [Browsable(false)]
        public double? OpenPL { get; private set; }
    }
}
