using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the products of a shopping list.
	/// </summary>
	public class ShoppingListProductsCmdResponse : PagedProductListCmdResponse
	{
		#region Constructors

		public ShoppingListProductsCmdResponse()
		{
		}

		#endregion
	}
}
