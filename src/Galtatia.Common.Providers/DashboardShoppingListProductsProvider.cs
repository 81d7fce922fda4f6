using System;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The products of a shopping list shown in the dashboard's carousel, a page at a time.
	/// </summary>
	public class DashboardShoppingListProductsProvider : ShoppingListProductsProvider
	{
		const string CommandName = "DashboardShoppingListProducts";

		public DashboardShoppingListProductsProvider(string shoppingListId) : base(shoppingListId)
		{
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			DashboardShoppingListProductsCmdParamVO paramVO = new DashboardShoppingListProductsCmdParamVO(shoppingListId);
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
