/*
 * Lists the dashboard order states, from not yet fetched or failed, through slot booking and
 * checkout, to amending.
 */
using Grocery.Dashboard.Model;

namespace Grocery.Dashboard
{
    public enum DashboardOrderStatus
    {
        NotFetched,
        Error,
        NoSlotBooked,
        SlotBookedPreCheckout,
        CheckedOutPendingOrder,
        AmendingOrder
    }
}
