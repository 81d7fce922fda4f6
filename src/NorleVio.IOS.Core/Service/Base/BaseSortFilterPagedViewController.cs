/*
 * Puts a sort and filter bar above the paged product list and passes the user's sort and filter
 * choices to a separate provider. The bar is loaded hidden and shown together with the table only
 * once an update brings a non-empty list. It is also the view the base class slides away while
 * scrolling, so the table frames start 44 points down and are reset after each update.
 */
using NorleVio.Core.Common;
using Grocery.Common;
using System.Linq;
using Galtatia.iOS.UI;
using UIKit;
using CoreGraphics;
using NorleVio.Core.ActionVOs;
using Galtatia.iOS.Utils;
using Galtatia.Common.Providers;
using Foundation;
using System;
using SDWebImage;
using Grocery.Resources;
using NorleVio.Grocery.Resources;

namespace Grocery.iOS
{
	public class BaseSortFilterPagedViewController : BasePagedProductViewController, SortFilterView.ISortFilterView
	{
		protected SortFilterView sortFilterView;
		protected ISortFilterProvider sortFilterProvider;

		public BaseSortFilterPagedViewController (ISortFilterProvider sortFilterProvider, IPagedProductProvider productProvider, string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket)
			: base (productProvider, nibName, bundle, groceryNavBarView, showSearch, showBasket)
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
			base.ViewDidLoad ();

			sortFilterView = UIViewExtensions.LoadViewFromNib("SortFilterView", View) as SortFilterView;
			sortFilterView.Frame = new CGRect(0, 0, View.Frame.Width, sortFilterView.Frame.Height);
			sortFilterView.Initialise(this);
			View.AddSubview(sortFilterView);
			// Stays hidden until the first update brings products.
			sortFilterView.Hidden = true;

			if(groceryController.IsInAmendOrderMode())
			{
				// Amend order mode makes the table 73 points shorter: 299 instead of 372, or 387
				// instead of 460 when iUserInterfaceIsPhone5 is set.
				productTableView.Frame = new CGRect(0, 44, 320, !iOSUtils.UserInterfaceIsPhone5 ? 299 : 387);
			}
			else
			{
				productTableView.Frame = new CGRect(0,44,320, !iOSUtils.UserInterfaceIsPhone5 ? 372 : 460);
			}
		}

		protected override void HandleProviderUpdating ()
		{
			base.HandleProviderUpdating ();
		}

		protected override void HandleProviderUpdated(ActionResponse response)
		{
			base.HandleProviderUpdated (response);

			// A null or empty list hides both the table and the sort bar, so an empty result shows
			// no controls.
			var count = productProvider.ProductList () == null ? 0 : productProvider.ProductList ().Count ();
			var shouldShow = productProvider.ProductList() == null || count == 0;
			productTableView.Hidden = shouldShow;
			sortFilterView.Hidden = shouldShow;
			sortFilterView.ProviderResultSuccess ();
			sortFilterView.ResetSortFilterState ();

			// Frames are reset after each update because scrolling may have moved the bar and the
			// table.
			ResetFrames();
		}
		public virtual void ResetFrames()
		{
			// A hidden bar leaves the frames alone, so the table keeps whatever frame it last had.
			if (!sortFilterView.Hidden)
			{
				sortFilterView.Frame = new CGRect(0, 0, View.Frame.Width, sortFilterView.Frame.Height);
				if(groceryController.IsInAmendOrderMode())
				{
					productTableView.Frame = new CGRect(0, 44, 320, !iOSUtils.UserInterfaceIsPhone5 ? 299 : 387);
				}
				else
				{
					productTableView.Frame = new CGRect(0,44,320, !iOSUtils.UserInterfaceIsPhone5 ? 372 : 460);
				}
			}
		}

		protected override void HandleProviderUpdateError(ActionResponse response)
		{
			base.HandleProviderUpdateError (response);

			// Only status code 2230 is passed on to the sort bar as an error; any other failure
			// only gets the base handling.
			if (response.ResponseVO.StatusCode == 2230)
			{
                sortFilterView.ProviderResultError();
			}
		}
		#endregion

		#region ISortFilterView 
		public SortOrder CurrentSortOption()
		{
			return sortFilterProvider.CurrentSortOrder ();
		}

		public IFilterOption CurrentFilterOption()
		{
			return sortFilterProvider.CurrentFilterOption ();
		}

		/// <summary>
		/// These callbacks from the bar go straight to the sort and filter provider, which is
		/// expected to start a new product request.
		/// </summary>
		public void SelectedFiltersUpdated(IFilterSelectedState selectedState)
		{
		    sortFilterProvider.UpdateSelectedFilters (selectedState);
        }

		public void SortOptionUpdated(SortOrder sortOrder)
		{
		    sortFilterProvider.UpdateSortOrder (sortOrder);
		}

		public void SortFilterOptionUpdated(SortOrder sortOrder, IFilterSelectedState selectedState)
		{
		    sortFilterProvider.UpdateSelectedSortFilter(sortOrder, selectedState);
		}

		public void CancelUpdatingRequests()
		{
			// Cancels only when a request is in progress, and hides the progress indicator, since
			// no update event will come to hide it.
			if (this.productProvider.State() == ProviderState.Updating)
			{			
				this.ShowProgress (false, false);
				this.productProvider.Cancel();
			}
		}

		#endregion

		protected override UIView ViewToAutoHide()
		{
			// Hands the sort bar to the base class's Scrolled, so it slides off the top as the
			// list scrolls down.
			return sortFilterView;
		}
	
		public virtual void ToggleEditMode(object sender, EventArgs e)
		{
		}
	}
}
