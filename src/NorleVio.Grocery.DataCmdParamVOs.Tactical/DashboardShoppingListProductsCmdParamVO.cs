using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the products of a shopping list shown on the dashboard.
	/// </summary>
	public class DashboardShoppingListProductsCmdParamVO : PagedProductListCmdParamVO
	{
		#region Properties

		public String ShoppingListId { get; set; }

		#endregion

		#region Constructors

		public DashboardShoppingListProductsCmdParamVO()
		{
		}

		public DashboardShoppingListProductsCmdParamVO(String shoppingListId)
		{
			ShoppingListId = shoppingListId;
		}

		#endregion
	}
}
