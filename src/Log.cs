/*
 * Copies one platform log item into a row that does not change after it is built. Time, text and a
 * category label taken from resources are what bound views show. The ID and the raw category are
 * hidden by Browsable(false).
 */
using System;
using System.ComponentModel;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    /// <summary>
    /// A message of the platform's log, copied from its item.
    /// </summary>
    public sealed class Log : IDentifiable
    {
        /// <summary>
        /// Only these four values are read, once, so a Log keeps the item's state at the time it
        /// was built.
        /// </summary>
        internal Log(ITC_LogItem _item)
        {
            ID = _item.ID;
            Time = _item.Time;
            Category = _item.Category;
            Text = _item.Text;
        }

        public DateTime Time { get; private set; }

        [DisplayName("Category")]
        public string CategoryStr
        {
            get
            {
                // Only the information, warning and error categories have a resource label; any
                // other category value falls through to an empty string.
                switch (Category)
                {
                case ETM_MessageCategory.MSG_INFORMATION:
                    return Resource.MessageCategoryFilterThunk_MessageCategoryFilterThunk_Information;
                case ETM_MessageCategory.MSG_WARNING:
                    return Resource.MessageCategoryFilterThunk_MessageCategoryFilterThunk_Warning;
                case ETM_MessageCategory.MSG_ERROR:
                    return Resource.MessageCategoryFilterThunk_MessageCategoryFilterThunk_Error;
                }
                return string.Empty;
            }
        }

        public string Text { get; private set; }

        [Browsable(false)]
        public string ID { get; private set; }

        [Browsable(false)]
        public ETM_MessageCategory Category { get; private set; }
    }
}
