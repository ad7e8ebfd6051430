/*
 * Reads an item boxed as IntPtr or int as an int.
 */
using System;

namespace ZendeDor.TradeManager
{
    internal static class enum_utils
    {
        public static int object2enum(this object _item)
        {
            return _item is IntPtr ? ((IntPtr)_item).ToInt32() : (int)_item;
        }
    }
}
