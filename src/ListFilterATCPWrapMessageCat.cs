/*
 * Wraps a COM list filter over message categories: each COM item goes through object2enum and is
 * cast to ETM_MessageCategory, no sort order is passed, so items keep arrival order, and
 * trmCatNoCategory is the default.
 */
using System;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    internal sealed class ListFilterATCPWrapMessageCat
        : ListFilterATCPWrap<ETM_MessageCategory>
    {
        private sealed class Converter
            : IEntityConvertor<ETM_MessageCategory>
        {
            ETM_MessageCategory IEntityConvertor<ETM_MessageCategory>.ToEntity(object _item)
            {
                return (ETM_MessageCategory)_item.object2enum();
            }

            /// <summary>
            /// This converter gives no extra values.
            /// </summary>
            public object[] All { get { return null; } }


            public void Dispose()
            {
            }
        }

        public ListFilterATCPWrapMessageCat(ITC_ListLikeFilter _cur_src)
            : base(_cur_src, new Converter(), ETM_MessageCategory.trmCatNoCategory)
        {
        }
    }
}
