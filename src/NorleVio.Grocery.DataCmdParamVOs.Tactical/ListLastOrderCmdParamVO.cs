using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the products of the customer's last order.
	/// </summary>
	public class ListLastOrderCmdParamVO : PagedProductListCmdParamVO
	{
		#region Constructors

		public ListLastOrderCmdParamVO()
		{
		}

		#endregion
	}
}
