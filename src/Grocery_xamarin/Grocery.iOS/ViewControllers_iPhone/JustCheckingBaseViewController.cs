/*
 * Runs a pre-checkout basket check and shows its results: it asks the checkout controller for a
 * just-checking pass, listens for basket and checkout events, and reloads a table of unavailable
 * and missed-promotion items when results arrive. Subclasses build the concrete views through the
 * abstract members. This base class handles event wiring, progress display, error alerts, and the
 * ready-for-checkout step that leads to checkout or to saving an amended order. Basket and
 * checkout handlers are attached on appear and detached on disappear and on dispose, and flags
 * keep each attach or detach from being repeated. A collection view source at the end feeds basket
 * lines and a surcharge header to a grid through IBasketTableViewSourceInterface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Controller;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.VOFactory.Tactical;
using UIKit;
using NorleVio.CommonComponents.Controllers;
using Grocery.Resources;
using Galtatia.iOS.UI;
using Foundation;
using CoreGraphics;
using Grocery.Common;
using Common.Resources;
using NorleVio.Grocery.VOFactory.Strategic;

namespace Grocery.iOS
{
	/// <summary>
	/// Supplies data to the just-checking table through IJustCheckingTableViewSourceInterface.
	/// Subclasses must build the views and decide how each basket event redraws them.
	/// </summary>
	public abstract class JustCheckingBaseViewController : GroceryViewController, IJustCheckingTableViewSourceInterface
	{
		/// <summary>
		/// False on the first appearance, so ViewWillAppear only sets it then and sends no request;
		/// later appearances re-run the check. A check that comes back OK, or the start of
		/// checkout, clears it again, so the next appearance once more only re-arms it.
		/// </summary>
		protected bool isJustCheckingUpdated = false;
		/// <summary>
		/// Gates the Error alerts in HandleJustCheckingUpdates. When it is false, an Error result
		/// only hides the progress indicator.
		/// </summary>
		protected bool isJustChecking = true;
		/// <summary>
		/// Records whether the basket and checkout handlers are attached, so that AddEventHandlers
		/// never adds or removes them twice.
		/// </summary>
		bool isEventHandlersRegistered = false;
		protected ICheckoutController checkoutController;
		protected UITableView justCheckingTableView;
		protected UIImageView inLineMessageBGView;
		/// <summary>
		/// Same guard as isEventHandlersRegistered, but for the single surcharge message handler.
		/// </summary>
		private bool SurchargeManagerEventHandlerRegistered = false;
		/// <summary>
		/// Command key under which the core controller runs the search sent by ProductSearch.
		/// </summary>
		private  const string CommandName = "SearchManagerProductSearch";
		protected ISurchargeController surchargeController;
		protected ISlotController slotController;

		/// <summary>
		/// Null nib name and bundle mean the views are built in code. The three controllers are
		/// resolved once here and kept until Dispose clears two of them; the basket controller is
		/// instead resolved on every use.
		/// </summary>
		public JustCheckingBaseViewController() : base(null, null)
		{
			checkoutController = GroceryIOC.Resolve<ICheckoutController>();
			surchargeController = GroceryIOC.Resolve<ISurchargeController>();
			slotController = GroceryIOC.Resolve<ISlotController>();
		}
		#region Abstact

		/// <summary>
		/// Subclass hooks. Those with basket event signatures are attached in RegisterEvents, so
		/// their parameter lists must match the basket controller's events.
		/// </summary>
		public abstract void HandleBasketUpdating();
			public abstract void HandleBasketItemsUpdated(ActionResponse response);

		public abstract void HandleBasketItemUpdated(string productId);
			public abstract void HandleBasketItemUpdating(string productId);
			public abstract void HandleBasketItemUpdatingWithIndex(int index);

		public abstract void HandleBasketUpdated(ActionResponse response);

		/// <summary>
		/// Not attached anywhere in this class; whichever view owns the slot button must wire it.
		/// </summary>
		public abstract void HandleSlotButtonPressed (Object sender, EventArgs e);

		public abstract void SetUpBasketSummaryView();
		public abstract void SetUpDeliverySaverView();
		protected abstract void RemoveDeliverySaverView();

		public abstract void SetUpChosenSlotSummaryView();
		public abstract void CreateBottomBannerView();
		public abstract void DestroyBottomBannerView();

		public abstract void UpdateNavigationBar();
			public abstract void ShowCheckout(bool showAmendCheckout = false);

		public abstract void RemoveInlineMessage();
		public abstract void AddInlineMessage();

		public abstract void ShowSlotDetails(bool show);
		public abstract void ShowChooseDelivery();

		public abstract void ShowRestOfShelfForItem(string productID, string shelfID, string productTitle, NSIndexPath indexPath);
		public abstract void ShowOffersViewController(JustCheckingProductEntity product);

		/// <summary>
		/// Shows the app-wide progress indicator, then asks the core controller to run a product
		/// search for this product's ID, with 1 passed as the second argument. The response goes to
		/// HandleproductSearchResponse, which is empty here, so hiding the progress and using the
		/// result is left to an override.
		/// </summary>
		protected void ProductSearch(JustCheckingProductEntity product)
		{
			AppDelegate.Instance().ShowProgress (true, string.Empty, string.Empty);
			ProductSearchCmdParamVO productSearchCmdObject = new ProductSearchCmdParamVO(product.ID, 1);
			IController controller = NorleVio.Core.Controller.Controller.Instance();
			ActionRequest request = new ActionRequest(CommandName, productSearchCmdObject, HandleproductSearchResponse,true);
			controller.ExecuteCommand(request);
		}

		protected virtual void HandleproductSearchResponse(ActionResponse response)
		{
		}

		/// <summary>
		/// Counts basket lines whose Message is non-empty. It returns 0 when the controller or its
		/// items are null, and also when the items are not a List&lt;BasketLineItemEntity&gt;,
		/// because the as-cast then yields null. Example: three lines with messages "A", "" and
		/// null give 1.
		/// </summary>
		protected int GetNumberOfBasketItemMessages ()
		{
			int numberOfBasketItemMessages = 0;
			if (GroceryIOC.Resolve<IBasketController>() != null && GroceryIOC.Resolve<IBasketController>().BasketItems () != null) {
				var basketItems = GroceryIOC.Resolve<IBasketController>().BasketItems() as List<BasketLineItemEntity>;
				if (basketItems != null && basketItems.Count > 0) {
					foreach (BasketLineItemEntity item in GroceryIOC.Resolve<IBasketController>().BasketItems ()) {
						if (!string.IsNullOrEmpty (item.Message)) {
							numberOfBasketItemMessages++;
						}
					}
				}
			}
			return numberOfBasketItemMessages;
		}

		#endregion

		#region View Lifecycle

		/// <summary>
		/// The table view is created before the subclass setup calls run, so any of them can
		/// configure it. The delivery-saver or surcharge state is applied once here and again after
		/// each check result.
		/// </summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			justCheckingTableView = new UITableView ();

			SetUpBasketSummaryView ();
			CreateBottomBannerView ();
			SetUpChosenSlotSummaryView ();

			this.UpdateDeliverySaverAndSurcharge ();

			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			// Clears any custom title view so that the text Title set below is what the bar shows.
			NavigationItem.TitleView = null;
			UpdateNavigationBar ();

			Title = GroceryResources.Avocado_JustChecking;
			// The surcharge handler stays attached while the screen is hidden, unlike the basket
			// and checkout handlers, and is removed only in Dispose.
			this.RegisterSurchargeManagerEventHandler (true);

			this.AddAccessibilityIDs ();
		}

		void AddAccessibilityIDs ()
		{
			this.View.SetAccessibilityId ("Just_Checkin_home_accessibility_id");
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName ("Just checking",true);
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear (animated);
			// Handlers are attached before the request below is sent, so its result event has a
			// listener.
			AddEventHandlers (true);

			// Re-checks only from the second appearance onward, as explained at
			// isJustCheckingUpdated.
			if (isJustCheckingUpdated) {
				SendJustCheckingRequest ();
			} else {
				isJustCheckingUpdated = true;
			}
		}

		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear (animated);
			AddEventHandlers (false);
		}

		/// <summary>
		/// Detaches every handler first, so the longer-lived controllers stop calling into a
		/// disposed screen. The slot controller reference is kept.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				AddEventHandlers (false);
				DestroyBottomBannerView ();
				RegisterSurchargeManagerEventHandler (false);
				this.checkoutController = null;
				this.surchargeController = null;
			}
			base.Dispose (disposing);
		}

		#endregion

		/// <summary>
		/// Shows this screen's own progress indicator, not the app-wide one. The result is reported
		/// through JustCheckingUpdated, and HandleJustCheckingUpdates hides the indicator.
		/// </summary>
		public void SendJustCheckingRequest()
		{
			ShowProgress(true,false);
			checkoutController.StartJustChecking();
		}

		public void UpdatePromotionMissedItems()
		{
			SendJustCheckingRequest();
		}

		/// <summary>
		/// True when any one of the three sections has content. Example: no unavailable or missed
		/// items but a delivery-saver section still gives true.
		/// </summary>
		public bool CheckForJustCheckingDataAvailablity()
		{
			if(checkoutController.HasMissedPromotionItems() || checkoutController.HasUnavailableItems() || checkoutController.HasDeliverySaverSection())
			{
				return true;
			}
			return false;
		}

		#region Basket event handlers

		/// <summary>
		/// Any change to a line reloads the whole table; the index is not used.
		/// </summary>
		public virtual void HandleBasketItemUpdatedWithIndex(int index)
		{
			justCheckingTableView.ReloadData ();
		}

		/// <summary>
		/// Hides the local progress indicator before alerting, under the change-basket error
		/// context.
		/// </summary>
		public virtual void HandleBasketItemUpdatedError(ActionResponse response)
		{
			ShowProgress(false,false);
			AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.JustChecking);
		}

		private void HandleBasketItemAddedWithIndex (int index)
		{
			justCheckingTableView.ReloadData ();
		}

		private void HandleBasketItemRemovedWithIndex (int index)
		{
			justCheckingTableView.ReloadData ();
		}

		#endregion

		#region Checkout Handlers
		/// <summary>
		/// Hides both progress indicators; the app-wide one was shown by
		/// SendReadyForCheckoutRequest. NoSlotBooked and BasketEmpty show an alert whose first
		/// button pops this screen, OK proceeds to SendCheckOut, and Error branches on the status
		/// code.
		/// </summary>
		private void HandleReadyForCheckoutUpdated()
		{
			AppDelegate.Instance().ShowProgress (false, string.Empty, string.Empty);
			ShowProgress(false,false);

			switch(checkoutController.CurrentReadyForCheckoutState())
			{
			case ReadyForCheckoutState.NoSlotBooked:
				AppDelegate.Instance().ShowOkAlert(checkoutController.ReadyForCheckoutResponse(), ApiErrorContext.ReadyForCheckout , ApplicationContext.JustChecking,HandleOkButtonOfReadyForCheckoutFailed);
				break;
			case ReadyForCheckoutState.BasketEmpty:
				AppDelegate.Instance().ShowOkAlert(checkoutController.ReadyForCheckoutResponse(), ApiErrorContext.ReadyForCheckout, ApplicationContext.JustChecking,HandleOkButtonOfReadyForCheckoutFailed);
				break;
			case ReadyForCheckoutState.OK:
				SendCheckOut();
				break;
			case ReadyForCheckoutState.Error:
				// Codes 2250, 2255 and 2260 get an OK/Retry alert whose Retry repeats the
				// ready-for-checkout request; any other code gets a plain alert. Both use the
				// checkout application context rather than the just-checking one.
				switch (checkoutController.ReadyForCheckoutResponse ().ResponseVO.StatusCode) 
				{
					case 2250:
					case 2255:
					case 2260:
						AppDelegate.Instance().ShowOkRetryAlert (checkoutController.ReadyForCheckoutResponse (), ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut, HandleRetryButtonOfReadyForCheckoutFailed);
						break;
					default:
							AppDelegate.Instance().ShowOkAlert(checkoutController.ReadyForCheckoutResponse(), ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut);
						break;
				}
				break;
			}
		}
		#endregion

		#region JustChecking Handlers

		/// <summary>
		/// Hides the local progress indicator, then acts on the check state reported by the
		/// checkout controller.
		/// </summary>
		private void HandleJustCheckingUpdates()
		{
			ShowProgress (false, false);
			switch (checkoutController.CurrentJustCheckingState()) {
			// Removes the inline message, reloads the table to list the problem items, and
			// refreshes the saver and surcharge area. isJustCheckingUpdated stays set, so
			// returning to this screen checks again.
			case JustCheckingState.Issues:
				RemoveInlineMessage ();
				justCheckingTableView.ReloadData ();
				this.UpdateDeliverySaverAndSurcharge ();
				break;
			// Clears isJustCheckingUpdated so the next appearance does not re-check, then adds the
			// inline message after the reload.
			case JustCheckingState.OK:
				isJustCheckingUpdated = false;
				justCheckingTableView.ReloadData ();
				this.UpdateDeliverySaverAndSurcharge ();
				AddInlineMessage ();
				break;
			case JustCheckingState.Error:
				if (this.isJustChecking) {
					// 2385 shows an alert whose first button pops this screen through the
					// ready-for-checkout handler. 2240 and unlisted codes show a plain alert.
					// 2250, 2255 and 2260 offer Retry, which re-sends the check.
					switch (checkoutController.JustCheckingResponse ().ResponseVO.StatusCode) 
					{
						case 2385:
							AppDelegate.Instance ().ShowOkAlert (checkoutController.JustCheckingResponse (), ApiErrorContext.JustChecking , ApplicationContext.JustChecking,HandleOkButtonOfReadyForCheckoutFailed);
							break;
						case 2240:
							AppDelegate.Instance ().ShowOkAlert (checkoutController.JustCheckingResponse (), ApiErrorContext.JustChecking, ApplicationContext.JustChecking);
							break;
						case 2250:
						case 2255:
						case 2260:
							AppDelegate.Instance ().ShowOkRetryAlert (checkoutController.JustCheckingResponse (), ApiErrorContext.JustChecking, ApplicationContext.JustChecking, HandleRetryButtonOfJustCheckinFailed);
							break;
						default:
								AppDelegate.Instance().ShowOkAlert(checkoutController.JustCheckingResponse(), ApiErrorContext.JustChecking, ApplicationContext.JustChecking);
							break;
					}	
				}

				break;
			}
		}

		/// <summary>
		/// Same action as CheckoutPressed: both start the ready-for-checkout request.
		/// </summary>
		public void HandleContinuePressed (object sender, EventArgs e)
		{
			SendReadyForCheckoutRequest ();
		}

		/// <summary>
		/// Reached only when ready-for-checkout reports OK. It clears isJustCheckingUpdated so that
		/// returning from checkout does not trigger an immediate re-check.
		/// </summary>
		private void SendCheckOut()
		{
			isJustCheckingUpdated = false;
			if (groceryController.IsInAmendOrderMode ()) {
				//Check whether the order includes coupons, if it does show checkout or show save screen
				if (GroceryIOC.Resolve<ICheckoutController>().ShouldAmendCoupons()) {
					// Opens checkout in amend mode; otherwise the amended order is saved without
					// showing checkout.
					ShowCheckout (true);
				} else {
					groceryController.SaveAmendOrder ();
				}
			} else {
				ShowCheckout ();
			}
		}

		/// <summary>
		/// The app-wide indicator shown here is hidden by HandleReadyForCheckoutUpdated when the
		/// result event fires.
		/// </summary>
		public void SendReadyForCheckoutRequest()
		{
			AppDelegate.Instance().ShowProgress (true, string.Empty, string.Empty);
			checkoutController.StartReadyForCheckout();
		}
		#endregion

		/// <summary>
		/// Idempotent switch: calling it with true twice attaches each handler once, and false
		/// detaches only when the handlers are attached. This holds only while RegisterEvents and
		/// DeregisterEvents list the same pairs.
		/// </summary>
		public void AddEventHandlers(bool addEventHandlers)
		{
			if (isEventHandlersRegistered != addEventHandlers) {		
				if (addEventHandlers) {
					RegisterEvents ();
				} 
				else {
					DeregisterEvents ();
				}
				isEventHandlersRegistered = addEventHandlers;
			}
		}

		public void CheckoutPressed(object sender, EventArgs e)
		{
			SendReadyForCheckoutRequest ();
		}

		/// <summary>
		/// Each line resolves the basket controller again. While the handlers are attached, the
		/// controllers' event lists reference this screen.
		/// </summary>
		void RegisterEvents()
		{
			GroceryIOC.Resolve<IBasketController>().BasketUpdated += HandleBasketUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketUpdating += HandleBasketUpdating;
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError += HandleBasketItemUpdatedError;
			GroceryIOC.Resolve<IBasketController>().BasketItemAddedWithIndex += HandleBasketItemAddedWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemRemovedWithIndex += HandleBasketItemRemovedWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatingWithIndex += HandleBasketItemUpdatingWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedWithIndex += HandleBasketItemUpdatedWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;

			// Finally register for checkoutController events.
			checkoutController.ReadyForCheckoutUpdated += HandleReadyForCheckoutUpdated;
			checkoutController.JustCheckingUpdated += HandleJustCheckingUpdates;
		}

		/// <summary>
		/// Must mirror RegisterEvents handler for handler; any handler left out would keep firing
		/// after the screen disappears.
		/// </summary>
		void DeregisterEvents()
		{
			GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketUpdating -= HandleBasketUpdating;
			GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError -= HandleBasketItemUpdatedError;
			GroceryIOC.Resolve<IBasketController>().BasketItemAddedWithIndex -= HandleBasketItemAddedWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemRemovedWithIndex -= HandleBasketItemRemovedWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatingWithIndex -= HandleBasketItemUpdatingWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedWithIndex -= HandleBasketItemUpdatedWithIndex;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
			GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;

			checkoutController.ReadyForCheckoutUpdated -= HandleReadyForCheckoutUpdated;
			checkoutController.JustCheckingUpdated -= HandleJustCheckingUpdates;
		}

		/// <summary>
		/// Button index 0 pops this screen off the navigation stack; any other index does nothing.
		/// It is also used for just-checking code 2385.
		/// </summary>
		public void HandleOkButtonOfReadyForCheckoutFailed(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 0) {
				this.NavigationController.PopViewController (true);
			}

		}
		/// <summary>
		/// Index 0 only dismisses, index 1 re-sends the ready-for-checkout request, and any other
		/// index is ignored.
		/// </summary>
		public void HandleRetryButtonOfReadyForCheckoutFailed(object sender, UIButtonEventArgs e)
		{
			switch(e.ButtonIndex)
			{
			case 0:
				break;
			case 1:
				SendReadyForCheckoutRequest() ;
				break;
			}

		}

		/// <summary>
		/// Index 0 only dismisses, index 1 re-sends the just-checking request, and any other index
		/// is ignored.
		/// </summary>
		public void HandleRetryButtonOfJustCheckinFailed(object sender, UIButtonEventArgs e)
		{
			switch(e.ButtonIndex)
			{
			case 0:
				break;
			case 1:
				SendJustCheckingRequest() ;
				break;
			}
		}

		/// <summary>
		/// Uses the flag to keep the surcharge handler from being added or removed twice, as
		/// AddEventHandlers does for the others.
		/// </summary>
		void RegisterSurchargeManagerEventHandler(bool registerEventhandler)
		{
			if (this.SurchargeManagerEventHandlerRegistered != registerEventhandler) {
				if (registerEventhandler) {
					this.surchargeController.SurchargeMessageUpdated += HandleSurchargeMessageUpdated;
				} else {
					this.surchargeController.SurchargeMessageUpdated -= HandleSurchargeMessageUpdated;
				}

				this.SurchargeManagerEventHandlerRegistered = registerEventhandler;
			}
		}

		/// <summary>
		/// Unlike UpdateDeliverySaverAndSurcharge, this does not consult the delivery-saver
		/// section. It calls the virtual show and hide hooks, which are empty in this class.
		/// </summary>
		protected void HandleSurchargeMessageUpdated ()
		{
			if(surchargeController.IsSurchargeApplied())
			{
				ShowSurchageMessageView ();
			}
			else
			{
				HideSurchageMessageView ();
			}
		}

		protected virtual void ShowSurchageMessageView()
		{
			
		}

		protected virtual void HideSurchageMessageView()
		{
			
		}

		/// <summary>
		/// When a delivery-saver section exists, it is set up and the surcharge view is neither
		/// shown nor hidden. Otherwise the saver view is removed and the surcharge view follows
		/// IsSurchargeApplied.
		/// </summary>
		private void UpdateDeliverySaverAndSurcharge ()
		{
			if (checkoutController.HasDeliverySaverSection ()) {//only one of these shows
				this.SetUpDeliverySaverView ();
			} else {
				this.RemoveDeliverySaverView ();
				if (surchargeController.IsSurchargeApplied ()) {
					ShowSurchageMessageView ();
				} else {
					HideSurchageMessageView ();
				}
			}
		}

		#region DataCollectinCellSourceInterface Implementation
		/// <summary>
		/// Adds the button pressed.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void AddButtonPressed(string productId)
		{
			// The same line index goes to analytics as text and to the add call, so both refer to
			// the basket line found for this product.
			var index = GroceryIOC.Resolve<IBasketController> ().IndexOfBasketItemWithProductId (productId);
			GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, index.ToString(), "scAdd", "Quantity", "");
			GroceryIOC.Resolve<IBasketController> ().AddToBasketWithBasketItemIndex (index);
		}

		/// <summary>
		/// Removes the button pressed.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void RemoveButtonPressed(string productId)
		{
			// Mirrors AddButtonPressed, but records a remove and removes through that index.
			var index = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);
			GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, index.ToString(), "scRemove", "Quantity", "");
			GroceryIOC.Resolve<IBasketController> ().RemoveFromBasketWithBasketItemIndex (index);
		}

		/// <summary>
		/// Resolves the controller twice and counts with LINQ on every call; returns 0 when there
		/// is no item list.
		/// </summary>
		public int GetBasketItemsCount ()
		{
			if (GroceryIOC.Resolve<IBasketController> ().BasketItems () != null) {
				return GroceryIOC.Resolve<IBasketController> ().BasketItems ().Count ();
			}
			return 0;
		}

		// The just-checking screen lists no basket lines: nothing asks it for these.
		public bool IsBasketItemsProductsDownloaded()
		{
			return true;
		}

		public BasketLineItemEntity GetBasketItemForIndex(int index)
		{
			// ElementAtOrDefault gives null for an index past the end instead of throwing.
			return GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAtOrDefault(index);
		}

		public void ShowProductDetailForIndex(int index)
		{
		}

		public CGSize GetLabelSizeForBasketItemMessageAtIndex(int index)
		{
			// Returns a zero size for every index.
			return CGSize.Empty;
		}

		public bool IsMessageNotExistAtIndex(int index)
		{
			// Both a null and an empty Message count as no message.
			return string.IsNullOrEmpty(GetBasketItemForIndex(index).Message);
		}

		public void ShowSubstitutionPopUP(BasketLineItemEntity product, CGRect position, int index)
		{
		}

		public void ShowOffersViewController(BasketLineItemEntity product)
		{
		}

		public void ShowPickerNotePopUP(BasketLineItemEntity product, CGRect position, int index)
		{
		}
		#endregion
		#region JustChecking Delegates

		#region logic
		/// <summary>
		/// Reads the list only when HasUnavailableItems is true; otherwise it returns 0.
		/// </summary>
		public int GetUnavailableItemsCount()
		{
			if (checkoutController.HasUnavailableItems ()) {
				return checkoutController.UnavailableItems().Count;
			}
			return 0;
		}

		public int GetPromotionMissedItemCount()
		{
			if(checkoutController.HasMissedPromotionItems())
			{
				return checkoutController.MissedPromotionItems().Count;
			}
			return 0;

		}

		/// <summary>
		/// Returns null for a missing list or an index at or past the end. Example: with 2 items,
		/// index 2 gives null.
		/// </summary>
		public JustCheckingProductEntity GetPromotionMissedItemForIndex(int index)
		{
			var missedPromotionItems = checkoutController.MissedPromotionItems ();
			if (missedPromotionItems != null && index < missedPromotionItems.Count()) {
				return missedPromotionItems.ElementAt (index);
			}
			return null;
		}

		public JustCheckingProductEntity GetUnavailableItemForIndex(int index)
		{
			var unavailableItems = checkoutController.UnavailableItems ();
			if (unavailableItems != null && index < unavailableItems.Count()) {
				return unavailableItems.ElementAt (index);
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Both size methods go through GetStringSize, so an out-of-range index gives the
		/// zero-height default.
		/// </summary>
		public CGSize GetLabelSizeForUnavailableItemAtIndex (int index)
		{
			var tempEntity = GetUnavailableItemForIndex (index);
			return GetStringSize (tempEntity);
		}

		public CGSize GetLabelSizeForPromotionMissedItemAtIndex(int index)
		{
			var tempEntity = GetPromotionMissedItemForIndex (index);
			return GetStringSize (tempEntity);
		}

		/// <summary>
		/// Gets the size of the string.
		/// </summary>
		/// <returns>The string size.</returns>
		public CGSize GetStringSize (JustCheckingProductEntity justCheckingEntity)
		{
			// Text is measured in Helvetica Neue Medium 13, at the view width minus 20 and up to
			// 1000 high. A null entity returns that width with height 0. A message containing
			// "missed a promotion" gets the qualifying hint appended before measuring, so the size
			// covers both parts.
			CGSize maxLabelSize = new CGSize (View.Frame.Width - 20, 1000);
			CGSize newLabelSize = new CGSize (View.Frame.Width - 20, 0);
		               
			if (justCheckingEntity != null) {
				string bindingText = string.Empty;
				if (justCheckingEntity.Message != null) {
					if (justCheckingEntity.Message.Contains ("missed a promotion: Any") || justCheckingEntity.Message.Contains ("missed a promotion")) {
						bindingText = justCheckingEntity.Message + "To qualify increase the quantity. \nOr add another product to your basket.";
					} else {
						bindingText = justCheckingEntity.Message;
					}
				}
				newLabelSize = bindingText.SizeWithBounds (
					UIFontExtensions.HelveticaNeueMediumFont (13),
					maxLabelSize
				);

				// Adds 10 points only when the text measured taller than zero, so an empty message
				// stays at height 0. Example: on a 320-wide view the bound is 300 by 1000, and a
				// measured height of 32 becomes 42.
				if (newLabelSize.Height > 0) {
					newLabelSize.Height += 10;
				}
			}

			return newLabelSize;
		}
		#endregion

		#region Other ISurchargeHeaderInterface Methods
		/// <summary>
		/// Backing values for the two accessors below. Nothing in this class sets them, so they
		/// stay false and null unless assigned from outside.
		/// </summary>
		public bool shouldShowSurchargeHeader = false;
		public string surchargeHeaderText = null;
		public bool ShouldShowSurcharge()
		{
			return this.shouldShowSurchargeHeader;
		}

		public string SurchargeHeaderText()
		{
			return this.surchargeHeaderText;
		}

		public void PushSurchargeInformationViewController()
		{
			var vc = new SurchargeInformationViewController();
			NavigationController.PushViewController(vc, true);
		}
		#endregion

		#region AutoHideScrollHelper

		/// <summary>
		/// While this is null, Scrolled does nothing.
		/// </summary>
		public AutoHideScrollHelper scrollHelper = null;

		/// <summary>
		/// Passes the table's current Y offset to the helper, not either parameter, and skips the
		/// call whenever a delivery-saver section exists.
		/// </summary>
		public void Scrolled (nfloat lastOffset,nfloat newOffset){

			if (this.scrollHelper != null) {
				if(!this.checkoutController.HasDeliverySaverSection())//only want to hide for surcharge not for delivery saver
				{
					this.scrollHelper.ViewScrolled (justCheckingTableView.ContentOffset.Y);
				}
			}
		}

		#endregion

	}

	/// <summary>
	/// Grid data source with one section, one cell per basket line from the interface, and a
	/// surcharge supplementary view.
	/// </summary>
	public class BasketGridViewSource : UICollectionViewSource
	{
		private IBasketTableViewSourceInterface basketCollectionViewSourceInterface;
		string surchargeHeaderText = string.Empty;

		public BasketGridViewSource(IBasketTableViewSourceInterface basketCollectionViewSourceInterface)
		{
			this.basketCollectionViewSourceInterface = basketCollectionViewSourceInterface;
		}

		/// <summary>
		/// Always one section, so GetItemsCount ignores its section argument.
		/// </summary>
		public override nint NumberOfSections (UICollectionView collectionView)
		{
			return 1;
		}

		public override nint GetItemsCount (UICollectionView collectionView, nint section)
		{
			return basketCollectionViewSourceInterface.GetBasketItemsCount();
		}

		/// <summary>
		/// The cast succeeds only if the identifier is registered for BasketGridViewCell on this
		/// collection view. Each cell is filled from the interface item at indexPath.Row.
		/// </summary>
		public override UICollectionViewCell GetCell (UICollectionView collectionView, Foundation.NSIndexPath indexPath)
		{
			NSString cellIdentifier = new NSString("BasketGridViewCell");
			var cell = (BasketGridViewCell)collectionView.DequeueReusableCell(cellIdentifier,indexPath);
			cell.Initialise (basketCollectionViewSourceInterface.GetBasketItemForIndex(indexPath.Row));
			cell.SetAccessibilityId ("product_img");
			return (UICollectionViewCell)cell;
		}

		/// <summary>
		/// Handles every supplementary kind the same way. It reads the header text again on each
		/// call and wires the info button to SurchargeInfoButtonTapped.
		/// </summary>
		public override UICollectionReusableView GetViewForSupplementaryElement(UICollectionView collectionView, NSString elementKind, NSIndexPath indexPath)
		{
			NSString cellIdentifier = new NSString("SurchargeViewGridCell");
			var surchargeCell = (SurchargeViewGridCell)collectionView.DequeueReusableSupplementaryView(elementKind,cellIdentifier,indexPath);
			this.surchargeHeaderText = this.basketCollectionViewSourceInterface.SurchargeHeaderText();
			surchargeCell.Initialize(UIColorExtensions.GaltatiaGreyBackground(),SurchargeInfoButtonTapped);
			surchargeCell.UpdateSurchargeMessage(this.surchargeHeaderText);
			return surchargeCell;
		}

		/// <summary>
		/// Hands navigation back to the interface, which pushes the surcharge information screen.
		/// </summary>
		public void SurchargeInfoButtonTapped(object sender, EventArgs e)
		{
			this.basketCollectionViewSourceInterface.PushSurchargeInformationViewController();
		}
	}
}
