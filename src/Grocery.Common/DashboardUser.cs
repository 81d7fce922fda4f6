using System;

namespace Grocery.Common
{
	/// <summary>
	/// The customer as the dashboard greets them.
	/// </summary>
	public class DashboardUser
	{
		#region Properties

		public String GreetingName
		{
			get { return GroceryIOC.Resolve<IGroceryController>().CustomerName(); }
		}

		#endregion

		#region Constructor

		public DashboardUser()
		{
		}

		#endregion
	}
}
