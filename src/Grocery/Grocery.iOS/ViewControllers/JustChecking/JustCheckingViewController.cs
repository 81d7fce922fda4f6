/*
 * Runs the basket review screen: a basket summary view at the top, an optional delivery-saver
 * panel under it, a table of basket items, a chosen-slot summary, and a bottom banner with a
 * continue button. The Set-up and Create overrides build these views, and ViewDidLoad,
 * ResetTableFrame and ShowSlotDetails size the table to fill the gap between them. Basket update
 * callbacks from the base class turn the continue button off and on and refresh the summary and
 * the table. Leaving for slot booking or offers sets isJustCheckingUpdated. The slot-booking
 * callbacks pop the navigation stack back here and refresh the slot summary.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
using Galtatia.iOS.UI;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.Entity.Reference;
using NorleVio.Grocery.Wrappers.Delegates;
using NorleVio.Core.Utilities;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Wrappers.Managers;
using Grocery.Common;
using Grocery.iOS.Utilities;
using Grocery.Resources;

namespace Grocery.iOS
{
	/// <summary>
	/// The IBookingSlotContinueDelegate callbacks are SlotBookedContinue, SlotBookingAborted and
	/// AddressChanged; HandleSlotButtonPressed registers this controller for them through
	/// StartBookingSlot.
	/// </summary>
	public class JustCheckingViewController : JustCheckingBaseViewController, IBookingSlotContinueDelegate
	{
		private BasketSummaryView basketSummaryView;
		private UIImageView deliverySaverView;
		private ChosenSlotSummaryView chosenSlotSummaryView;
		private BottomBannerView bottomBannerView;
		/// <summary>
		/// Tracks whether the slot summary is in its raised, visible position, so ShowSlotDetails
		/// moves the frames only once per change between shown and hidden.
		/// </summary>
		private bool showingSlot = false;

		public JustCheckingViewController () 
		{		
		}


		public override void ViewDidLoad() 
		{
			// The frames read below come from views that must already exist when base.ViewDidLoad
			// returns; a null summary, slot or banner view would throw here.
			base.ViewDidLoad ();
			
			nfloat topExcessLeft = 0.0f;
			nfloat heightLeft = 0.0f;
			
			if (checkoutController.HasDeliverySaverSection()) {
				topExcessLeft = basketSummaryView.Frame.Height + deliverySaverView.Frame.Height;
				// Worked example with view height 568, summary 60, saver 84, slot 50 and banner
				// 60: 568 - 44 - 60 - 84 - 50 - 60 = 270 points of table height.
				heightLeft = this.View.Frame.Height - 44.0f - basketSummaryView.Frame.Height - deliverySaverView.Frame.Height - chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
			} else {
				topExcessLeft = basketSummaryView.Frame.Height;
				heightLeft = this.View.Frame.Height - 44.0f - basketSummaryView.Frame.Height - chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
			}
			
			// On iOS 7 and later another 20 points come off, so the example above becomes 250.
			if (GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f) {
				heightLeft -= 20;
			}
		
			// The table starts half a point above the bottom of the panels over it, and it has a
			// fixed width of 320.
			justCheckingTableView.Frame = new CGRect(0.0f, topExcessLeft - 0.5f, 320, heightLeft);
			justCheckingTableView.SectionHeaderHeight = 33.0f; 
	

			justCheckingTableView.SeparatorColor = UIColor.Clear;
			// The source is built with this controller; Dispose clears it again.
			justCheckingTableView.Source = new JustCheckingTableViewSource(this);
			// The source must dequeue cells with this same identifier string, or registration and
			// reuse won't match.
			justCheckingTableView.RegisterClassForCellReuse (typeof(JustCheckingTableCell), new NSString ("JustCheckingTableCell"));
			justCheckingTableView.BackgroundColor = UIColor.Clear;
			
			this.View.AddSubview(justCheckingTableView);

			// The helper is given the table and the basket summary view together, so scrolling the
			// table can act on the summary.
			scrollHelper = new AutoHideScrollHelper (justCheckingTableView, basketSummaryView);
		}

		/// <summary>
		/// Always returns false, so whatever the base class gates on this hook stays off for this
		/// screen.
		/// </summary>
		public override bool ShouldAllowLHNDrag()
		{
			return false;
		}
		
		public override void ViewWillAppear(bool animated) 
		{

			base.ViewWillAppear (animated);

			// Set only while the screen is visible; ViewWillDisappear clears it.
			isJustChecking = true;

			if (bottomBannerView != null) {

				// Re-pins the banner to the bottom edge in case the view height changed while
				// another screen was on top.
				bottomBannerView.Frame = new CGRect(0, View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
			}

			
			bottomBannerView.EnableButton (true);
				
			// The basket is fetched fresh on every appearance, so the summary shows changes made
			// on screens pushed from here.
			BasketEntity basket = GroceryIOC.Resolve<IBasketController>().Basket();


			if (basketSummaryView != null) {
				basketSummaryView.UpdateSummaryDetails(basket, GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(), GroceryIOC.Resolve<IBasketController>().MultiBuySavings());
				basketSummaryView.CheckUpdating();
			}


		}

		public override void ViewWillDisappear(bool animated) 
		{
			base.ViewWillDisappear (animated);

			isJustChecking = false;
		}

		/// <summary>
		/// Sets the update flag, pops back to this controller, then reloads the slot summary from
		/// slotController so the newly booked slot is shown.
		/// </summary>
		public void SlotBookedContinue()
		{
			isJustCheckingUpdated = true;

			AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, this);
			
			chosenSlotSummaryView.UpdateSlotDetails(slotController.ChosenSlotDetails());
		}
		
		/// <summary>
		/// Same pop and refresh as a completed booking, but isJustCheckingUpdated is left
		/// unchanged.
		/// </summary>
		public void SlotBookingAborted()
		{
			AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, this);
			chosenSlotSummaryView.UpdateSlotDetails(slotController.ChosenSlotDetails());
		}

		public void AddressChanged()
		{
			isJustCheckingUpdated = true;
		}

		/// <summary>
		/// Registers this controller as the booking delegate before pushing the delivery screen, so
		/// that screen can report back here.
		/// </summary>
		public override void HandleSlotButtonPressed(object sender, EventArgs e) 
		{	
			isJustCheckingUpdated = true;


			AppDelegate.Instance().StartBookingSlot(this);

			ShowChooseDelivery();
		}

		
		public override void HandleBasketItemUpdatedError(ActionResponse response)
		{
			base.HandleBasketItemUpdatedError(response);
			
			HandleSummaryError();
		}
		
		/// <summary>
		/// Turns off the continue button while an item is changing; HandleBasketItemUpdated and
		/// HandleBasketItemsUpdated turn it back on.
		/// </summary>
		public override void HandleBasketItemUpdatingWithIndex(int index)
		{
			bottomBannerView.EnableButton (false);
			justCheckingTableView.ReloadData();
		}
		
		public override void HandleBasketItemUpdated(String productId)
		{
			bottomBannerView.EnableButton(true);
			
		
			if (basketSummaryView != null) {
				basketSummaryView.CheckUpdating();
			}
			
		}
		
		public override void HandleBasketItemUpdating(String productId)
		{

			if (basketSummaryView != null) {
				basketSummaryView.CheckUpdating();
			}
		}

		/// <summary>
		/// Works out the table area the same way as ViewDidLoad but without taking off the fixed 44
		/// or 20 points, then centres a 270 by 120 panel in it.
		/// </summary>
		public override void AddInlineMessage ()
		{
			
			nfloat topExcessLeft = 0.0f;
			nfloat heightLeft = 0.0f;
			
			if (checkoutController.HasDeliverySaverSection()) {
				topExcessLeft = basketSummaryView.Frame.Height + deliverySaverView.Frame.Height;
				heightLeft = this.View.Frame.Height - basketSummaryView.Frame.Height - deliverySaverView.Frame.Height - chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
			} else {
				topExcessLeft = basketSummaryView.Frame.Height ;
				heightLeft = this.View.Frame.Height - basketSummaryView.Frame.Height - chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
			}
			
			
			
			CGRect tableFrame = new CGRect(0.0f, topExcessLeft - 0.5f, 320, heightLeft);

			// Any earlier panel is removed first, so repeated calls leave a single message on
			// screen.
			if (inLineMessageBGView != null) {
				inLineMessageBGView.RemoveFromSuperview();
				inLineMessageBGView = null;
			}

			// The 10-point insets keep the image's corners unstretched when it is scaled to 270 by
			// 120.
			inLineMessageBGView = new UIImageView(UIImage.FromBundle ("Images/BookASlot/updating_panel.png").CreateResizableImage (new UIEdgeInsets (10, 10, 10, 10)));

			// Centring example: table Y 143.5 and height 314 give 143.5 + (314 - 120) / 2 = 240.5.
			inLineMessageBGView.Frame = new CGRect (25, tableFrame.Y + (tableFrame.Height - 120) / 2, 270, 120);
			inLineMessageBGView.Opaque = false;


			UILabel inlineTopMessageLabel = new UILabel ();
			inlineTopMessageLabel.BackgroundColor = UIColor.Clear;
			// Label frames are relative to the panel, not to the controller's view.
			inlineTopMessageLabel.Frame = new CGRect (30, 25, 210, 20);
			inlineTopMessageLabel.TextAlignment = UITextAlignment.Center;
			inlineTopMessageLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			inlineTopMessageLabel.Text = GroceryResources.JustCheckin_Inline_Title;
			inlineTopMessageLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (20);


			inLineMessageBGView.AddSubview (inlineTopMessageLabel);

			UILabel inlineBottomMessageLabel = new UILabel ();
			inlineBottomMessageLabel.Lines = 2;
			inlineBottomMessageLabel.BackgroundColor = UIColor.Clear;
			inlineBottomMessageLabel.Frame = new CGRect (30, 45, 210, 50);
			inlineBottomMessageLabel.TextAlignment = UITextAlignment.Center;
			inlineBottomMessageLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			inlineBottomMessageLabel.Text = GroceryResources.JustCheckin_Inline_Message;
			inlineBottomMessageLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (18);
			
			
			inLineMessageBGView.AddSubview (inlineBottomMessageLabel);
			
			// Added to the controller's view rather than the table, so the message stays in place
			// while the table scrolls.
			this.View.AddSubview (inLineMessageBGView);
			
		}

		public override void RemoveInlineMessage ()
		{

			if (inLineMessageBGView != null) {
				inLineMessageBGView.RemoveFromSuperview();
				inLineMessageBGView = null;
			}
		}

		/// <summary>
		/// Status code 0 means success: the table is reloaded, missed promotions are updated and
		/// the summary gets fresh totals. Any other code shows an alert in the change-basket
		/// context.
		/// </summary>
		public override void HandleBasketUpdated(ActionResponse response)
		{	

			if (response.ResponseVO.StatusCode == 0) {
				//The basket updated ok..tell BasketSummaryView
				BasketEntity basket = GroceryIOC.Resolve<IBasketController>().Basket();				
				
				//Our local basket has been updated so refresh the tableview to display the new data
				justCheckingTableView.ReloadData();
				
				// Runs after the reload, so it works with the basket data just fetched.
				UpdatePromotionMissedItems ();
				
				basketSummaryView.UpdateSummaryDetails(basket, GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(), GroceryIOC.Resolve<IBasketController>().MultiBuySavings());
			} else {
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.JustChecking, null);
			}


			// CheckUpdating runs on both success and failure, so the summary's updating state is
			// refreshed either way.
			if (basketSummaryView != null) {
				basketSummaryView.CheckUpdating();
			}
		}

		/// <summary>
		/// The progress indicator is hidden first, on every response. On success only the first
		/// product's OfferID is used. When the status is non-zero or the list is null or empty,
		/// nothing else happens.
		/// </summary>
		protected override void HandleproductSearchResponse(ActionResponse response)
		{
			AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
			
			if (response.ResponseVO.StatusCode == 0) {
				var productSearchCmdResponse = response.ResponseVO as NorleVio.Grocery.DataCmdResponseVOs.ProductSearchCmdResponse;
				if (productSearchCmdResponse.ProductList != null && productSearchCmdResponse.ProductList.Count() > 0) {
					// Each product should have a OfferID value to take you straight to the basket offers
					var returnProduct = productSearchCmdResponse.ProductList.FirstOrDefault();
				
					Console.WriteLine ("response" + returnProduct.OfferID);
					
					// Skips the push when an offers screen is already on top, so two responses
					// can't stack two offers screens.
					if (!(NavigationController.TopViewController is BasketOffersViewController)) 
					{
						var basketOfferController = new BasketOffersViewController(new OffersByIdProvider(returnProduct.OfferID), returnProduct.OfferPromotion, returnProduct.ProductId, GetNumberOfBasketItemMessages());
						NavigationController.PushViewController(basketOfferController, true);
						
						isJustCheckingUpdated = true;
					}
				}	
			} else {
				// Error..
			}
			
			
		}

		public override void HandleBasketUpdating()
		{
			if (basketSummaryView != null) {
				basketSummaryView.CheckUpdating();
			}
		}


		
		/// <summary>
		/// Hides progress and turns the continue button back on whatever the status. The table is
		/// reloaded in every case.
		/// </summary>
		public override void HandleBasketItemsUpdated(ActionResponse response)
		{
			ShowProgress (false, false);
			
			bottomBannerView.EnableButton (true);
			
			if (response.ResponseVO.StatusCode == 0) {
					
			
			} else {

				// A non-zero status puts the basket summary into its error state.
				HandleSummaryError();
				// Should never happen but display the error.  

				
			}
			
			if (justCheckingTableView != null) {
				justCheckingTableView.ReloadData();
			}
			
		}


		/// <summary>
		/// Builds the panel only once. It sits directly under the basket summary, 320 by 84. Its
		/// text is a bold prefix, the checkout controller's message, then "Read more..." in blue.
		/// Tapping the panel opens surcharge information.
		/// </summary>
		public override void SetUpDeliverySaverView()
		{	
			if (deliverySaverView == null) {
				
				deliverySaverView = new UIImageView ();
				deliverySaverView.BackgroundColor = UIColorExtensions.CreateColor (224, 240, 255);
				deliverySaverView.Frame = new CGRect (0, basketSummaryView.Frame.Y + basketSummaryView.Frame.Height, 320, 84); 

				UIImage image = UIImage.FromBundle ("Images/PLP/delivery_saver_panel.png").CreateResizableImage(new UIEdgeInsets(3,3,3,3));
				deliverySaverView.Image = image;
				deliverySaverView.UserInteractionEnabled = true;
				deliverySaverView.SetAccessibilityId("delivery_saver_txt");
				String preText = GroceryResources.AVOCADO_JUST_LET_YOU_KNOW + " ";
				String text = checkoutController.DeliverySaverMessage() + " ";
				String moreText = "Read more...";
				
				CoreAnimation.CATextLayer newLayer = new CoreAnimation.CATextLayer();
				newLayer.Frame = new CGRect(7, 4, 201, 80);
				newLayer.ZPosition = 0.0f;
				// Matching the screen scale makes the text layer render sharply on high-density
				// displays.
				newLayer.ContentsScale = UIScreen.MainScreen.Scale;
				
				CoreText.CTStringAttributes stringAttribsPre = new CoreText.CTStringAttributes();
				stringAttribsPre.Font = new CoreText.CTFont("GaltatiaBold", 14);
				stringAttribsPre.ForegroundColor = UIColorExtensions.GaltatiaTextBlue().CGColor;
				
				CoreText.CTStringAttributes stringAttribs = new CoreText.CTStringAttributes();
				stringAttribs.Font = new CoreText.CTFont("HelveticaNeue", 12);
				stringAttribs.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;
				
				CoreText.CTStringAttributes stringAttribsUnderlined = new CoreText.CTStringAttributes();
				stringAttribsUnderlined.Font = new CoreText.CTFont("HelveticaNeue", 12);
				
				stringAttribsUnderlined.ForegroundColor = UIColorExtensions.GaltatiaTextBlue().CGColor;
				
				NSMutableAttributedString attrStringPre = new NSMutableAttributedString(preText, stringAttribsPre);
				NSMutableAttributedString attrString = new NSMutableAttributedString(text, stringAttribs);
				NSMutableAttributedString attrStringUnderline = new NSMutableAttributedString(moreText, stringAttribsUnderlined);
				
				attrStringPre.Append(attrString);
				attrStringPre.Append(attrStringUnderline);
				
				newLayer.AttributedString = attrStringPre;
				newLayer.Wrapped = true;
				
				deliverySaverView.Layer.AddSublayer(newLayer);
				
				UITapGestureRecognizer tap = new UITapGestureRecognizer();
				tap.NumberOfTapsRequired =1;
				// The selector string must match the Export attribute on OnTap, or the tap has no
				// target.
				tap.AddTarget(this, new ObjCRuntime.Selector("TapSelector:"));
				deliverySaverView.AddGestureRecognizer(tap);
				
				this.View.AddSubview(deliverySaverView);
				// The table is re-fitted straight after the panel is added, so it starts below the
				// panel instead of under it.
				ResetTableFrame();

                // Send analytics message
                GroceryIOC.Resolve<IAnalyticsController>().TrackSurchargeMessage();

				
			}
		}

		[Export ("TapSelector:")]
		public void OnTap (UIGestureRecognizer sender)
		{
			ShowSurchargeInfo(checkoutController.DeliverySaverDetail());
		}
		
		/// <summary>
		/// Fits the table between the bottom of the basket summary (plus the saver panel when it
		/// exists) and the top of the slot summary, keeping its x and width. Example: summary
		/// bottom 124, saver 84 and slot top 458 give y 208 and height 250. Does nothing until the
		/// table, summary and slot views all exist.
		/// </summary>
		public void ResetTableFrame()
		{
			if (justCheckingTableView != null && basketSummaryView != null && chosenSlotSummaryView != null) {
				nfloat topExcessLeft = 0.0f;
				nfloat heightLeft = 0.0f;
				if (checkoutController.HasDeliverySaverSection() && deliverySaverView != null) {
					topExcessLeft = basketSummaryView.Frame.Bottom + deliverySaverView.Frame.Height;
					heightLeft = chosenSlotSummaryView.Frame.Top - ( basketSummaryView.Frame.Bottom + deliverySaverView.Frame.Height);
				}else {
					topExcessLeft = basketSummaryView.Frame.Bottom ;
					heightLeft = chosenSlotSummaryView.Frame.Top - basketSummaryView.Frame.Bottom;
				}
				justCheckingTableView.Frame = new CGRect(justCheckingTableView.Frame.X, topExcessLeft, justCheckingTableView.Frame.Width, heightLeft);
			}
		}

		
		public override void SetUpBasketSummaryView()
		{
			
			// Loaded from a nib and then initialised with the current basket, Clubcard points and
			// multi-buy savings.
			basketSummaryView = UIViewExtensions.LoadViewFromNib ("BasketSummaryView", this.View) as BasketSummaryView;
			
			basketSummaryView.Initialise (GroceryIOC.Resolve<IBasketController> ().Basket(), GroceryIOC.Resolve<IBasketController> ().TotalClubcardPoints(), GroceryIOC.Resolve<IBasketController> ().MultiBuySavings(), null);
			
			this.View.AddSubview (basketSummaryView);
		}

		
		/// <summary>
		/// Built once. It is wired to HandleContinuePressed, takes the amend-order mode into
		/// account, and is pinned to the bottom of the view.
		/// </summary>
		public override void CreateBottomBannerView ()
		{
			if (bottomBannerView == null) {
				bottomBannerView = UIViewExtensions.LoadViewFromNib ("BottomBannerView", this.View) as BottomBannerView;
				bottomBannerView.Initialise (GroceryResources.Continue_Button_Title, HandleContinuePressed, groceryController.IsInAmendOrderMode ());
				bottomBannerView.SetBannerButtonAccessibilityID("continue_btn");
				
				
				bottomBannerView.Frame = new CGRect (0, View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
				this.View.AddSubview (bottomBannerView);
			}
		}
		
		
		/// <summary>
		/// Nulling the field after Dispose lets CreateBottomBannerView build a new banner later.
		/// </summary>
		public override void DestroyBottomBannerView ()
		{
			if (bottomBannerView != null) {
				bottomBannerView.RemoveFromSuperview ();
				bottomBannerView.Dispose ();
				bottomBannerView = null;
			}
		}
		
		/// <summary>
		/// Reads bottomBannerView.Frame.Y, so the banner must be created before this runs.
		/// </summary>
		public override void SetUpChosenSlotSummaryView ()
		{	
			chosenSlotSummaryView = UIViewExtensions.LoadViewFromNib ("ChosenSlotSummaryView", this.View) as ChosenSlotSummaryView;
			chosenSlotSummaryView.Initialise (slotController.ChosenSlotDetails (), HandleSlotButtonPressed);
			chosenSlotSummaryView.SetAccessibilityIDs("slot_info_layout");
			// Starts one point above the banner's top. Example: banner Y 508 gives slot Y 507, and
			// ShowSlotDetails(true) then lifts it by its own height, to 457 for a 50-point view.
			chosenSlotSummaryView.Frame = new CGRect (0.0f, bottomBannerView.Frame.Y - 1, chosenSlotSummaryView.Frame.Width, chosenSlotSummaryView.Frame.Height);
			chosenSlotSummaryView.UpdateSlotDetails(slotController.ChosenSlotDetails());
			this.View.AddSubview (chosenSlotSummaryView);
			
			if (slotController.ChosenSlotDetails ().IsDeliverySlotAvailable) {
				ShowSlotDetails (true);
			} else {
				ShowSlotDetails (true);
			}
		}
		
		/// <summary>
		/// Showing lifts the slot view by its own height and shortens the table by the same amount.
		/// Hiding makes the view transparent, drops it back and lengthens the table. The
		/// showingSlot guard means repeated calls with the same value change nothing. The banner is
		/// re-pinned to the bottom each time.
		/// </summary>
		public override void ShowSlotDetails (Boolean show)
		{
			
			CGRect tableFrame = justCheckingTableView.Frame;
			CGRect slotFrame = chosenSlotSummaryView.Frame;
			
			
			if (show) {
				if (!showingSlot) {
					showingSlot = true;
					chosenSlotSummaryView.Frame = new CGRect (slotFrame.X, slotFrame.Y - chosenSlotSummaryView.Frame.Height, slotFrame.Width, slotFrame.Height);
					chosenSlotSummaryView.Alpha = 1.0f;
					justCheckingTableView.Frame = new CGRect (tableFrame.X, tableFrame.Y, tableFrame.Width, tableFrame.Height - chosenSlotSummaryView.Frame.Height);
					
					if (bottomBannerView != null) {
						bottomBannerView.Frame = new CGRect(0, View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
					}
				}
			} else {
				
				if (showingSlot) {
					showingSlot = false;
					chosenSlotSummaryView.Alpha = 0.0f;
					chosenSlotSummaryView.Frame = new CGRect (slotFrame.X, slotFrame.Y + chosenSlotSummaryView.Frame.Height, slotFrame.Width, slotFrame.Height);
					justCheckingTableView.Frame = new CGRect (tableFrame.X, tableFrame.Y, tableFrame.Width, tableFrame.Height + chosenSlotSummaryView.Frame.Height);
					if (bottomBannerView != null) {
						bottomBannerView.Frame = new CGRect(0, View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
					}
				}
			}
		}
		
		public override void UpdateNavigationBar ()
		{
			Title = GroceryResources.Avocado_Basket_Title;

			// A white shadow with zero offset sits directly behind the title text.
			NSShadow shadow = new NSShadow { ShadowColor = UIColor.White, ShadowOffset = new CGSize (0, 0) };
            UIStringAttributes attr = new UIStringAttributes
            {
                ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour(),
                Shadow = shadow,
                Font = UIFontExtensions.GaltatiaBoldFont(23)
            };

            NavigationController.NavigationBar.TitleTextAttributes = attr;
		}
		
		public override void ShowCheckout (bool showAmendCheckout = false)
		{
			// The analytics event is sent only when a surcharge is applied, just before checkout
			// is shown.
			if(surchargeController.IsSurchargeApplied())
			{
				GroceryIOC.Resolve<IAnalyticsController>().CheckoutWithTotalBasketValueLessThanTwentyFive();
			}
            IGroceryViewControllerFactory viewControllerFactory = GroceryIOC.Resolve<IGroceryViewControllerFactory>();
            viewControllerFactory.ShowCheckoutInNavigationController(this.NavigationController, showAmendCheckout);
		}
		
		public override void ShowChooseDelivery ()
		{
			// In amend mode it goes straight to the slot chooser for the current slot type.
			// Otherwise it opens the delivery-type chooser first.
			if (groceryController.IsInAmendOrderMode ()) {
				
				ChooseDeliverySlotViewController chooseDelivery = new ChooseDeliverySlotViewController (slotController.ChosenSlotDetails ().SlotType, 0);
				
				NavigationController.PushViewController (chooseDelivery, true);
				
			} else {
				ChoseDeliveryTypeViewController chooseDelivery = new ChoseDeliveryTypeViewController ();
				NavigationController.PushViewController (chooseDelivery, true);
				
			}
		}

		
		public override void ShowRestOfShelfForItem (string productID, string shelfID, string productTitle, NSIndexPath indexPath)
		{
			RestOfShelfViewController restOfShelfViewController = new RestOfShelfViewController(new RestOfShelfProvider(shelfID), productID); 
			NavigationController.PushViewController (restOfShelfViewController, true);
		}
		
		public override Boolean ShouldShowAmendBar ()
		{
			return false;
		}			  

		
		protected override void RemoveDeliverySaverView()
		{
			// Removes, disposes and nulls the panel so SetUpDeliverySaverView can rebuild it.
			// ResetTableFrame then runs even when no panel existed, letting the table grow into
			// the freed space.
			if (deliverySaverView != null) {
				deliverySaverView.Hidden = true;
				deliverySaverView.RemoveFromSuperview ();
				deliverySaverView.Dispose ();
				deliverySaverView = null;
			}
			ResetTableFrame();
		}
		
		protected override void ShowSurchageMessageView()
		{

			// The surcharge header is used only when there is no delivery-saver section, so the
			// two messages are never both requested here.
			if(!checkoutController.HasDeliverySaverSection())
			{
                shouldShowSurchargeHeader = true;
                surchargeHeaderText = surchargeController.SurchargeMessage();
                
			}
		}
		
		protected override void HideSurchageMessageView ()
		{
			shouldShowSurchargeHeader = false;
		}
		
		private void ShowSurchargeInfo(String surchargeDetail)
		{
			SurchargeInformationViewController viewController = new SurchargeInformationViewController();
			NavigationController.PushViewController(viewController, true);
		}
		
		void EmptyButtonClicked (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 0) {
    			NavigationController.PopViewController (true);
			}
		}
		
		private void HandleSummaryError ()
		{
			if (basketSummaryView != null) {
				basketSummaryView.HandleErrorState();
			}
		}

		public override void ShowOffersViewController (JustCheckingProductEntity product)
		{
			
			// An empty OfferID falls back to a product search. Otherwise the offers screen is
			// pushed with the product's offer, message and ID, unless one is already on top.
			if (product.OfferID.Length <= 0) {
				ProductSearch (product);
			} else {
				
				if (!(NavigationController.TopViewController is BasketOffersViewController)) 
				{
					var basketOfferController = new BasketOffersViewController(new OffersByIdProvider(product.OfferID), product.Message, product.ID, GetNumberOfBasketItemMessages());
					NavigationController.PushViewController(basketOfferController, true);
					
					isJustCheckingUpdated = true;
				}
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// On explicit disposal the table's Source, which was built with this controller,
				// is cleared before base disposal.
				justCheckingTableView.Source = null;
			}
			base.Dispose (disposing);
		}
	}
}
