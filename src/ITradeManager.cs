/*
 * Declares what callers use: a data source each for accounts, positions, orders and logs, with the
 * list and date filters that narrow them. The root ITradeManager adds the broker profiles and two
 * ways to process events, one of them limited by a TimeSpan.
 */
using System;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    public interface IAccounts : IDataSource<Account>
    {
    }

    public interface IPositions : IDataSource<Position>
    {
        IListFilter<string> ProfileFltr { get; }
        IListFilter<string> AccountFltr { get; }
        IListFilter<string> SymbolFltr { get; }
        /// <summary>
        /// UseMapping has only a setter, so callers cannot read back which mode is in force.
        /// </summary>
        bool UseMapping { set; }
    }

    public interface IOrders : IDataSource<Order>
    {
        IListFilter<string> ProfileFltr { get; }
        IListFilter<string> AccountFltr { get; }
        IListFilter<string> SymbolFltr { get; }
        /// <summary>
        /// Order states and strategy IDs are filtered by enum and int values, while profile,
        /// account and symbol are filtered by strings.
        /// </summary>
        IListFilter<ETM_FilterOrdersStates> StatesFilter { get; }
        IDateTimeFilter IntervalFltr { get; }
        IListFilter<int> StrategyIDFltr { get; }
        bool UseMapping { set; }
        void SuspendFilterApply();
        void ResumeFilterApply();
    }

    public interface ILogs : IDataSource<Log>
    {
        IDateTimeFilter IntervalFltr { get; }
        IListFilter<string> ProfileFltr { get; }
        IListFilter<string> SymbolFltr { get; }
        IListFilter<string> SourceFltr { get; }
        IListFilter<ETM_MessageCategory> CategoryFltr { get; }
    }

    public interface ITradingData
    {
        IAccounts Accounts { get; }
        IPositions Positions { get; }
        IOrders Orders { get; }
        ILogs Logs { get; }
    }

    /// <summary>
    /// ITradeManager is itself an ITradingData and also exposes one through TradingData; being
    /// IDisposable, it is to be disposed by whoever created it.
    /// </summary>
    public interface ITradeManager : ITradingData, IDisposable
    {
        ITradingProfile[] TradingProfiles { get; }
        ITradingData TradingData { get; }
        void ProcessEvents(TimeSpan max_time);
        void ProcessEvents();
    }
}
