/*
 * A paged, sortable product list for one past order, with a bottom banner button that adds the
 * order's products to the basket in one step. ViewDidLoad builds the banner, titles the view from
 * the order date and starts the provider update. Each provider update refreshes a kept snapshot of
 * the products and enables the banner button. A tap either asks for confirmation and adds that
 * snapshot directly (when there is no filter option), or hands off to a
 * BulkAddOrderViewController, which gathers the order's products and reports back through
 * DidFinish or DidFail. Confirming an add subscribes to basket events, and the first success or
 * error event removes those handlers again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using UIKit;
using CoreGraphics;

using Grocery.Resources;
using Grocery.Common;
using Galtatia.iOS.UI;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common;

namespace Grocery.iOS
{
	[Register("PreviousOrderViewController")]
	public class PreviousOrderViewController : BaseSortFilterPagedViewController, IBulkAddOrderInterface
	{
		public string OrderDate;
		public string orderNumber;
		public string orderReference;
		BottomBannerView bottomBannerView = null;
		/// <summary>
		/// Snapshot of the order's products, used for the add and for enabling the banner button.
		/// It is replaced only when no favourite, new-product or offer filter and no sort is in
		/// effect, so a narrowed view keeps the earlier list.
		/// </summary>
		private List<ProductEntity> allProductList;
		private const float BottomBannerHeight = 71;
		private BulkAddOrderViewController bulkAddOrderViewController;
		bool showBulkAdd = false;
		/// <summary>
		/// Checked after every provider update and error. It is cleared whenever an add is
		/// confirmed or prompted, completes or fails.
		/// </summary>
		bool isBulkAddClicked = false;
		/// <summary>
		/// Records whether the basket handlers are attached, so subscribing and unsubscribing each
		/// happen only once.
		/// </summary>
		bool isEventHandlersRegistered = false;


		#region Constructors

		/// <summary>
		/// The same provider is passed as both of the first two base arguments. The bulk-add banner
		/// stays hidden unless isShowBulkAdd is true.
		/// </summary>
		public PreviousOrderViewController(global::Grocery.Common.PreviousOrderProvider previousOrderProvider, string orderDate, string orderNum, string orderRef, bool isShowBulkAdd = false)
		: base(previousOrderProvider, previousOrderProvider, null, null, new GroceryNavBar(), true, true)
		{
			OrderDate = orderDate;
			showBulkAdd = isShowBulkAdd;
			this.orderNumber = orderNum;
			this.orderReference = orderRef;
		}

		#endregion

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning();
		}
		
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// The banner must exist before ResetFrames runs below, because ResetFrames reads its
			// frame and sets its visibility.
			CreateBottomBannerView();

			// The title uses the second and third space-separated words of OrderDate. For "A B C
			// D" it is the title resource followed by " B C". OrderDate needs at least three
			// words, or the indexing throws.
			string[] dateComponents = this.OrderDate.Split(' ');
			string date = GroceryResources.Avocado_Orderdetails_Title +' '+ dateComponents[1]+' '+dateComponents [2];
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.DisabledOrderPLPSortFilter)) {
				sortFilterView.HideSortFilter (true);
			}
			sortFilterView.Title = date;
			this.productProvider.Update(false);
			this.ResetFrames();
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Recent order", false);
		}

		public override void ViewWillLayoutSubviews()
		{
			base.ViewWillLayoutSubviews ();
			// Amend mode always hides the banner. Otherwise it is shown only when bulk add is
			// enabled, and it is never hidden here.
			if (groceryController.IsInAmendOrderMode())
			{
				
				bottomBannerView.Hidden = true;

			}
			else
			{

				if (showBulkAdd) {
					bottomBannerView.Hidden = false;
				}

			}
		}


		#region Register/Deregister events

		public void RegisterEvents()
		{
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError += HandleBasketItemUpdatedError;
		}

		public void DeregisterEvents()
		{
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError -= HandleBasketItemUpdatedError;
		}

		/// <summary>
		/// Nothing happens when the requested state matches the current one. So a second true
		/// doesn't subscribe twice, and a false without an earlier true doesn't unsubscribe.
		/// </summary>
		private void AddEventHandlers(bool addEventHandlers)
		{
			if (isEventHandlersRegistered != addEventHandlers)
			{
				if (addEventHandlers)
				{
					RegisterEvents();
				}
				else
				{
					DeregisterEvents();
				}
				isEventHandlersRegistered = addEventHandlers;
			}
		}

		#endregion Register/Deregister events

		public override bool ShouldShowBanner()
		{
			return true;
		}

		public override string BannerTitle()
		{
			return GroceryResources.PreviousOrderBannerTitle;
		}

		public override bool IsPreviousOrder()
		{
			return true;
		}

		/// <summary>
		/// When the banner is visible, the table height runs from the bottom of the sort view to
		/// the top of the banner. A banner top of 600 and a sort bottom of 100 give a height of
		/// 500. Every other branch keeps the original frame.
		/// </summary>
		public override void ResetFrames()
		{
			CGRect newTableFrame = this.TableViewFrame();
			if (showBulkAdd)
			{
				bottomBannerView.Hidden = false;
				if (groceryController.IsInAmendOrderMode())
				{
					bottomBannerView.Hidden = true;
					newTableFrame = new CGRect(newTableFrame.X, newTableFrame.Y, newTableFrame.Width, newTableFrame.Height);

				}
				else
				{
					newTableFrame = new CGRect(newTableFrame.X, newTableFrame.Y, newTableFrame.Width, bottomBannerView.Frame.Top - sortFilterView.Frame.Bottom);
				}

			}
			else
			{
				bottomBannerView.Hidden = true;
				newTableFrame = new CGRect(newTableFrame.X, newTableFrame.Y, newTableFrame.Width, newTableFrame.Height);
			}
			this.SetTableViewFrame(newTableFrame);
		}

		private void DestroyBottomBannerView()
		{
			if (bottomBannerView != null)
			{
				bottomBannerView.RemoveFromSuperview();
				bottomBannerView.Dispose();
				bottomBannerView = null;
			}
		}

		/// <summary>
		/// Detaches the banner and the basket handlers so the controller doesn't stay subscribed
		/// after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyBottomBannerView();
				bulkAddOrderViewController = null;
				this.AddEventHandlers (false);

			}
			base.Dispose(disposing);
		}

		void CreateBottomBannerView()
		{
			if (bottomBannerView == null)
			{
				bottomBannerView = UIViewExtensions.LoadViewFromNib("BottomBannerView", this.View) as BottomBannerView;
				bottomBannerView.Initialise(GroceryResources.Bulk_Add_Button_Title, AddAllProductsOfOrder, groceryController.IsInAmendOrderMode());
				// The banner is pinned to the bottom: y is the view height minus 71. The button is
				// then moved down 3 points.
				bottomBannerView.Frame = new CGRect(0, View.Frame.Height - BottomBannerHeight, bottomBannerView.Frame.Width, BottomBannerHeight);
				bottomBannerView.UpdateButtonFrame(new CGRect(bottomBannerView.ButtonFrame().X, bottomBannerView.ButtonFrame().Y + 3, bottomBannerView.ButtonFrame().Width, bottomBannerView.ButtonFrame().Height));
				View.AddSubview(bottomBannerView);
				// The button starts disabled until HandleProviderUpdated checks whether the
				// products can be added.
				bottomBannerView.EnableButton(false);
				bottomBannerView.SetBannerButtonAccessibilityID("bulk_add_btn");
			}
		}

		protected override UIView BottomViewToAutoHide()
		{
			return bottomBannerView;
		}

		protected override bool ShouldHideBottomBanner()
		{
			return showBulkAdd;
		}

		public void AddAllProductsOfOrder(object sender, EventArgs e)
		{
			// When a filter option exists, the products are gathered through
			// BulkAddOrderViewController with a new provider for this order. When there is none,
			// the kept snapshot goes straight to the confirmation alert.
			FilterOption option = this.CurrentFilterOption() as FilterOption;
			if (option != null) {
				FilterSelectedState state = option.CurrentSelectedState as FilterSelectedState;
				if (state.Favourite || state.NewProduct || state.SpecialOffer) {

					// With a favourite, new or offer filter, an existing controller is reused.
					// Progress is shown only when CheckPageAvailability returns true.
					if (bulkAddOrderViewController != null) {
						if (bulkAddOrderViewController.CheckPageAvailability())
							ShowProgress (true);
						bulkAddOrderViewController.AddProductsToBasket ();
					} else {
						ShowProgress (true);
						bulkAddOrderViewController = new BulkAddOrderViewController (new PreviousOrderProvider (orderNumber, orderReference), this);
						bulkAddOrderViewController.InitializeController ();
					}
				} else {
					ShowProgress (true);
					bulkAddOrderViewController = new BulkAddOrderViewController (new PreviousOrderProvider (orderNumber, orderReference), this);
					bulkAddOrderViewController.InitializeController ();
				}
			} else {
				AddAllProductsToBasket (allProductList);
			}
		}

		public void AddAllProductsToBasket(List<ProductEntity>  productList)
		{
			isBulkAddClicked = false;
			string messageString;
			// The count from BasketManager picks the message: 3 uses the plural title with 3,
			// while 1 or 0 use the single-item title.
			int count = BasketManager.CountOfProductsCanBeAddedToBasket(productList);
			if (count > 1)
			{
				messageString = string.Format(GroceryResources.Bulk_Add_Products_Alert_Title, count);
			}
			else
			{
				messageString = string.Format(GroceryResources.Bulk_Add_Products_Alert_Title_With_Single_Item, count);
			}
			var alert = new UIAlertView { Title = messageString, Message = GroceryResources.Bulk_Add_Products_Alert_Msg };
			alert.AddButton(GroceryResources.NO);
			alert.AddButton(GroceryResources.YES);
			alert.Clicked += delegate(object alertView, UIButtonEventArgs b)
			{
				// NO is added first, so index 1 is YES and only that button goes on to add.
				if(b.ButtonIndex == 1)
				{
					this.ContinueWithAddProducts(productList);
				};
				
			};
			alert.Show();
		}

		public void ContinueWithAddProducts(List<ProductEntity>  productList)
		{
			// The handlers are attached before the basket change, so the completion event can hide
			// the progress indicator and detach them again.
			AddEventHandlers (true);
			AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
			GroceryIOC.Resolve<IBasketController>().ChangeBasketWithMultiAdd(productList);
			string strTrkQuantity = PrepareStringForTrackingBulkAdd ();
			GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction( strTrkQuantity, "0","scAdd","Quantity","Bulk Add");
		}

		/// <summary>
		/// Builds ";id," for each product in allProductList and trims the final comma, so the ids
		/// 11 and 22 give ";11,;22". It reads the snapshot, not the list that was just added.
		/// </summary>
		public string PrepareStringForTrackingBulkAdd()
		{
			string strTrkQuantity = string.Empty;
			string productInfoStr =  string.Empty;
			for (int i = 0; i < allProductList.Count; i++) {
				ProductEntity pEntity = allProductList.ElementAt (i);
				productInfoStr = string.Format (";{0},", pEntity.ProductId);
				strTrkQuantity += productInfoStr;
			}

			return strTrkQuantity.TrimEnd(new char[]{','});
		}

		protected override string AnalyticPageName()
		{
			return "Previous Orders";
		}

		protected override void HandleProviderUpdated(ActionResponse response)
		{
			base.HandleProviderUpdated(response);

			// An empty result shows the error state but still sets the button from the existing
			// snapshot.
			if (this.productProvider.ProductList() == null || this.productProvider.ProductList().Count() == 0)
			{
				ShowErrorState();
				bottomBannerView.EnableButton(BasketManager.CanAddProducts(allProductList));
			}
			else
			{
				RemoveErrorState();
				FilterOption option = this.CurrentFilterOption() as FilterOption;
				if (option != null) {
					FilterSelectedState state = option.CurrentSelectedState as FilterSelectedState;
					if (allProductList == null || !(state.Favourite || state.NewProduct
						|| state.SpecialOffer || this.CurrentSortOption() != SortOrder.SortOrderNotDefined)) {
						allProductList = new List<ProductEntity> (this.productProvider.ProductList ());
					}
				}
				else if(allProductList == null)
				{
					allProductList = new List<ProductEntity>(this.productProvider.ProductList());
				}
				bottomBannerView.EnableButton(BasketManager.CanAddProducts(allProductList));
			}
			// Runs after every update, so a pending add can continue page by page.
			this.GettingAllProductsForBulkAdd();
		}

		/// <summary>
		/// While an add is pending, each update loads the next page until ShouldPage is false, and
		/// then the full snapshot goes to the confirmation alert.
		/// </summary>
		public void GettingAllProductsForBulkAdd()
		{
			if (isBulkAddClicked) {
				if ((productProvider as PagedProductProvider).ShouldPage ()) {
					ShowProgress (true);
					this.LoadNextPage ();
				} else {
					AddAllProductsToBasket (allProductList);
				}
			}
		}

		protected override void HandleProviderUpdateError(ActionResponse response)
		{
			ShowProgress(false);
			this.sortFilterView.ProviderResultError();
			bool showBulkAddAlert = false;
			// With no products, status 2230 shows the error state. Any other status clears it and
			// allows the bulk-add failure alert. With products already loaded, the base handler
			// runs instead.
			if(this.productProvider.ProductCount() == 0)
			{
				if(response.ResponseVO.StatusCode == 2230)
				{
					ShowErrorState();
				}
				else
				{
					RemoveErrorState();
					showBulkAddAlert = true;
				}
			}
			else
			{
				base.HandleProviderUpdateError(response);
				showBulkAddAlert = true;
			}
			// A pending add gets only the failure alert. Otherwise a retry or OK alert is shown,
			// with the search context and the sort-filter flag added when a sort or filter is
			// applied.
			if (showBulkAddAlert && isBulkAddClicked) {
				var errorAlert = new UIAlertView("", GroceryResources.bulk_add_failure_Alert_msg, (UIAlertViewDelegate)null, GroceryResources.OK);

				errorAlert.Show();
			} else {
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode (response.ResponseVO.StatusCode)) {
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.GetOrderDetails, ApplicationContext.Search | (this.sortFilterView.SortFilterApplied () ? ApplicationContext.SortFilterApplied : 0), HandleGetOrderDetailsRetryAlert);

				} else
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetOrderDetails, ApplicationContext.Search | (this.sortFilterView.SortFilterApplied () ? ApplicationContext.SortFilterApplied : 0), HandleGetOrderDetailsNormalAlert);
			}
			this.sortFilterView.ResetSortFilterState();
			bottomBannerView.EnableButton(BasketManager.CanAddProducts(allProductList));
			isBulkAddClicked = false;
		}

		private void HandleGetOrderDetailsNormalAlert(object sender, UIButtonEventArgs e) {
			if(productProvider.ProductCount() == 0) {
				ShowErrorState();
			} else {
				RemoveErrorState();
			}
		}

		/// <summary>
		/// Index 1 retries the provider. Any other button shows or clears the error state based on
		/// the product count.
		/// </summary>
		private void HandleGetOrderDetailsRetryAlert(object sender, UIButtonEventArgs e) {
			if(e.ButtonIndex == 1)
			{
				this.productProvider.Retry();
			}
			else
			{
				if(productProvider.ProductCount() == 0) {
					ShowErrorState();
				} else {
					RemoveErrorState();
				}

			}
		}

		/// <summary>
		/// Success and error end the same way: the pending flag is cleared, progress is hidden and
		/// the handlers are detached.
		/// </summary>
		private void HandleBasketItemUpdated(ActionResponse response)
		{
			isBulkAddClicked = false;
			AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
			this.AddEventHandlers (false);
		}

		private void HandleBasketItemUpdatedError(ActionResponse response)
		{
			isBulkAddClicked = false;
			AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
			this.AddEventHandlers (false);

		}

		public void DidFailOfCollectOrderProductList()
		{
			ShowProgress(false);

			var alert = new UIAlertView ("", GroceryResources.bulk_add_failure_Alert_msg, (UIAlertViewDelegate)null, GroceryResources.OK);

			alert.Show ();

		}

		/// <summary>
		/// Callback after the collected products arrive. They go through the same confirmation
		/// alert as the direct path.
		/// </summary>
		public void DidFinishOfCollectOrderProductList(List<ProductEntity> productList)
		{
			ShowProgress (false);
			AddAllProductsToBasket (productList);
		}

		#region UI Elements

		void ReleaseDesignerOutlets()
		{
		}

		#endregion UI Elements
	}
}
