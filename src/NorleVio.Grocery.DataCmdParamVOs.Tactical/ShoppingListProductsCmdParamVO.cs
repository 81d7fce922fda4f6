using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the products of a shopping list.
	/// </summary>
	public class ShoppingListProductsCmdParamVO : PagedProductListCmdParamVO
	{
		#region Properties

		public String ShoppingListId { get; set; }

		#endregion

		#region Constructors

		public ShoppingListProductsCmdParamVO()
		{
		}

		public ShoppingListProductsCmdParamVO(String shoppingListId)
		{
			ShoppingListId = shoppingListId;
		}

		#endregion
	}
}
