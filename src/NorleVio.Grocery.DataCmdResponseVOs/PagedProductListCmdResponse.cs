using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// One page of a product list, with the size of the whole list.
	/// </summary>
	public class PagedProductListCmdResponse : ProductListCmdResponse
	{
		#region Properties

		public int TotalPageCount { get; set; }
		public int TotalProductCount { get; set; }

		#endregion

		#region Constructors

		public PagedProductListCmdResponse()
		{
		}

		#endregion
	}
}
