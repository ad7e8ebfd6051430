namespace ZendeDor.TradeManager
{
    using ATCenterProxy.interop;

    using System;

    internal partial class ListFilterATCPWrap<T> : IDisposable
    {
        /// <summary>
        /// Follows the values of the platform's filter; without an ordering they keep the order in
        /// which they come.
        /// </summary>
        public ListFilterATCPWrap(
            ITC_ListLikeFilter _cur_src, IEntityConvertor<T> _converter, Comparison<T> _sort_order, T _default_val
        )
        {
            m_cur_src = _cur_src;
            m_converter = _converter;
            m_sort_order = _sort_order;
            m_default_val = _default_val;

            ((ITC_ItemsChanged_Event)m_cur_src).OnItemChanged += _source_OnItemChanged;
        }

        /// <summary>
        /// Unsubscribes from the platform's filter and drops it, so the filter then answers its
        /// default.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            ((ITC_ItemsChanged_Event)m_cur_src).OnItemChanged -= _source_OnItemChanged;
            m_converter.Dispose();
            m_cur_src = null;
        }
    }
}
