/*
 * Describes a broker profile to callers: its connection state and a Connection event, a realtime
 * bid/ask event, the current symbol and account, and manual orders. OrderParams is the caller's
 * mutable description of an order. It is turned into the platform's MTPA_Order struct only when it
 * is handed on.
 */
using ATCenterProxy.interop;

namespace ZendeDor.TradeManager
{
    public delegate void TRealtime(double bid, double ask);
    public delegate void TConnection(ETM_ConnectionChanged _new_state);

    public struct MCSymbolInfo
    {
        public string symbol;
        public string data_feed;
    }

    /// <summary>
    /// An order to place or modify through a broker profile.
    /// </summary>
    public class OrderParams
    {
        public ETM_OrderAction Action;
        public ETM_OrderCategory Category;
        public ETM_OrderTIF TIF;
        public int Contracts;
        public double LimitPrice;
        public double StopPrice;

        /// <summary>
        /// Builds a new struct on each read from the six fields, so a change to the result does not
        /// reach this OrderParams, and a later change to OrderParams does not reach an earlier
        /// result.
        /// </summary>
        internal MTPA_Order AsMTPA
        {
            get
            {
                return new MTPA_Order
                {
                    Action = Action, Category = Category, TIF = TIF,
                    Contracts = Contracts, LimitPrice = LimitPrice, StopPrice = StopPrice
                };
            }
        }
    }

    /// <summary>
    /// A broker profile: its state, accounts and current symbol, and manual trading through it.
    /// </summary>
    public interface ITradingProfile
    {
        string Name { get; }
        string PluginName { get; }
        ETM_ConnectionChanged ConnectionState { get; }
        MCSymbolInfo CurrentSymbol { get; set; }
        string CurrentAccount { get; set; }
        string[] Accounts { get; }
        /// <summary>
        /// A flags value of MTPA_ModifiableOrderFields, whose members name contracts, limit price
        /// and stop price; ModifyOrder takes a value of the same type in fields_for_modify.
        /// </summary>
        MTPA_ModifiableOrderFields ModifiableFields { get; }

        event TRealtime RT;
        event TConnection Connection;

        int PlaceOrder(OrderParams order);
        /// <summary>
        /// PlaceOrder returns one int and PlaceOCOOrders an int array for its params list;
        /// ModifyOrder and CancelOrder take an int order_id.
        /// </summary>
        int[] PlaceOCOOrders(MTPA_OCOGroupType oco_type, params OrderParams[] orders);
        void ModifyOrder(int order_id, OrderParams order, MTPA_ModifiableOrderFields fields_for_modify);
        void CancelOrder(int order_id);
    }
}
