using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the products of a shopping list shown on the dashboard.
	/// </summary>
	public class DashboardShoppingListProductsCmdResponse : PagedProductListCmdResponse
	{
		#region Constructors

		public DashboardShoppingListProductsCmdResponse()
		{
		}

		#endregion
	}
}
