using System;

namespace ZendeDor.TradeManager
{
    public interface IBaseFilterNotify
    {
        event EventHandler CurrentChanged;
    }

    public interface IBaseFilter<T> : IBaseFilterNotify
    {
        event EventHandler StartChanging;
        event EventHandler FinishChanging;
        event EventHandler ReloadStarted;
        event EventHandler ReloadFinished;

        bool ResetEmptyFilter2Default { set; }
    }

    /// <summary>
    /// A filter that selects one of the values offered.
    /// </summary>
    public interface IListFilter<T> : IBaseFilter<T>
    {
        T CurrentValue { get; set; }
        bool CurrentIsAll { get; }
        T[] Values { get; }
    }

    /// <summary>
    /// A filter of whole days from From to To.
    /// </summary>
    public interface IDateTimeFilter : IBaseFilterNotify
    {
        DateTime From { get; set; }
        DateTime To { get; set; }
        void Set(DateTime from, DateTime to);
    }
}
