// Stand-in for the trading platform's COM interop (ATCenterProxy.interop): its enumerations,
// with the members that the trade manager names.
using System;

namespace ATCenterProxy.interop
{
    public enum ETM_ChangeTypeOfEvent
    {
        // lists
        ctClear, ctCollection, ctObjSets, ctDestroyObj, ctStartFiltering, ctFinishFiltering,
        // list filters
        trmDataBeforeClear, trmDataAppended, trmDataChanged, trmDataDeleted, trmReloadStarted, trmReloadFinished,
        // profile collection
        ETM_ChangeAdd, ETM_ChangeRemove
    }

    public enum ETM_DataSourceTypes
    {
        TM_Source_Accounts_Info, TM_Source_Open_Position, TM_Source_Working_Orders, TM_Source_Logs
    }

    public enum ETM_FilterOrdersStates
    {
        ETM_FOS_All, ETM_FOS_PendingAndFilled, ETM_FOS_Pending, ETM_FOS_Filled, ETM_FOS_CancelledAndRejected,
        trmNoFilterOrdersStates = ETM_FOS_All
    }

    public enum ETM_MessageCategory
    {
        MSG_ALL, MSG_INFORMATION, MSG_WARNING, MSG_ERROR,
        trmCatNoCategory = MSG_ALL
    }

    public enum ETM_OrderAction { ETM_OA_Buy, ETM_OA_Sell }

    public enum ETM_OrderState
    {
        ETM_OS_New, ETM_OS_PreSubmitted, ETM_OS_Submitted, ETM_OS_Sent, ETM_OS_PartiallyFilled,
        ETM_OS_PreChanged, ETM_OS_PreCancelled, ETM_OS_Filled, ETM_OS_Cancelled, ETM_OS_Rejected, ETM_OS_Ignored
    }

    public enum ETM_OrderCategory { ETM_OC_Market, ETM_OC_Limit, ETM_OC_Stop, ETM_OC_StopLimit, ETM_OC_MarketRange }

    public enum ETM_OrderTIF
    {
        ETM_OTIF_UnSpecified, ETM_OTIF_Day, ETM_OTIF_GoodTillCancel, ETM_OTIF_GoodTillDate,
        ETM_OTIF_IOC, ETM_OTIF_FOK, ETM_OTIF_AON, ETM_OTIF_IntraDay
    }

    public enum ETM_ConnectionChanged { ETM_CC_Disconnected, ETM_CC_Connected }

    public enum ETM_Commands
    {
        TM_Comm_Cancel_Order, TM_Comm_Cancel_All_Orders, TM_Comm_Cancel_Symbol_Orders,
        TM_Comm_Close_Positions, TM_Comm_Flatten_Everything
    }

    [Flags]
    public enum MTPA_ModifiableOrderFields
    {
        MTPA_MOF_Contracts = 1, MTPA_MOF_LimitPrice = 2, MTPA_MOF_StopPrice = 4
    }

    public enum MTPA_OCOGroupType { MTPA_OCO_Cancel }
}
