// The dashboard's context card reads the state under the name ContextState: one enum, two names.
global using ContextState = Grocery.Common.DashboardContextState;

namespace Grocery.Common
{
	//What the dashboard's context card shows (NONE: the customer is signed out)
	public enum DashboardContextState
	{
		NONE,
		Initialising,
		BookSlot,
		Checkout,
		AmendOrder,
		AmendSlot,
		ImminentOrder
	}
}
