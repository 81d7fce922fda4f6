/*
 * Sends the ShoppingListProducts command for one shopping list id, through the paged product base
 * that builds the list and paging behaviour.
 */
using System;
using Grocery.Common;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The products of a shopping list, a page at a time.
	/// </summary>
	public class ShoppingListProductsProvider : PagedProductProvider
	{
		const string CommandName = "ShoppingListProducts";

		/// <summary>
		/// Protected so that a subclass can build its own parameter object with the same id.
		/// </summary>
		protected string shoppingListId;

		public ShoppingListProductsProvider(string shoppingListId) : base(true)
		{
			this.shoppingListId = shoppingListId;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			ShoppingListProductsCmdParamVO paramVO = new ShoppingListProductsCmdParamVO(shoppingListId);
			// SetListParams from the base class fills in the list parameters before the object is
			// returned.
			SetListParams(paramVO);
			return paramVO;
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		#endregion
	}
}
