using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the products of a special offers menu item.
	/// </summary>
	public class ProductsForSpecialOfferCmdParamVO : SortFilterProductListCmdParamVO
	{
		#region Properties

		public String OfferId { get; set; }

		#endregion

		#region Constructors

		public ProductsForSpecialOfferCmdParamVO()
		{
		}

		public ProductsForSpecialOfferCmdParamVO(String offerId)
		{
			OfferId = offerId;
		}

		#endregion
	}
}
