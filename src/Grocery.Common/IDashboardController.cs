using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	//Callback when the dashboard state is updating / updated / failed
	public delegate void DashboardHandler();

	public interface IDashboardController
	{
		void Initialise();

		event DashboardHandler DashboardUpdating;
		event DashboardHandler DashboardUpdated;
		event DashboardHandler DashboardUpdateError;

		//Read the dashboard state again
		void RefreshDashboardState();

		//What the context card shows
		DashboardContextState DashboardContextState();

		//The next order that can still be changed, and the next one due that can no longer be
		PendingOrderEntity PendingOrder();
		DueOrderEntity DueOrder();

		//The two lines of the slot held (null when none is)
		SlotLineData LineData();

		bool UserHasFavouritesAvailable();

		//A provider of the customer's pending and previous orders
		IListPendingOrdersProvider GetPendingOrders();
	}
}
