using System;
using NorleVio.Core.Common;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for one page of a product list, sorted, and kept to the products on offer, new or favourite when those filters are on.
	/// </summary>
	public class SortFilterProductListCmdParamVO : PagedProductListCmdParamVO
	{
		#region Properties

		public SortOrder SortOrder { get; set; }
		public bool SpecialOffer { get; set; }
		public bool NewProduct { get; set; }
		public bool Favourite { get; set; }

		#endregion

		#region Constructors

		public SortFilterProductListCmdParamVO()
		{
		}

		#endregion
	}
}
