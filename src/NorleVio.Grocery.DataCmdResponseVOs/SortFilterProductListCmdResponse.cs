using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// One page of a sorted and filtered product list, and whether the whole list holds products on offer, new or favourite.
	/// </summary>
	public class SortFilterProductListCmdResponse : PagedProductListCmdResponse
	{
		#region Properties

		public bool SpecialOfferAvailable { get; set; }
		public bool NewProductAvailable { get; set; }
		public bool FavouriteAvailable { get; set; }

		#endregion

		#region Constructors

		public SortFilterProductListCmdResponse()
		{
		}

		#endregion
	}
}
