using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the products of a special offers menu item.
	/// </summary>
	public class ProductsForSpecialOfferCmdResponse : SortFilterProductListCmdResponse
	{
		#region Constructors

		public ProductsForSpecialOfferCmdResponse()
		{
		}

		#endregion
	}
}
