/*
 * Wraps a COM list filter over order states: each COM item goes through object2enum and is cast to
 * ETM_FilterOrdersStates, no sort order is passed, so items keep arrival order, and
 * trmNoFilterOrdersStates is the default.
 */
using System;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    internal sealed class ListFilterATCPWrapOrderStates
        : ListFilterATCPWrap<ETM_FilterOrdersStates>
    {
        private sealed class Converter
            : IEntityConvertor<ETM_FilterOrdersStates>
        {
            ETM_FilterOrdersStates IEntityConvertor<ETM_FilterOrdersStates>.ToEntity(object _item)
            {
                // An item boxed as IntPtr is read as its 32-bit value before the cast.
                return (ETM_FilterOrdersStates)_item.object2enum();
            }

            public object[] All { get { return null; } }


            public void Dispose()
            {
            }
        }

        public ListFilterATCPWrapOrderStates(ITC_ListLikeFilter _cur_src)
            : base(_cur_src, new Converter(), ETM_FilterOrdersStates.trmNoFilterOrdersStates)
        {
        }
    }
}
