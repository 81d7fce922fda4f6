/*
 * Shows one product's details by hosting a ProductDetailView loaded from a nib and acting as that
 * view's callback interface. When the product detail API option is on, it subscribes to the detail
 * provider's events and requests an update. A successful update loads the extended-info URL into
 * the view's web view. A failed update raises an alert chosen by status code and sign-in state.
 * Basket events make the view refresh the basket state for the selected product. A flag tracks the
 * event subscriptions so Dispose can detach them exactly once.
 */
using NorleVio.Core.Common.CoreContext;
using System;

using Grocery.Common;
using Grocery.Resources;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
using NorleVio.Core.ActionVOs;
using System.Collections.Generic;
using NorleVio.IOS.Core;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register ("ProductDetailsViewController")]
	public class ProductDetailsViewController : GroceryViewController,ProductDetailView.IProductViewInterface
	{	
		/// <summary>
		/// When false, ViewWillDisappear hides the navigation bar again, even though ViewDidLoad
		/// always shows it.
		/// </summary>
		private bool showingNavBar = false;
		/// <summary>
		/// Copied into the detail view during ViewDidLoad, so it must be set before the view loads.
		/// </summary>
		public int selectedProductIndex;
		private IProductDetailProvider productDetailProvider;
		private ProductDetailView detailView;
		/// <summary>
		/// Records whether the five provider handlers are attached; AddEventHandlers compares
		/// against it.
		/// </summary>
		private bool eventHandlersAdded = false;
		/// <summary>
		/// Mirrors showSearchoption and drives SearchRequired, ShowTitle and the title choice.
		/// </summary>
		private bool barcodeSearch = true;
		private bool isFromBasket = false;
		
		/// <summary>
		/// showSearchoption is passed to the base both as given and negated.
		/// </summary>
		public ProductDetailsViewController (IProductDetailProvider productDetailProvider, bool showingNavBar, bool showSearchoption = true,bool isFromBasket = false) : base ("ProductDetailsViewController", null, new GroceryNavBar (), showSearchoption, true, false, !showSearchoption)
		{
            CoreContextManager.Logger.LogTrace ("Begin --- ProductDetailsViewController");
			this.productDetailProvider = productDetailProvider;
			this.showingNavBar = showingNavBar;
			this.barcodeSearch = showSearchoption;
			this.isFromBasket = isFromBasket;
            CoreContextManager.Logger.LogTrace ("End --- ProductDetailsViewController");
		}
		
		private void AddEventHandlers (bool addEventHandlers)
		{
			// Acts only on a change of state. Calling it with true twice does not subscribe twice,
			// and calling it with false when nothing is attached does nothing.
			if (eventHandlersAdded != addEventHandlers) {
				
				if (addEventHandlers) {
					productDetailProvider.ProviderUpdating += ProductDetailsProviderUpdating;
					productDetailProvider.ProviderUpdated += ProductDetailsProviderUpdated;
					productDetailProvider.ProviderUpdateError += ProductProviderUpdateError;
					productDetailProvider.ProviderItemUpdated += HandleProviderItemUpdated;
					productDetailProvider.ProviderBasketRefresh += HandleProviderBasketRefresh;
				} else {
					productDetailProvider.ProviderUpdating -= ProductDetailsProviderUpdating;
					productDetailProvider.ProviderUpdated -= ProductDetailsProviderUpdated;
					productDetailProvider.ProviderUpdateError -= ProductProviderUpdateError;
					productDetailProvider.ProviderItemUpdated -= HandleProviderItemUpdated;
					productDetailProvider.ProviderBasketRefresh -= HandleProviderBasketRefresh;
				}
				
				eventHandlersAdded = addEventHandlers;
			}
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
            NavigationController.SetNavigationBarHidden (false, true);
			View.BackgroundColor = UIColor.White;
			// The view is loaded from the "ProductDetailView" nib and then sized to fill the
			// controller's view.
			detailView = UIViewExtensions.LoadViewFromNib ("ProductDetailView", this.View) as ProductDetailView;
			detailView.Frame = new CGRect (0, 0, View.Frame.Width, View.Frame.Height);
			detailView.BackgroundColor = UIColor.White;
			detailView.selectedProductIndex = this.selectedProductIndex;
			View.AddSubview (detailView);
			// Setup receives this controller as its interface, so the view can call back
			// SelectedProduct, IndexOfSelectedProduct and PushOfferController.
			detailView.Setup (this);
			// Handlers are attached before Update so the response is not missed. When the option
			// is off, no update runs here and the web view is not loaded from this controller.
			if (GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.UseProductDetailAPI)) {
				AddEventHandlers (true);
				productDetailProvider.Update (true);
			}
            var unknownProductTitle = GroceryResources.AVOCADO_SCAN_RESULT_TITLE;
            var knownProductTitle = GroceryResources.Avocado_ProductInfo_Title;

            // If the basket is shown and the screen was opened from it, the known-product title is
            // used. Otherwise the unknown-product title is used only when barcodeSearch is false,
            // and the title is left as is when it is true.
            if (AppDelegate.Instance().IsBasketShown() && isFromBasket)
                this.Title = knownProductTitle;
            else
            {
                if (!barcodeSearch)
                    this.Title = unknownProductTitle;
            }
			AddAccessibilityIDs ();
		}
		private void AddAccessibilityIDs(){
			this.View.SetAccessibilityId("Product_Detail_home_accessibility_id");
		}
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			// Tracks the id from SelectedProduct, which is the detail entity once loaded and the
			// list product before that.
			GroceryIOC.Resolve<IAnalyticsController>().TrackProductDetails (SelectedProduct ().ProductId, false);
		}
		
		public override bool SearchRequired ()
		{
			return barcodeSearch;
		}
		
		public override bool ShowTitle ()
		{
			return !barcodeSearch;
		}

		/// <summary>
		/// Uses the same first test as ViewDidLoad, but falls back to the unknown-product title
		/// whatever barcodeSearch is.
		/// </summary>
		public override string HeaderTitle ()
		{
			var unknownProductTitle = GroceryResources.AVOCADO_SCAN_RESULT_TITLE;
			var knownProductTitle = GroceryResources.Avocado_ProductInfo_Title;
			if (AppDelegate.Instance().IsBasketShown() && isFromBasket)
				return knownProductTitle;
			else
				return unknownProductTitle;
		}
		public override bool ShouldAllowLHNDrag ()
		{
			// Left-hand navigation dragging is blocked while the basket is shown.
			if (AppDelegate.Instance ().IsBasketShown())
				return false;
			else
				return base.ShouldAllowLHNDrag ();
		}
		/// <summary>
		/// Status codes that need a retry get an OK/Retry alert handled by
		/// HandleProductDetailsRetryAlert. Status 2200 for a signed-out user gets an OK/Sign In
		/// alert. Every other failure gets an OK alert that clears the web view.
		/// </summary>
		public void ProductProviderUpdateError (ActionResponse response)
		{
            //show retry alert or Ok alert 
            if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
            {
                // Ok with Retry 
                AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ProductSearch, ApplicationContext.ProductDetails,
                    HandleProductDetailsRetryAlert);
            }
            else
            {
                ApiErrorContext apiErrorContext = ApiErrorContext.ProductSearch;
                if (response.ResponseVO.StatusCode == 2200)
                {
                    if (!groceryController.SignedIn())
                    {
                        apiErrorContext = ApiErrorContext.ProductSearch_Anonymous;
                    }
                }
                if (apiErrorContext == ApiErrorContext.ProductSearch_Anonymous)
                {
                    // HandleSignInAlert acts only on button index 1.
                    AppDelegate.Instance().ShowErrorAlert(response, apiErrorContext, ApplicationContext.ProductDetails,GroceryResources.OK , new[] {GroceryResources.Sign_In },
                                                          HandleSignInAlert);
                }
                else
                {
                    // Ok 
                    AppDelegate.Instance().ShowOkAlert(response, apiErrorContext, ApplicationContext.ProductDetails, HandleProductDetailsNormalAlert);
                }
            }
		}
		
		public void ProductDetailsProviderUpdated (ActionResponse response)
		{
			// Defaults to an empty string when there is no detail or no URL, so the web view is
			// always loaded, with an empty string in that case.
			string extendedInfoURL = string.Empty;
			ProductDetailEntity productdetail = productDetailProvider.ProductDetail ();
			if (productdetail != null && !string.IsNullOrEmpty (productdetail.ExtendedInfoUrl)) {
				extendedInfoURL = productdetail.ExtendedInfoUrl;
			}
			detailView.LoadHTMLInWebView (extendedInfoURL);
		}
		
		private void HandleProviderBasketRefresh (ActionResponse response)
		{
			// A basket refresh and an item update both refresh the view for the selected product's
			// id.
			detailView.HandleBasketItemUpdated (SelectedProduct ().ProductId);
		}

		private void HandleProviderItemUpdated (int index)
		{
			detailView.HandleBasketItemUpdated (SelectedProduct ().ProductId);
		}

		private void HandleSignInAlert (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
				// "Sign In" 
				GroceryIOC.Resolve<IUserManager> ().ShowLogin ();
			}
		}
		
		private void ProductDetailsProviderUpdating ()
		{

		}
		
		#region ProductDetailView.IProductViewInterface
		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
            //If this screen is launched from lhn list , then nav bar need to be shown.
            if (!showingNavBar)
            {
                NavigationController.SetNavigationBarHidden(true, true);
            }
		}
		
		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
		}
		
		protected override void Dispose (bool disposing)
		{
            CoreContextManager.Logger.LogTrace ("Begin --- ProductDetailsViewController::Dispose", "Dispose");
			
			// Detaching the handlers stops the provider from calling into this controller after
			// disposal; all subviews, including detailView, are then removed.
			if (disposing) {
				this.AddEventHandlers (false);
				ReleaseDesignerOutlets ();
				detailView = null;
			}
			base.Dispose(disposing);

            CoreContextManager.Logger.LogTrace ("End --- ProductDetailsViewController::Dispose", "Dispose");
			
		}
		
		public void PushOfferController (string offerText)
		{
			if (groceryController.SignedIn ()) {
				// Reads the controller one below this one in the navigation stack. If it is an
				// OffersViewController, matched by type name, the user is popped back to it
				// instead of being sent to a new one.
				var viewController = NavigationController.ViewControllers [NavigationController.ViewControllers.Length - 2];
				if (viewController.GetType ().Name.Equals (typeof(OffersViewController).Name)) {
					NavigationController.PopViewController (true);
				} else {
					var product = SelectedProduct ();
					// Offers are pushed only when the product has an OfferID and offerText is not
					// empty. SearchRequired and its negation are passed to the factory.
					if (product != null && !string.IsNullOrEmpty(product.OfferID) && !string.IsNullOrEmpty(offerText)) {
						var offersVC = GroceryIOC.Resolve<IGroceryViewControllerFactory>().OffersViewControllerFromProduct (product, SearchRequired (), !SearchRequired ());
						NavigationController.PushViewController (offersVC, true);
					}
				}
			} else {
				// Signed-out users are sent to login instead.
				GroceryIOC.Resolve<IUserManager> ().ShowLogin ();
			}
		}

		public ProductEntity SelectedProduct ()
		{
			// Before the detail has loaded this returns the basic list Product. The plain block
			// after it runs only when detail is available and returns the ProductDetailEntity as a
			// ProductEntity.
			if(!productDetailProvider.IsProductDetailAvaialable())
			{
				return productDetailProvider.Product ();
			}
			{
				return productDetailProvider.ProductDetail ();
			}
		}
		
		public int IndexOfSelectedProduct ()
		{
            List<ProductEntity> theProducts = productDetailProvider.ProductList().ToList();
			// Matches by the list product's ProductId; FindIndex gives -1 when it is not in
			// ProductList.
			return theProducts.FindIndex (ep => ep.ProductId == productDetailProvider.Product ().ProductId);
		}
		
		public ProductEntity SelectedProductInPLP ()
		{
			// Always the list-level product, never the loaded detail.
			return productDetailProvider.Product ();
		}
		#endregion
		
		#region Alert Handlers 
		
		private void HandleProductDetailsNormalAlert (object sender, UIButtonEventArgs e)
		{
			// Dismissing the OK alert loads an empty string into the web view.
			detailView.LoadHTMLInWebView (string.Empty);
		}
		
		private void HandleProductDetailsRetryAlert (object sender, UIButtonEventArgs e)
		{
			// Retry calls Update again, which fires either the updated or the error handler once
			// more. Any other button clears the web view.
			if (e.ButtonIndex == 1) {
				// "Retry"
				productDetailProvider.Update (true);
			} else {
				detailView.LoadHTMLInWebView (string.Empty);
			}
		}
		
		#endregion
		
		
		private void ReleaseDesignerOutlets ()
		{
			// Removes every subview of the root view, including the hosted detail view.
			foreach (var view in View.Subviews) {
				view.RemoveFromSuperview ();
			}
		}
	}
}
