using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the customer's favourite products, then the products to try.
	/// </summary>
	public class FavouritesCmdResponse : SortFilterProductListCmdResponse
	{
		#region Constructors

		public FavouritesCmdResponse()
		{
		}

		#endregion
	}
}
