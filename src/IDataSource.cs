/*
 * Declares the contract of a source of IDentifiable entities that mirrors a platform list and
 * reports its changes through events, each carrying the affected items as an array.
 */
using System;

namespace ZendeDor.TradeManager
{
    public delegate void TItemsChanged<T>(T[] _items);

    /// <summary>
    /// Entities kept in step with one of the platform's lists.
    /// </summary>
    public interface IDataSource<T> where T : IDentifiable
    {
        event EventHandler StartChanging;
        event EventHandler FinishChanging;
        event EventHandler ReloadStarted;
        event EventHandler ReloadFinished;
        event EventHandler DeletedAll;
        event TItemsChanged<T> Added;
        event TItemsChanged<T> Changed;
        event TItemsChanged<T> Deleted;

        T[] Items { get; }

        /// <summary>
        /// Its signature matches Comparison&lt;T&gt;, so it can serve as the order for
        /// Algorithms.BinarySearch.
        /// </summary>
        int CompareToByID(T _left, T _right);
    }
}
