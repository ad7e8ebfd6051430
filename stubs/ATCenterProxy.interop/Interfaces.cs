// Stand-in for the trading platform's COM interop (ATCenterProxy.interop): the interfaces that the
// trade manager calls. The platform itself is a host program; CATCenterProxyObjClass stands in
// for it with the data of the file that the setting STANDIN_DATA names.
using System;

namespace ATCenterProxy.interop
{
    public delegate void ITC_ItemsChanged_OnItemChangedEventHandler(ETM_ChangeTypeOfEvent kind_of_changes, object[] _items);

    public interface ITC_ItemsChanged_Event
    {
        event ITC_ItemsChanged_OnItemChangedEventHandler OnItemChanged;
    }

    public interface ITradingCenter
    {
        ITC_TradeInfo TradeInfo { get; }
        ITC_TradeManagement TradeManagement { get; }
        CProfileS Profiles { get; }
    }

    public interface CATCenterProxyObj : ITradingCenter
    {
        bool ExplicitProcessEvents { get; set; }
        bool Master { get; set; }
        void ProcessEvents(uint max_ms);
    }

    public interface ITC_TradeInfo
    {
        ITC_AccountList Accounts { get; }
        ITC_OpenPositionList OpenPositions { get; }
        ITC_OrderList StrategyOrders { get; }
        ITC_LogList Log { get; }
        void ActivateExSync(ETM_DataSourceTypes source);
    }

    public interface ITC_List
    {
        int Count { get; }
        object this[int index] { get; }
    }

    public interface ITC_AccountList : ITC_List { }
    public interface ITC_OpenPositionList : ITC_List { }
    public interface ITC_OrderList : ITC_List { }
    public interface ITC_LogList : ITC_List { }

    public interface ITC_ListLikeFilter
    {
        object Current { get; set; }
        bool CurrentIsDefault { get; }
        void SetCurrentAsDefault();
        void ResetEmptyFilter2Default(bool reset);
    }

    public interface ITC_DateIntervalFilter
    {
        int from { get; set; }
        int to { get; set; }
    }

    public interface ITC_PositionListFilter
    {
        ITC_ListLikeFilter BrokerFilter { get; }
        ITC_ListLikeFilter AccountFilter { get; }
        ITC_ListLikeFilter SymbolFilter { get; }
        bool UseMapping { get; set; }
        void Apply();
        void ApplySync();
    }

    public interface ITC_AccountItem
    {
        string ID { get; }
        string Profile { get; }
        string Name { get; }
        double? Balance { get; }
        double? Equity { get; }
        double? OpenPL { get; }
    }

    public interface ITC_PositionItem
    {
        string ID { get; }
        string BrokerID { get; }
        string Profile { get; }
        string Account { get; }
        string Symbol { get; }
        int Value { get; }
        double AvgPrice { get; }
        double OpenPL { get; }
    }

    public interface ITC_OrderItem
    {
        string ID { get; }
        string BrokerID { get; }
        string Profile { get; }
        string Account { get; }
        string Symbol { get; }
        string Resolution { get; }
        string Name { get; }
        string StrategyName { get; }
        int StrategyID { get; }
        string Workspace { get; }
        ETM_OrderAction Action { get; }
        ETM_OrderState State { get; }
        ETM_OrderCategory Category { get; }
        ETM_OrderTIF TIF { get; }
        int Contracts { get; }
        int FilledContracts { get; }
        double StopPrice { get; }
        double LimitPrice { get; }
        double ExecPrice { get; }
        string OCOGroupID { get; }
        DateTime GeneratedDT { get; }
        DateTime? FinalDT { get; }
    }

    public interface ITC_LogItem
    {
        string ID { get; }
        DateTime Time { get; }
        ETM_MessageCategory Category { get; }
        string Text { get; }
        string Profile { get; }
        string Source { get; }
        string Symbol { get; }
    }

    public interface ITC_TradeManagement
    {
        ITC_CommandsFactory CommandsFactory { get; }
    }

    public interface ITC_CommandsFactory
    {
        CmdBase CreateCommand(ETM_Commands id, object item);
    }

    /// <summary>
    /// The platform's description of an order to place or modify.
    /// </summary>
    public struct MTPA_Order
    {
        public ETM_OrderAction Action;
        public ETM_OrderCategory Category;
        public ETM_OrderTIF TIF;
        public int Contracts;
        public double LimitPrice;
        public double StopPrice;
    }
}
