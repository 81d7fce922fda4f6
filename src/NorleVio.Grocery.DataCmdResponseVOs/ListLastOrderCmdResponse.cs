using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the products of the customer's last order.
	/// </summary>
	public class ListLastOrderCmdResponse : PagedProductListCmdResponse
	{
		#region Constructors

		public ListLastOrderCmdResponse()
		{
		}

		#endregion
	}
}
