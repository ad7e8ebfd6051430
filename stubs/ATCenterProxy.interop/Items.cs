// Stand-in for the trading platform's COM interop (ATCenterProxy.interop): the platform's items,
// one per line of the STANDIN_DATA file; each field of a line sets the property of that name.
using System;

namespace ATCenterProxy.interop
{
    internal sealed class AccountItem : ITC_AccountItem
    {
        public string ID { get; set; }
        public string Profile { get; set; }
        public string Name { get; set; }
        public double? Balance { get; set; }
        public double? Equity { get; set; }
        public double? OpenPL { get; set; }
    }

    internal sealed class PositionItem : ITC_PositionItem
    {
        public string ID { get; set; }
        public string BrokerID { get; set; }
        public string Profile { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; }
        public int Value { get; set; }
        public double AvgPrice { get; set; }
        public double OpenPL { get; set; }
    }

    internal sealed class OrderItem : ITC_OrderItem
    {
        public string ID { get; set; }
        public string BrokerID { get; set; }
        public string Profile { get; set; }
        public string Account { get; set; }
        public string Symbol { get; set; }
        public string Resolution { get; set; }
        public string Name { get; set; }
        public string StrategyName { get; set; }
        public int StrategyID { get; set; }
        public string Workspace { get; set; }
        public ETM_OrderAction Action { get; set; }
        public ETM_OrderState State { get; set; }
        public ETM_OrderCategory Category { get; set; }
        public ETM_OrderTIF TIF { get; set; }
        public int Contracts { get; set; }
        public int FilledContracts { get; set; }
        public double StopPrice { get; set; }
        public double LimitPrice { get; set; }
        public double ExecPrice { get; set; }
        public string OCOGroupID { get; set; }
        public DateTime GeneratedDT { get; set; }
        public DateTime? FinalDT { get; set; }

        /// <summary>
        /// Filled, cancelled, rejected and ignored orders are final; the states before them are live.
        /// </summary>
        public bool IsLive { get { return State < ETM_OrderState.ETM_OS_Filled; } }
    }

    internal sealed class LogItem : ITC_LogItem
    {
        public string ID { get; set; }
        public DateTime Time { get; set; }
        public ETM_MessageCategory Category { get; set; }
        public string Text { get; set; }
        public string Profile { get; set; }
        public string Source { get; set; }
        public string Symbol { get; set; }
    }

    internal sealed class QuoteItem
    {
        public string Symbol { get; set; }
        public double Bid { get; set; }
        public double Ask { get; set; }
    }
}
