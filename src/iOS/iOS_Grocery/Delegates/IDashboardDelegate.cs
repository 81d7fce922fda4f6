/*
 * Routes dashboard actions, from slot booking and checkout to sign-in and the store finder,
 * through one method.
 */
using Grocery.Common;

namespace Grocery.iOS
{
    public enum DashboardAction
    {
        BookASlot,
        Checkout,
        AmendOrder,
        Signin,
        Register,
        ResetSigninPanel,
        ShopNow,
        StoreFinder
    }

    public interface IDashboardDelegate
    {
        void ExectuteDashboardAction(DashboardAction action);
    }
}
