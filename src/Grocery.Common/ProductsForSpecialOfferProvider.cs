using System;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The products of an item of the special offers menu, a page at a time, sorted and filtered.
	/// </summary>
	public class ProductsForSpecialOfferProvider : SortFilterPagedProductProvider, IProductsForSpecialOfferProvider
	{
		const string CommandName = "ProductsForSpecialOffer";

		string offerId;

		public ProductsForSpecialOfferProvider() : base(true)
		{
		}

		#region IProductsForSpecialOfferProvider

		public void InitialiseWithOfferId(string offerId)
		{
			Reset();
			ResetSortFilter();
			this.offerId = offerId;
		}

		#endregion

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			ProductsForSpecialOfferCmdParamVO paramVO = new ProductsForSpecialOfferCmdParamVO(offerId);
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
