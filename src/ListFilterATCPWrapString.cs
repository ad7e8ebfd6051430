/*
 * Wraps a COM list filter over strings: items become strings through ToString, the all value sorts
 * ahead of every other string and the rest follow current-culture order, and the current value
 * maps between the all value and the filter's default.
 */
namespace ZendeDor.TradeManager
{
    using ATCenterProxy.interop;

    using System;

    using ZendeDor.TradeManager.Binding;
    
    internal sealed class ListFilterATCPWrapString
        : ListFilterATCPWrap<string>
    {
        private sealed class Converter 
            : IEntityConvertor<string>
        {
            string IEntityConvertor<string>.ToEntity(object _item)
            {
                return _item.ToString();
            }

            public object[] All { get { return null; } }


            public void Dispose()
            {
            }
        }

        public ListFilterATCPWrapString(ITC_ListLikeFilter _cur_src)
            : base(_cur_src, new Converter(), (x, y) =>
            {
                bool x_all = StringResources.IsAllValue(x);
                bool y_all = StringResources.IsAllValue(y);
                
                // If only one side is the all value, that side comes first: x all and y not gives
                // false.CompareTo(true) = -1.
                if (x_all != y_all)
                    return y_all.CompareTo(x_all);

                return string.Compare(x, y, StringComparison.CurrentCulture);
            }, string.Empty)
        {
            // The all value goes to index 0 directly, outside the sorted insert.
            Items.Insert(0, StringResources.AllValue);
        }

        public override string CurrentValue
        {
            get
            {
                string res = base.CurrentValue;
                // A null or empty current value is shown as the all value.
                return string.IsNullOrEmpty(res) ? StringResources.AllValue : res;
            }
            set
            {
                // Passing the all value on as null makes the base setter call SetCurrentAsDefault.
                base.CurrentValue = StringResources.IsAllValue(value) ? null : value;
            }
        }
    }
}
