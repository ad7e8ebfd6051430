/*
 * Follows the proxy's profile collection through its change event from construction until Dispose.
 * Dispose runs only once: it unsubscribes and then clears the items held.
 */
using System;
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    internal sealed partial class TradingProfileS
    {
        public TradingProfileS(ITradingCenter _proxy)
        {
            m_src = _proxy.Profiles;
            m_src.OnItemChanged += _src_OnItemChanged;
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            m_src.OnItemChanged -= _src_OnItemChanged;
            _clear_items();
        }
    }
}
