using System;
using Galtatia.Common.Providers;
using NorleVio.Core.Common;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Base of the paged product lists that can be sorted and filtered: a new sort order or filter asks for page 1
	/// again, and each page says which filters can give products.
	/// </summary>
	public abstract class SortFilterPagedProductProvider : PagedProductProvider, ISortFilterProvider
	{
		#region Fields

		protected SortOrder sortOrder = SortOrder.SortOrderNotDefined;
		protected FilterOption filterOption = new FilterOption();

		#endregion

		#region Constructor

		public SortFilterPagedProductProvider(bool includeOffers) : base(includeOffers)
		{
		}

		#endregion

		#region ISortFilterProvider

		public void UpdateSelectedSortFilter(SortOrder sortOrder, IFilterSelectedState selectedState)
		{
			this.sortOrder = sortOrder;
			filterOption.CurrentSelectedState.Initialise(selectedState);
			UpdateSortedFiltered();
		}

		public void UpdateSortOrder(SortOrder sortOrder)
		{
			this.sortOrder = sortOrder;
			UpdateSortedFiltered();
		}

		public void UpdateSelectedFilters(IFilterSelectedState selectedState)
		{
			filterOption.CurrentSelectedState.Initialise(selectedState);
			UpdateSortedFiltered();
		}

		public SortOrder CurrentSortOrder()
		{
			return sortOrder;
		}

		public IFilterOption CurrentFilterOption()
		{
			return filterOption;
		}

		#endregion

		#region Pages

		protected override void SetListParams(PagedProductListCmdParamVO paramVO)
		{
			base.SetListParams(paramVO);

			SortFilterProductListCmdParamVO sortFilterParamVO = (SortFilterProductListCmdParamVO)paramVO;
			sortFilterParamVO.SortOrder = sortOrder;
			sortFilterParamVO.SpecialOffer = filterOption.CurrentSelectedState.SpecialOffer;
			sortFilterParamVO.NewProduct = filterOption.CurrentSelectedState.NewProduct;
			sortFilterParamVO.Favourite = filterOption.CurrentSelectedState.Favourite;
		}

		protected override void ReadPage(DataCmdResponseVO responseVO)
		{
			base.ReadPage(responseVO);

			SortFilterProductListCmdResponse sortFilterResponseVO = (SortFilterProductListCmdResponse)responseVO;
			filterOption.SetAvailable(sortFilterResponseVO.SpecialOfferAvailable, sortFilterResponseVO.NewProductAvailable, sortFilterResponseVO.FavouriteAvailable);
		}

		/// <summary>
		/// Puts the sort order and filters back to none.
		/// </summary>
		protected void ResetSortFilter()
		{
			sortOrder = SortOrder.SortOrderNotDefined;
			filterOption.CurrentSelectedState.Initialise(new FilterSelectedState());
		}

		/// <summary>
		/// Drops the request in flight and asks for page 1 with the current sort order and filters.
		/// </summary>
		void UpdateSortedFiltered()
		{
			Cancel();
			Update(true);
		}

		#endregion
	}
}
