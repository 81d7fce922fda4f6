/*
 * Shows a product table with a sort-and-filter bar above it, and hands the bar's sort and filter
 * choices on to a sort/filter provider. ViewDidLoad loads the bar from a nib and keeps it hidden.
 * Each product update then shows the table and bar only when the product list has entries, resets
 * the bar's state and lays out the frames again. The table's height depends on amend order mode
 * and on UserInterfaceIsPhone5.
 */
using System;
using System.Linq;
using CoreGraphics;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common;
using NorleVio.Grocery.Entity.Tactical;
using Foundation;
using Grocery.Common;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Galtatia.iOS.SideMenu;
using Galtatia.Common.Providers;
using Galtatia.Core.Utilities.DependencyResolver;
using UIKit;

namespace Grocery.iOS
{
	public class BaseSortFilterViewController : BaseProductViewController, SortFilterView.ISortFilterView
	{
		protected SortFilterView sortFilterView;
		protected ISortFilterProvider sortFilterProvider;

		public BaseSortFilterViewController(ISortFilterProvider sortFilterProvider, IProductProvider productProvider, string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBar, bool showSearch, bool showBasket) : base (productProvider, nibName, bundle, groceryNavBar, showSearch, showBasket)
		{
			this.sortFilterProvider = sortFilterProvider;
		}

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning();
		}

		#region View lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// The `as` cast gives null if the nib's root view is not a SortFilterView, and the
			// next lines would then throw.
			sortFilterView = UIViewExtensions.LoadViewFromNib("SortFilterView", this.View) as SortFilterView;
			sortFilterView.Frame = new CGRect(0, 0, View.Frame.Width, sortFilterView.Frame.Height);
			sortFilterView.Initialise(this);
			View.AddSubview(sortFilterView);
			// Stays hidden until HandleProviderUpdated finds at least one product.
			sortFilterView.Hidden = true;

			if(groceryController.IsInAmendOrderMode())
				productTableView.Frame = new CGRect(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 387 : 299);
			else
				productTableView.Frame = new CGRect(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 460 : 372);
		}

		#endregion

		#region protected methods

		protected override void HandleProviderUpdated(ActionResponse response)
		{
			base.HandleProviderUpdated(response);

			// A null list counts as zero products. For example, an empty or null list makes
			// noProducts true, which hides both the table and the bar.
			var productCount = productProvider.ProductList() == null ? 0 : productProvider.ProductList().Count();
			var noProducts = (productProvider.ProductList() == null || productCount == 0);
			productTableView.Hidden = noProducts;
			sortFilterView.Hidden = noProducts;

			// Both visibility flags are set before ResetFrames runs, because ResetFrames only lays
			// out the views while the bar is visible.
			sortFilterView.ProviderResultSuccess();
			sortFilterView.ResetSortFilterState();

			ResetFrames();
		}

		public virtual void ResetFrames()
		{
			// While the bar is hidden, the frames are left as they were.
			if(!sortFilterView.Hidden)
			{
				sortFilterView.Frame = new CGRect(0, 0, View.Frame.Width,  sortFilterView.Frame.Height);

				if(groceryController.IsInAmendOrderMode())
					productTableView.Frame = new CGRect(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 387 : 299);
				else
					productTableView.Frame = new CGRect(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 460 : 372);
			}
		}

		protected override void HandleProviderUpdateError(ActionResponse response)
		{
			base.HandleProviderUpdateError(response);

			// Only this status code puts the bar into its error state. Other errors are left to
			// the base handler.
			if(response.ResponseVO.StatusCode == StatusCode.PRODUCT_QUANTITY_DOES_NOT_MEET_MIN_CRITERIA)
			{
				sortFilterView.ProviderResultError();

				UINavigationController modalNavController = AppDelegate.Instance().ModalNavController;
			}
		}
		#endregion

		#region ISortFilterView

		public SortOrder CurrentSortOption()
		{
			return sortFilterProvider.CurrentSortOrder();
		}

		public IFilterOption CurrentFilterOption()
		{
			return sortFilterProvider.CurrentFilterOption();
		}

		public void SelectedFiltersUpdated(IFilterSelectedState selectedState)
		{
			sortFilterProvider.UpdateSelectedFilters(selectedState);
		}

		public void SortOptionUpdated(NorleVio.Core.Common.SortOrder sortOrder)
		{
			sortFilterProvider.UpdateSortOrder(sortOrder);
		}

		public void SortFilterOptionUpdated(NorleVio.Core.Common.SortOrder sortOrder, IFilterSelectedState selectedState)
		{
			sortFilterProvider.UpdateSelectedSortFilter(sortOrder, selectedState);
		}
			

		public void CancelUpdatingRequests()
		{
			// Hides the progress display and cancels only while the product provider is updating.
			// In any other state this does nothing.
			if (productProvider.State() == ProviderState.Updating)
			{
				ShowProgress(false, false);
				productProvider.Cancel();
			}
		}

		protected override UIView ViewToAutoHide()
		{
			// Gives the base class the sort/filter bar as the view to auto-hide.
			return sortFilterView;
		}


		/// <summary>
		/// Does nothing here, so subclasses can override it.
		/// </summary>
		public virtual void ToggleEditMode (object sender, EventArgs e)
		{
		}
		#endregion
}
}
