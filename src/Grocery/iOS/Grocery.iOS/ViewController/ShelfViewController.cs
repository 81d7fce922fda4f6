/*
 * Lists one category's products on a sort/filter screen. The shelf provider feeds the base class,
 * and the screen requests an update when it loads. Empty or null results show an error state. On
 * failure, status 2230 with no products shows only the error state; other failures show an alert.
 * The alert's context depends on whether a sort or filter is applied, and the sort/filter state is
 * reset after every failure.
 */
using System;
using Foundation;
using UIKit;
using NorleVio.Core.Common.CoreContext;
using MonoTouch.Dialog;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;
using Grocery.Resources;
using NorleVio.IOS.Core.CoreVCs;
using CoreAnimation;

using NorleVio.IOS.Core.Presentations;
using NorleVio.Core.Presentation.Config;
using NorleVio.IOS.Core;
using System.Linq;
using NorleVio.Core.ActionVOs;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register("ShelfViewController")]
	public class ShelfViewController : BaseSortFilterViewController
	{
		/// <summary>
		/// Shown as the sort/filter view's title once the view loads.
		/// </summary>
		private string categoryName;
		
		public ShelfViewController (ShelfProvider shelfProvider, string categoryName)
		   : base (shelfProvider, shelfProvider, null, null, new GroceryNavBar (), true, true)
		{
			this.categoryName = categoryName;
		}
		
		[Outlet]
		UILabel shelfDescriptionLabel { get; set; }

		[Outlet]
		UITableView shelfView { get; set; }

		public override void ViewDidLoad ()
		{			
			base.ViewDidLoad ();
			sortFilterView.Title = categoryName;
			// Results arrive in HandleProviderUpdated or HandleProviderUpdateError.
			productProvider.Update (true);
		}
		
		protected override string AnalyticPageName ()
		{
			return "Shop";
		}
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName ("Shelf", false);
		}
		
		protected override void HandleProviderUpdated (ActionResponse response)
		{
			base.HandleProviderUpdated (response);
			// For example, a count of 0 shows the error state and a count of 12 removes it.
			if (productProvider.ProductList () == null || productProvider.ProductList().Count() == 0) {
				ShowErrorState ();
			} else {
				RemoveErrorState ();
			}
		}
		
		protected override void HandleProviderUpdateError (ActionResponse response)
		{
			// Progress is stopped and the sort/filter view is told of the error before choosing
			// what to show.
			ShowProgress (false);
			sortFilterView.ProviderResultError ();
			
			bool showAlert = false;
			
			// With nothing listed, 2230 shows the error state with no alert, and any other code
			// clears it and alerts. With products already listed, the base handles the error and
			// an alert follows.
			if (productProvider.ProductCount () == 0) {
				if (response.ResponseVO.StatusCode == 2230) {
					ShowErrorState ();
				} else {
					RemoveErrorState ();
					showAlert = true;
				}
			} else {
				base.HandleProviderUpdateError (response);
				showAlert = true;
			}
			
			if (showAlert) {
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode (response.ResponseVO.StatusCode)) {
					// Ok with Retry
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ListProductByCategory,
					                                          (sortFilterView.SortFilterApplied () ? ApplicationContext.ProductsListSortFilter : ApplicationContext.ProductsList),
					                                          HandleShopCategoryRetryAlert);
				} else {
					ApiErrorContext apiErrorContext = ApiErrorContext.ListProductByCategory;
					// For status 2200 and a signed-out user, any open modal is closed without
					// animation before the Sign In alert.
					if (response.ResponseVO.StatusCode == 2200) {
						if (!groceryController.SignedIn ()) {
							apiErrorContext = ApiErrorContext.ListProductsByCategory_Anonymous;
							if (AppDelegate.Instance ().ModalNavController != null) {
								AppDelegate.Instance ().CloseModalViewController (false);
							}
						}
					}
					if (apiErrorContext == ApiErrorContext.ListProductsByCategory_Anonymous) {
						AppDelegate.Instance ().ShowErrorAlert (response, apiErrorContext,
						                                        (sortFilterView.SortFilterApplied () ? ApplicationContext.ProductsListSortFilter : ApplicationContext.ProductsList),
						                                        GroceryResources.OK, new [] { GroceryResources.Sign_In }, HandleSignInAlert);
					} else {
						// Ok
						AppDelegate.Instance ().ShowOkAlert (response, apiErrorContext,
						                                     (sortFilterView.SortFilterApplied () ? ApplicationContext.ProductsListSortFilter : ApplicationContext.ProductsList),
						                                     HandleShopCategoryNormalAlert);
					}
				}
			}
			// Runs on every path, whether or not an alert was shown.
			sortFilterView.ResetSortFilterState ();
		}

		
		
		private void HandleShopCategoryNormalAlert (object sender, UIButtonEventArgs e)
		{
			// After OK, the error state follows whether any products are present.
			if (productProvider.ProductCount () == 0) {
				ShowErrorState ();
			} else {
				RemoveErrorState ();
			}
		}
		
		private void HandleSignInAlert (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
				// "Sign In" 
				GroceryIOC.Resolve<IUserManager> ().ShowLogin ();
			}
		}
		
		private void HandleShopCategoryRetryAlert (object sender, UIButtonEventArgs e)
		{
			// Retry goes through productProvider.Retry, not Update. Any other button behaves like
			// the OK handler.
			if (e.ButtonIndex == 1) {
				// "Retry"
				productProvider.Retry ();
			} else {
				if (productProvider.ProductCount () == 0) {
					ShowErrorState ();
				} else {
					RemoveErrorState ();
				}
			}
		}
		
		private void ReleaseDesignerOutlets ()
		{
			// Each outlet is disposed and nulled only when set, so a second call does nothing.
			if (shelfDescriptionLabel != null) {
				shelfDescriptionLabel.Dispose ();
				shelfDescriptionLabel = null;
			}
			
			if (shelfView != null) {
				shelfView.Dispose ();
				shelfView = null;
			}
		}
	}
}
