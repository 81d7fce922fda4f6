/*
 * Provides the shared logic for basket screens: derived view controllers supply the views through
 * the abstract hooks, and this class wires controller events to those hooks and runs the checkout
 * sequence. The constructor resolves the grocery, checkout, surcharge and slot controllers.
 * ViewDidLoad subscribes to basket, slot, network, sign-in and surcharge events, and Dispose
 * detaches them before dropping the controller references. The basket table source calls back here
 * for item counts, items by index and measured message sizes, and its add and remove presses are
 * passed on to the basket controller. Checkout starts with a ready-for-checkout request and
 * continues with a just-checking request, each listening for one result, with a detour through
 * slot booking when no slot is booked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UIKit;
using CoreGraphics;
using Foundation;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.ResponseVOs.Tactical;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Controller;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.HttpCmds.Tactical;
using NorleVio.Grocery.EntityMapperService;
using Galtatia.Common.Service.ControllerServices;
using System.Collections;
using NorleVio.Core.ResponseVOs;
using CoreAnimation;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;
using Galtatia.iOS.UI.ViewControllers;

// Grocery
using Grocery.Common;
using Grocery.Resources;


namespace Grocery.iOS
{
    /// <summary>
    /// Basket base view controller.
    /// </summary>
    public abstract class BasketBaseViewController : GaltatiaViewController, IBookingSlotContinueDelegate, IBasketTableViewSourceInterface {
        /// <summary>
        /// True while HandleReadyForCheckoutUpdated is attached to checkoutController;
        /// AddReadyForCheckoutEventHandlers compares against it so the handler is never attached
        /// twice.
        /// </summary>
        private bool readyForCheckoutEventsAdded = false;
        /// <summary>
        /// Same guard as readyForCheckoutEventsAdded, for HandleJustCheckingUpdates on
        /// JustCheckingUpdated.
        /// </summary>
        private bool justCheckEventsAdded = false;
        /// <summary>
        /// Resolved once in the constructor and set to null in Dispose after all handlers that use
        /// it are removed.
        /// </summary>
        protected IGroceryController groceryController;
        protected ICheckoutController checkoutController;
        /// <summary>
        /// Mirrors whether HandleSurchargeMessageUpdated is attached, so
        /// RegisterSurchargeManagerEventHandler only acts when the requested state differs.
        /// </summary>
        private bool SurchargeManagerEventHandlerRegistered;
        /// <summary>
        /// Command identifier passed to Controller.ExecuteCommand by ProductSearch.
        /// </summary>
        private const string CommandName = "SearchManagerProductSearch";
        protected ISurchargeController surchargeController; 
        protected ISlotController slotController;         
        /// <summary>
        /// Set to true in EmptyButtonClicked just before progress is shown and the basket is
        /// emptied; nothing in this class sets it back to false.
        /// </summary>
        protected bool expectingBasketResponseToClearProgress = false;
        /// <summary>
        /// Only read through IsBasketItemsProductsDownloaded; this class never assigns it, so it
        /// stays false unless a derived class sets it.
        /// </summary>
        protected bool basketItemsProductsDownloaded = false;
        
        /// <summary>
        /// Flag for if we are waiting for check slot to be booked
        /// prior to doing just checking when reach checkout and the slot isn't booked.
        /// We need to be able to abort the sequence as all the slot dialogs are in the background.
        /// </summary>
        public bool waitingForBookSlotJustChecking = false;
        /// <summary>
        /// Ensures UserSignedOut is subscribed at most once, whether from ViewDidLoad or
        /// HandleUserSignedIn, and tells Dispose whether there is a subscription to remove.
        /// </summary>
        private bool isHandleUserSignOutRegistered = false;
        /// <summary>
        /// Returned by the overridable ShouldShowSurcharge; this class only provides the default
        /// false.
        /// </summary>
        protected bool shouldShowSurchargeHeader = false;
        /// <summary>
        /// Current state of the basket, slot and network subscriptions made by AddEventHandlers.
        /// </summary>
        private bool basketHandlersAdded = false;

        /// <summary>
        /// Index of the basket item whose add button was pressed last, as returned by
        /// IndexOfBasketItemWithProductId in AddButtonPressed.
        /// </summary>
        protected int indexOfProductAdded = 0;

        /// <summary>
        /// Cleared by BasketButtonsPressed when the basket is closed.
        /// </summary>
        protected bool isInBasket = false;

        /// <summary>
        /// Stores four controllers from GroceryIOC; IBasketController is not stored and is resolved
        /// again at every use.
        /// </summary>
        public BasketBaseViewController(string nibName, Foundation.NSBundle bundle) : base(nibName, bundle) {
            groceryController = GroceryIOC.Resolve<IGroceryController>();
            checkoutController = GroceryIOC.Resolve<ICheckoutController>();            
            surchargeController = GroceryIOC.Resolve<ISurchargeController>();
            slotController = GroceryIOC.Resolve<ISlotController>();

        }

        #region Abstract members
        /// <summary>
        /// Hooks that derived screens implement; the base calls CreateBottomBannerView,
        /// UpdateNavigationBar and AddPanGesture from ViewDidLoad, and DestroyBottomBannerView from
        /// Dispose, while the basket and slot event hooks are attached in AddEventHandlers.
        /// </summary>
        public abstract void CreateBottomBannerView();
        public abstract void DestroyBottomBannerView();
        public abstract void AddPanGesture();
        public abstract void HandlePan(UIPanGestureRecognizer recognizer);
        public abstract void ShowSurchageMessageView();
        public abstract void HideSurchageMessageView(bool animated);
        public abstract void ShowProductDetailForIndex(int index);
        public abstract void Scrolled(nfloat lastOffset, nfloat newOffset);
        public abstract void ShowSubstitutionPopUP(BasketLineItemEntity Product, CGRect position, int index);
        public abstract void ShowOffersViewController(BasketLineItemEntity product);
        public abstract void ShowPickerNotePopUP(BasketLineItemEntity Product, CGRect position, int index);
        public abstract void ShowBasketPrerequisites();
        public abstract void ShowProgress(bool show);
        public abstract void HandleUserSignedOut();
        public abstract void UpdateNavigationBar();
        public abstract void HandleSlotPressed(object sender, EventArgs e);
        public abstract void HandleBasketUpdated(ActionResponse response);
        public abstract void HandleBasketUpdating();
        public abstract void HandleBasketItemsUpdated(ActionResponse response);
        public abstract void CheckEmptyState();
        public abstract void HandleBasketItemUpdated(string productId);
        public abstract void HandleBasketItemUpdating(string productId);
        public abstract void HandleChosenSlotUpdating();
        public abstract void UpdateSlotDetails(ChosenSlotEntity chosenSlotDetails);
        public abstract void HandleChosenSlotUpdateError(ActionResponse response);
        public abstract void HandleBasketItemUpdatedError(ActionResponse response);
        public abstract void HandleBasketReset();
        public abstract UITableView BasketListView();
        public abstract void RefreshViews();
        public abstract void ShowErrorState();
        public abstract void RemoveErrorState();
        public abstract void ShowJustChecking();
        public abstract void ShowCheckout(bool showAmendCheckout = false);
        public abstract void ShowChooseDeliveryType();
        #endregion

        #region basketUpdate

        /// <summary>
        /// Callback given to the product search command; it is empty here, so any response handling
        /// comes from an override.
        /// </summary>
        protected virtual void HandleproductSearchResponse(ActionResponse response) { }

        /// <summary>
        /// Starts a product search for the given basket item.
        /// </summary>
        /// <param name="product">
        /// Basket item to search the product for.
        /// </param>
        public void ProductSearch(BasketLineItemEntity product) {
            // Progress is shown before the command runs; this class does not hide it, and
            // HandleproductSearchResponse is the only callback passed with the request.
            AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
            // Search parameters are built from the basket item's ProductId only.
            ProductSearchCmdParamVO productSearchCmdParamVO = new ProductSearchCmdParamVO(product.ProductId, 1);
            Controller.Instance().ExecuteCommand(new ActionRequest(CommandName, productSearchCmdParamVO, HandleproductSearchResponse, true));
            
        }							

        #endregion
        
        #region basketView
        /// <summary>
        /// Number of messenges for the basket items.
        /// Countr any item with a non empty messege.
        /// </summary>
        /// <returns>
        /// The number of basket item messages.
        /// </returns>
        protected int GetNumberOfBasketItemMessages () {
            // Counts items whose Message is neither null nor empty; for example, items with
            // messages null, "" and "Offer ends" give 1.
            int count = 0;
            if (GroceryIOC.Resolve<IBasketController>() != null &&
                GroceryIOC.Resolve<IBasketController>().BasketItems() != null)
            {
                // The as cast yields null when BasketItems() is not a List, and in that case the
                // method returns 0 without iterating.
                List<BasketLineItemEntity> p = GroceryIOC.Resolve<IBasketController>().BasketItems() as List<BasketLineItemEntity>;
                if ((p != null) && (p.Count > 0)) {
                    foreach (BasketLineItemEntity item in GroceryIOC.Resolve<IBasketController>().BasketItems()) {
                        if (!string.IsNullOrEmpty(item.Message)) {
                            count++;
                        }
                    }
                }
            }
            return count;
        }
        #endregion
        
        #region EventHandlers
        /// <summary>
        /// Changes subscriptions only when addHandlers differs from basketHandlersAdded, so a
        /// repeated true does not double every event and a false before any true does nothing. Each
        /// removal detaches only from the instance GroceryIOC returns at that moment.
        /// </summary>
        private void AddEventHandlers(bool addHandlers) {
            if (basketHandlersAdded != addHandlers) {
                if (addHandlers) {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated += HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketUpdating += HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError += HandleBasketItemUpdatedError;
                    GroceryIOC.Resolve<IBasketController>().BasketItemAddedWithIndex += HandleBasketItemAddedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemRemovedWithIndex += HandleBasketItemRemovedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatingWithIndex += HandleBasketItemUpdatingWithIndex; 
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedWithIndex += HandleBasketItemUpdatedWithIndex; 
                    GroceryIOC.Resolve<IBasketController>().BasketReset += HandleBasketReset; 
                    GroceryIOC.Resolve<IBasketController>().ChangeBasketItemFailed += HandleChangeBasketItemFailed;
                    GroceryIOC.Resolve<IBasketController>().ChangeBasketMultipleFailed += HandleChangeBasketMultipleFailed;
                    
                    // A chosen-slot update goes to HandleChoseSlotUpdated, which reads the details
                    // back from slotController; the error and updating events go straight to the
                    // abstract hooks.
                    slotController.ChosenSlotUpdated += HandleChoseSlotUpdated;
                    slotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
                    slotController.ChosenSlotUpdating += HandleChosenSlotUpdating;
					
                    // CheckNetworkAvailable refreshes the chosen slot when the network returns and
                    // the user is signed in.
                    Galtatia.Common.PlatformServices.NetworkServiceManager.Instance.NetworkAvailabilityUpdated += CheckNetworkAvailable;
                } else {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketUpdating -= HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError -= HandleBasketItemUpdatedError; 
                    GroceryIOC.Resolve<IBasketController>().BasketItemAddedWithIndex -= HandleBasketItemAddedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemRemovedWithIndex -= HandleBasketItemRemovedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatingWithIndex -= HandleBasketItemUpdatingWithIndex; 
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedWithIndex -= HandleBasketItemUpdatedWithIndex; 
                    GroceryIOC.Resolve<IBasketController>().BasketReset -= HandleBasketReset; 
                    GroceryIOC.Resolve<IBasketController>().ChangeBasketItemFailed -= HandleChangeBasketItemFailed;
                    GroceryIOC.Resolve<IBasketController>().ChangeBasketMultipleFailed -= HandleChangeBasketMultipleFailed;  

                    slotController.ChosenSlotUpdated -= HandleChoseSlotUpdated;
                    slotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
                    slotController.ChosenSlotUpdating -= HandleChosenSlotUpdating;
                    Galtatia.Common.PlatformServices.NetworkServiceManager.Instance.NetworkAvailabilityUpdated -= CheckNetworkAvailable;
                }
            }
            // Recorded after the comparison, so the flag always matches the last requested state.
            basketHandlersAdded = addHandlers;
        }
        #endregion
        
        #region ViewLifeCycle
        /// <summary>
        /// Handlers are removed before the controller fields are nulled, because
        /// AddEventHandlers(false) uses slotController and RegisterSurchargeManagerEventHandler
        /// uses surchargeController; nulling them first would cause a NullReferenceException.
        /// UserSignedIn is removed unconditionally because ViewDidLoad always adds it and
        /// HandleUserSignedIn removes it.
        /// </summary>
        protected override void Dispose(bool disposing) {            
            if (disposing) {
                groceryController.UserSignedIn -= HandleUserSignedIn;
                if (isHandleUserSignOutRegistered) {
                    groceryController.UserSignedOut -= HandleUserSignedOut;
                }
                AddEventHandlers(false);
                RegisterSurchargeManagerEventHandler(false);
                groceryController = null;
                checkoutController = null;
                surchargeController = null;
                slotController = null;
                DestroyBottomBannerView();
            }
            base.Dispose(disposing);
        }
        
        public override void DidReceiveMemoryWarning() {
            base.DidReceiveMemoryWarning();
        }
        
        /// <summary>
        /// Refreshes the chosen slot and records the "Basket" page view only when AppDelegate
        /// reports the basket as shown.
        /// </summary>
        public override void ViewDidAppear(bool animated) {
            base.ViewDidAppear(animated);
            if (AppDelegate.Instance().IsBasketShown()) {
                slotController.RefreshChosenSlot();
                GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Basket", false);
            }
        }
        
        /// <summary>
        /// Views the did load.
        /// </summary>
        public override void ViewDidLoad()
        {
            		
            // The banner is created and the navigation bar updated before subscriptions begin;
            // basket events are then attached through the guarded AddEventHandlers, so reloading
            // the view does not attach them twice.
            base.ViewDidLoad();
            CreateBottomBannerView();
            View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
            //Hide the standard title
            NavigationItem.TitleView = null;
            UpdateNavigationBar();
            groceryController.UserSignedIn += HandleUserSignedIn;
            // UserSignedIn is attached on every load, but UserSignedOut goes through the flag so
            // HandleUserSignedIn cannot attach it a second time.
            if (!isHandleUserSignOutRegistered) {
                groceryController.UserSignedOut += HandleUserSignedOut;
                isHandleUserSignOutRegistered = true;
            }
            AddEventHandlers(true);
            AddPanGesture();
            RegisterSurchargeManagerEventHandler(true);
        }
        
        #endregion
        
        
        #region Surcharge
        /// <summary>
        /// Same toggle pattern as AddEventHandlers: nothing happens when the requested state equals
        /// SurchargeManagerEventHandlerRegistered.
        /// </summary>
        protected void RegisterSurchargeManagerEventHandler (bool registerEventhandler) {
            if (SurchargeManagerEventHandlerRegistered != registerEventhandler) {
                if (registerEventhandler) {
                    surchargeController.SurchargeMessageUpdated += HandleSurchargeMessageUpdated;
                } else {
                    surchargeController.SurchargeMessageUpdated -= HandleSurchargeMessageUpdated;
                }
                SurchargeManagerEventHandlerRegistered = registerEventhandler;
            }
        }

        /// <summary>
        /// Shows the surcharge message only when a surcharge applies and the basket holds at least
        /// one item; a surcharge with zero items, or no surcharge, hides it with animation.
        /// </summary>
        private void HandleSurchargeMessageUpdated() {
            if (surchargeController.IsSurchargeApplied() && GroceryIOC.Resolve<IBasketController>().BasketItems() != null && GroceryIOC.Resolve<IBasketController>().BasketItems().Count() > 0) {
                ShowSurchageMessageView();
            }  else {
                HideSurchageMessageView(true);
            }
        }

        /// <summary>
        /// Empty default; screens that offer surcharge details override it.
        /// </summary>
        public virtual void PushSurchargeInformationViewController() {

        }
        #endregion
        
        #region BasketTableViewSourceInterface
        /// <summary>
        /// Resolves the product's position in the basket, remembers it in indexOfProductAdded, logs
        /// an "scAdd" analytics action with that index as text, then asks the basket controller to
        /// add to the item at that index.
        /// </summary>
        public void AddButtonPressed (string productId) {
            int indexOfProduct = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);
            indexOfProductAdded = indexOfProduct;
            GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, indexOfProduct.ToString(), "scAdd", "Quantity", "");
            GroceryIOC.Resolve<IBasketController>().AddToBasketWithBasketItemIndex(indexOfProduct);
        }
        
        /// <summary>
        /// Same flow as AddButtonPressed with an "scRemove" action, except that indexOfProductAdded
        /// is left unchanged.
        /// </summary>
        public void RemoveButtonPressed (string productId) {
            int indexOfProduct = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);
            GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, indexOfProduct.ToString(), "scRemove", "Quantity", "");
            GroceryIOC.Resolve<IBasketController>().RemoveFromBasketWithBasketItemIndex(indexOfProduct);
        }
        
        /// <summary>
        /// Returns 0 when the basket controller has no item list.
        /// </summary>
        public int GetBasketItemsCount() {
            if (GroceryIOC.Resolve<IBasketController>().BasketItems() != null) {
                return GroceryIOC.Resolve<IBasketController>().BasketItems().Count();
            }
            return 0;
        }

        public bool IsBasketItemsProductsDownloaded() {
            return basketItemsProductsDownloaded;
        }

        /// <summary>
        /// Returns null when there is no list or when index is at or past the count; a negative
        /// index reaches ElementAt, which throws ArgumentOutOfRangeException.
        /// </summary>
        public BasketLineItemEntity GetBasketItemForIndex(int index) {
            IEnumerable<BasketLineItemEntity> basketItems = GroceryIOC.Resolve<IBasketController>().BasketItems();
            if ((basketItems != null) && (index < basketItems.Count())) {
                return basketItems.ElementAt(index);
            }
            return null;
        }
        
        /// <summary>
        /// Chooses the text to measure: with no Message it uses the ToolTip or nothing; with a
        /// Message and no ToolTip it uses the Message, adding a fixed suffix when the Message
        /// mentions a missed promotion; with both it uses Message, a space, then ToolTip. The text
        /// is measured in 13-point Helvetica within 280 points (694 on iPad) by 1000.
        /// </summary>
        public CGSize GetLabelSizeForBasketItemMessageAtIndex(int index) {
            BasketLineItemEntity basketLineItemEntity = GetBasketItemForIndex(index);
            string messageToShow = string.Empty;
            if (string.IsNullOrEmpty(basketLineItemEntity.Message)) {
                if (!string.IsNullOrEmpty(basketLineItemEntity.ToolTip)) {
                    messageToShow = basketLineItemEntity.ToolTip;
                }
            } else {
                if (string.IsNullOrEmpty(basketLineItemEntity.ToolTip)) {
                    // Any message containing "missed a promotion" gets the suffix about raising
                    // the quantity or adding another product.
                    if ((basketLineItemEntity.Message.Contains("missed a promotion. Any")) || (basketLineItemEntity.Message.Contains("missed a promotion"))) {
                        messageToShow = basketLineItemEntity.Message + " To qualify increase the quantity.\n Or add another product to your basket.";
                    } else {
                        messageToShow = basketLineItemEntity.Message;
                    }

                } else {
                    // Adding the char ' ' puts a single space between the message and the tooltip.
                    messageToShow = basketLineItemEntity.Message + ' ' + basketLineItemEntity.ToolTip;
                }
            }
            float width = 280.0f;
            if(iOSUtils.IsiPad)
            {
                width = 694.0f;
            }
            CGSize maximumLabelSize = new CGSize(width, 1000);
            CGSize expectedLabelSize = StringHelpers.SizeWithBounds(messageToShow,  UIFontExtensions.HelveticaFont(13.0f),  maximumLabelSize);
            // Whitespace-only text gets a size of zero, whatever the measurement returned.
            if (messageToShow.Trim().Equals(string.Empty)) {
                expectedLabelSize = new CGSize(0, 0);
            }
            // Adds 10 points of vertical padding only to non-empty labels, so rows without text
            // stay at height 0; for example, a measured height of 32 becomes 42.
            if (expectedLabelSize.Height > 0) {
                expectedLabelSize.Height = expectedLabelSize.Height + 10;
            }
            return expectedLabelSize;
        }
        
        /// <summary>
        /// Checks only Message; an item that has a ToolTip but no Message still returns true.
        /// </summary>
        public bool IsMessageNotExistAtIndex(int index) {
            BasketLineItemEntity basketLineItemEntity = GetBasketItemForIndex(index);
            return string.IsNullOrEmpty(basketLineItemEntity.Message);
        }
        
        public virtual bool ShouldShowSurcharge() {
            return shouldShowSurchargeHeader;
        }
        
        public virtual string SurchargeHeaderText() {
            return string.Empty;
        }
        #endregion
        
        #region ReadyForCheckout & JustChecking
        /// <summary>
        /// Used as a one-shot subscription: SendReadyForCheckoutRequest attaches it before starting
        /// the request, and HandleReadyForCheckoutUpdated detaches it first thing.
        /// </summary>
        public void AddReadyForCheckoutEventHandlers (bool addEventHandlers) {
            if (readyForCheckoutEventsAdded != addEventHandlers) {
                if (addEventHandlers) {
                    checkoutController.ReadyForCheckoutUpdated += HandleReadyForCheckoutUpdated;
                } else {
                    checkoutController.ReadyForCheckoutUpdated -= HandleReadyForCheckoutUpdated;
                }
                readyForCheckoutEventsAdded = addEventHandlers;
            }
        }
        
        /// <summary>
        /// One-shot subscription for just checking, attached by SendJustCheckingRequest and
        /// detached at the start of HandleJustCheckingUpdates.
        /// </summary>
        public void AddJustCheckingEventHandlers (bool addEventHandlers) {
            if (justCheckEventsAdded != addEventHandlers) {
                if (addEventHandlers) {
                    checkoutController.JustCheckingUpdated += HandleJustCheckingUpdates;
                } else {
                    checkoutController.JustCheckingUpdated -= HandleJustCheckingUpdates;
                }
                justCheckEventsAdded = addEventHandlers;
            }
        }
        
        
        /// <summary>
        /// Handles the user sign in event.
        /// Because this event is not necessary for signed out users,
        /// we register it during ViewDidLoad when we go into Basket,
        /// In this way, the user signin event won't be triggered for signed out users
        /// </summary>
        public void HandleUserSignedIn() {
            // Removes itself so it runs once per subscription, then attaches the sign-out handler
            // if ViewDidLoad has not already done so.
            groceryController.UserSignedIn -= HandleUserSignedIn;
            if (!isHandleUserSignOutRegistered) {
                groceryController.UserSignedOut += HandleUserSignedOut;
                isHandleUserSignOutRegistered = true;
            }
        }

        public void HandleJustCheckingUpdates() {
            // Detaching first means later JustCheckingUpdated events are ignored until
            // SendJustCheckingRequest subscribes again.
            AddJustCheckingEventHandlers(false);
            // Issues shows the just-checking screen; OK opens checkout, or in amend mode either
            // opens the amend checkout when coupons need amending or saves the amended order;
            // Error shows an alert chosen by status code; any other state only hides progress.
            switch (checkoutController.CurrentJustCheckingState()) {
            case JustCheckingState.Issues:
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                ShowJustChecking();
                break;
            case JustCheckingState.OK:
                if (groceryController.IsInAmendOrderMode()) {
                    if (GroceryIOC.Resolve<ICheckoutController>().ShouldAmendCoupons()) {
                        AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                        ShowCheckout(true);
                    } else {
                        // Progress is not hidden on this branch; it stays visible while the
                        // amended order is saved.
                        groceryController.SaveAmendOrder();
                    }
                } else {
                    AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                    ShowCheckout();
                }
                break;
            case JustCheckingState.Error:
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                // The status code selects the alert: 2250, 2255 and 2260 get an OK/Retry alert
                // whose retry resends just checking; 2385 and 2240 get OK alerts with callbacks
                // that are empty in this class; any other code gets an OK alert with no callback.
                int errorCode = checkoutController.JustCheckingResponse().ResponseVO.StatusCode;
                ActionResponse justCheckingResponse = checkoutController.JustCheckingResponse();
                switch (errorCode) {
                case 2385:
                    AppDelegate.Instance().ShowOkAlert(justCheckingResponse, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, HandleOkButtonOfReadyForCheckoutFailed);
                    break;
                case 2240:
                    AppDelegate.Instance().ShowOkAlert(justCheckingResponse, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, HandleOkButtonOfJustCheckinFailed);
                    break;
                case 2250:
                case 2255:
                case 2260:
                    AppDelegate.Instance().ShowOkRetryAlert(justCheckingResponse, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, HandleRetryButtonOfJustCheckinFailed);
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(justCheckingResponse, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, null);
                    break;
                }
                break;
            default:
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                break;
            }
        }
        
        /// <summary>
        /// NoSlotBooked hides progress, sets waitingForBookSlotJustChecking and starts slot booking
        /// with this controller as the IBookingSlotContinueDelegate, so SlotBookedContinue or
        /// SlotBookingAborted is called back. BasketEmpty alerts in the Basket context; Error
        /// alerts as for just checking.
        /// </summary>
        public void HandleReadyForCheckoutUpdated() {
            AddReadyForCheckoutEventHandlers(false);
            switch (checkoutController.CurrentReadyForCheckoutState()) {
            case ReadyForCheckoutState.NoSlotBooked:
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                waitingForBookSlotJustChecking = true;
                AppDelegate.Instance().StartBookingSlot(this);
                ShowChooseDeliveryType();
                break;
            case ReadyForCheckoutState.BasketEmpty:
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                AppDelegate.Instance().ShowOkAlert(checkoutController.ReadyForCheckoutResponse(),ApiErrorContext.ReadyForCheckout, ApplicationContext.Basket, HandleOkButtonOfReadyForCheckoutFailed);
                break;
            case ReadyForCheckoutState.OK:
                // Progress from SendReadyForCheckoutRequest stays up here; SendJustCheckingRequest
                // shows it again, with a title on iPad.
                SendJustCheckingRequest();
                break;
            case ReadyForCheckoutState.Error:
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                ActionResponse rfcResponse = checkoutController.ReadyForCheckoutResponse();
                switch (rfcResponse.ResponseVO.StatusCode) {
                case 2250:
                case 2255:
                case 2260:
                    AppDelegate.Instance().ShowOkRetryAlert(rfcResponse, ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut, HandleRetryButtonOfReadyForCheckoutFailed);
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(rfcResponse, ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut, null);
                    break;
                }
                break;
            default:
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                break;
            }
        }
        
        /// <summary>
        /// The handler is attached before StartJustChecking so that an update raised during that
        /// call still reaches HandleJustCheckingUpdates.
        /// </summary>
        public void SendJustCheckingRequest() {
            if(iOSUtils.IsiPad)
            {
                AppDelegate.Instance().ShowProgress(true, GroceryResources.JustCheckiniPadProgressMessageTitle, GroceryResources.JustCheckiniPadProgressMessageText);
            }
            else
            {
                AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
            }
            AddJustCheckingEventHandlers(true);
            checkoutController.StartJustChecking();            
        }

        #endregion

        #region ReadyForChekout & Just Checking error handlers
        /// <summary>
        /// Called from checkout buttons only.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        public void CheckoutPressed(object sender, EventArgs e) {
            SendReadyForCheckoutRequest();
        }

        /// <summary>
        /// Starts the checkout sequence: progress on, one-shot subscription, then the
        /// ready-for-checkout request, whose result arrives in HandleReadyForCheckoutUpdated.
        /// </summary>
        public void SendReadyForCheckoutRequest() {
            AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
            AddReadyForCheckoutEventHandlers(true);
            checkoutController.StartReadyForCheckout();
        }
        
        
        /// <summary>
        /// No-op alert callbacks; of these, the ready-for-checkout and just-checking OK handlers
        /// are passed to ShowOkAlert in this class.
        /// </summary>
        public void HandleOkButtonOfListBasketFailed(object sender, UIButtonEventArgs e) {}
        public void HandleOkButtonOfChangeBasketFailed(object sender, UIButtonEventArgs e) {}
        public void HandleOkButtonOfChosenSlotInfoFailed(object sender, UIButtonEventArgs e) {}
        public void HandleOkButtonOfJustCheckinFailed(object sender, UIButtonEventArgs e) {}
        /// <summary>
        /// Button 0 is OK and only closes the alert; button 1 retries just checking; any other
        /// index does nothing.
        /// </summary>
        public void HandleRetryButtonOfJustCheckinFailed(object sender, UIButtonEventArgs e) {
            switch (e.ButtonIndex) {
            case 0:// OK index is 0.
                break;
            case 1: // Retry index is 1
                SendJustCheckingRequest();
                break;
            }
        }

        /// <summary>
        /// Retry shows progress and asks the basket controller to reload its items; OK does
        /// nothing.
        /// </summary>
        public void HandleRetryButtonOfListBasketFailed(object sender, UIButtonEventArgs e) {
            switch (e.ButtonIndex) {
            case 0:// OK index is 0.
                break;
            case 1: // Retry index is 1
                AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
                GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
                break;
            }
        }
        
        /// <summary>
        /// Retry restarts the whole checkout sequence from the ready-for-checkout request.
        /// </summary>
        public void HandleRetryButtonOfReadyForCheckoutFailed(object sender, UIButtonEventArgs e) {
            switch (e.ButtonIndex) {
            case 0:// OK index is 0.
                break;
            case 1: // Retry index is 1
                SendReadyForCheckoutRequest();
                break;
            }
        }
        public void HandleOkButtonOfReadyForCheckoutFailed(object sender, UIButtonEventArgs e) {}
        #endregion
        
        #region EmptyBasket
        /// <summary>
        /// Shows an alert when changing several basket items failed.
        /// </summary>
        /// <param name="failedItemCount">
        /// Number of items that failed.
        /// </param>
        private void HandleChangeBasketMultipleFailed (int failedItemCount) {
            // The failed item count is not shown; the alert uses the same message as a single
            // failed item.
            UIAlertView alert = new UIAlertView("", GroceryResources.ListIngredientsFailedAdd, null, GroceryResources.OK, null);
            alert.Show();
        }

        /// <summary>
        /// The product name and quantities are not used in the message; every failed change shows
        /// the same alert.
        /// </summary>
        private void HandleChangeBasketItemFailed(string productName, int quantityFailed, int currentQuantity) {
            UIAlertView alert = new UIAlertView("", GroceryResources.ListIngredientsFailedAdd, null, GroceryResources.OK, null);
            alert.Show();
        }

        /// <summary>
        /// Cancel is the alert's button 0 and the one extra button is index 1, which
        /// EmptyButtonClicked treats as confirmation.
        /// </summary>
        public void EmptyBasket(object sender, EventArgs e) {
            UIAlertView alert = new UIAlertView(string.Empty, GroceryResources.Avocado_EmptyBasket_Message, null, GroceryResources.Cancel, new string[]{GroceryResources.Avocado_Empty
            });
            alert.Clicked += EmptyButtonClicked;
            alert.Show();
        }

        private void EmptyButtonClicked(object sender, UIButtonEventArgs e) {
            // Only the confirm button empties the basket; before the request it records analytics,
            // sets expectingBasketResponseToClearProgress and shows progress.
            if (e.ButtonIndex == (nint)1) {// Empty is index 1
                GroceryIOC.Resolve<IAnalyticsController>().TrackEmptyBasket();
                expectingBasketResponseToClearProgress = true;
                AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
                GroceryIOC.Resolve<IBasketController>().EmptyBasket();
            }
            // else. Cancel
        }
        #endregion

        #region BasketButtonsPressed
        /// <summary>
        /// Clears isInBasket and calls AppDelegate.ShowBasket with false.
        /// </summary>
        public void BasketButtonsPressed(object sender, EventArgs e) {
            isInBasket = false;
            AppDelegate.Instance().ShowBasket(false);
        }
        #endregion

        #region Slot Status Updates
        /// <summary>
        /// Ignores the response and reads the chosen slot from slotController; in amend-order mode
        /// the app-wide amend message is also refreshed.
        /// </summary>
        private void HandleChoseSlotUpdated(ActionResponse response) {
            UpdateSlotDetails(slotController.ChosenSlotDetails());
            if (groceryController.IsInAmendOrderMode()) {
                AppDelegate.Instance().UpdateAmendOrderMessage();
            }
        }
        #endregion
        #region BasketItemsUpdate Methods
        /// <summary>
        /// Additions and removals can move the basket between empty and non-empty, so the empty
        /// state is checked again after the refresh; the index is not used and the whole view is
        /// refreshed.
        /// </summary>
        public void HandleBasketItemAddedWithIndex(int index) {
            RefreshViews();
            CheckEmptyState();
        }
        public void HandleBasketItemRemovedWithIndex(int index) {
            RefreshViews();
            CheckEmptyState();
        }

        /// <summary>
        /// Updating and updated changes only refresh the views, because the item count does not
        /// change.
        /// </summary>
        public void HandleBasketItemUpdatingWithIndex(int index) {
            RefreshViews();
        }

        public void HandleBasketItemUpdatedWithIndex(int index) {
            RefreshViews();
        }
        #endregion
        
        #region IBookingSlotContinueDelegate
        /// <summary>
        /// Call to continue checkout after the slot had been booked
        /// </summary>
        public void SlotBookedContinue() {
            // The flag is cleared before CheckoutPressed so that checkout restarts once after
            // booking; a later SlotBookedContinue without a new NoSlotBooked result only pops the
            // screen and updates the slot.
            AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, this);
            UpdateSlotDetails(slotController.ChosenSlotDetails());
            if (waitingForBookSlotJustChecking) {
                waitingForBookSlotJustChecking = false;
                CheckoutPressed(null, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Call to abort waiting for slot to be boped for just checking
        /// </summary>
        public void SlotBookingAborted() {
            // waitingForBookSlotJustChecking is left as it was, so a later SlotBookedContinue
            // would still resume checkout.
            AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, this);
            UpdateSlotDetails(slotController.ChosenSlotDetails());
        }
        
        /// <summary>
        /// Required by IBookingSlotContinueDelegate; it does nothing here.
        /// </summary>
        public void AddressChanged() {
        }
        #endregion

        /// <summary>
        /// Runs the same path as a checkout button, with no sender.
        /// </summary>
        public virtual void InitiateCheckout() {
            CheckoutPressed(null, EventArgs.Empty);
        }

        /// <summary>
        /// Only a network that is back and a signed-in user trigger a slot refresh; losing the
        /// network does nothing.
        /// </summary>
        private void CheckNetworkAvailable (bool available) {
            if(available && groceryController.SignedIn()){
                slotController.RefreshChosenSlot();
            }
        }
    }
}
