using System;
using System.Collections.Generic;

namespace ZendeDor.TradeManager
{
    internal static class Algorithms
    {
        /// <summary>
        /// The index at which to insert the value so that the ordered list stays ordered; after
        /// the values that compare equal to it.
        /// </summary>
        public static int BinarySearch<T>(IList<T> _list, T _value, Comparison<T> _order)
        {
            int lo = 0, hi = _list.Count;
            while (lo < hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (_order(_list[mid], _value) <= 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }
    }
}
