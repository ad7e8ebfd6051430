/*
 * Wraps a COM list filter with integer values: each COM item becomes an int through object2enum,
 * values sort ascending, and -1 is the default value.
 */
using System;

namespace ZendeDor.TradeManager
{
    internal sealed class ListFilterATCPWrapInt
        : ListFilterATCPWrap<int>
    {
        private sealed class Converter
            : IEntityConvertor<int>
        {
            int IEntityConvertor<int>.ToEntity(object _item)
            {
                return _item.object2enum();
            }

            public object[] All { get { return null; } }
            

            public void Dispose()
            {
            }
        }

        public ListFilterATCPWrapInt(ATCenterProxy.interop.ITC_ListLikeFilter _cur_src)
            : base(_cur_src, new Converter(), (x, y) => x.CompareTo(y), -1)
        {
            // Puts -1 at index 0 by writing to Items directly, so the sorted insert is not used
            // for it.
            Items.Insert(0, -1);
        }
    }
}
