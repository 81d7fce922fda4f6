/*
 * Screen where the user picks home delivery or click-and-collect, and where an already booked slot
 * is shown in a separate reserved panel. Each time it appears, it subscribes to the chosen-slot
 * events of deliverySlotController and to the address provider's events, shows progress, and
 * requests both the chosen slot and the default delivery address. The progress indicator is hidden
 * only once both requests have answered, whether with success or error. The chosen-slot answer
 * decides which panels are visible, their vertical order, the reserved panel's content and the
 * handler on its button. An error in either source greys out and disables both default panels.
 * Subscriptions are guarded by flags and removed again on disappear and on dispose.
 */
using System;
using System.Globalization;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Galtatia.Common.Providers;
using Grocery.Common;
using Grocery.Resources;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	/// <summary>
	/// The Register attribute exposes the class to the Objective-C runtime under this name, which
	/// lets the nib named in the constructor bind its outlets to it.
	/// </summary>
	[Register("ChoseDeliveryTypeViewController")]
	public class ChoseDeliveryTypeViewController : GroceryViewController
	{
		#region Constants
		/// <summary>
		/// These paths have no extension, because BookAslotImage passes ImageExtension separately
		/// to PathForResource.
		/// </summary>
		const string ClickAndCollectImagePath = "Images/BookASlot/click_&_collect_image";
		const string HomeDeliveryImagePath = "Images/BookASlot/home_delivery_image";
		const string ImageExtension = "png";
		#endregion

		#region Data Members
		/// <summary>
		/// Every property in this region is bound from the nib that the constructor loads.
		/// ReleaseDesignerOutlets disposes each one and sets it to null.
		/// </summary>
		[Outlet]
		private UIButton clickAndCollectButton { get; set; }

		[Outlet]
		private UIButton clickCollectButton { get; set; }

		[Outlet]
		private UIImageView defaultCCImageBackgroundView { get; set; }

		[Outlet]
		private UIView defaultclickAndCollectView { get; set; }

		[Outlet]
		private UIImageView defaultHomedeliveryImageBackgroundView { get; set; }

		[Outlet]
		private UIView defaultHomeDeliveryView { get; set; }

		[Outlet]
		private UILabel headingHelperText { get; set; }

		[Outlet]
		private UILabel headingLabel { get; set; }

		[Outlet]
		private UIButton homeDeliveryButton { get; set; }

		[Outlet]
		private UIButton reservedSlotButton { get; set; }

		[Outlet]
		private UIImageView reservedSlotImageView { get; set; }

		/// <summary>
		/// SetUpFields first gives this outlet a green panel image. It then assigns a new,
		/// code-built image view to the same property, and that new view is the one added to
		/// SlotReseverdView.
		/// </summary>
		[Outlet]
		private UIImageView reservedSlotImageVIew { get; set; }

		[Outlet]
		private UIScrollView scrollView { get; set; }

		/// <summary>
		/// Panel for a booked slot. It stays hidden until HandleChosenSlotUpdated reports a
		/// booking.
		/// </summary>
		[Outlet]
		private UIView SlotReseverdView { get; set; }
		#endregion

		#region Data Members

		/// <summary>
		/// Built in code by SetUpFields. The reserved-panel labels are filled per booking by
		/// SetUpDataReservedSlotFields.
		/// </summary>
		UILabel weekDay, day, month, message, serviceChargeLabel, timeLabel, deliverToData, homedeliveryReservedLabel;
		UIImageView deliveryTruckImageView, cCImageView, hDPricePing, cCPricePing, reservedPricePing;
		UILabel reservedFromLabel, reservedPriceLabel;
		/// <summary>
		/// Each request method resets its flag to false. The success and error handlers set it to
		/// true, and HandleProgressView hides progress only when this flag and
		/// ChosetSlotResponseReceived are both true.
		/// </summary>
		bool getDefaultDeliveryAddressReceived = false;
		/// <summary>
		/// Records whether the address-provider handlers are currently attached, so that repeated
		/// add or remove calls change the subscription only once.
		/// </summary>
		bool getDeliveryAddressEventHandlers = false;
		/// <summary>
		/// Same guard as the field above, for the chosen-slot events of deliverySlotController.
		/// </summary>
		bool getChosenSlotInfoEventHandlers = false;
		bool ChosetSlotResponseReceived = false;
		/// <summary>
		/// This is true only while the booked slot is click-and-collect. It decides where the
		/// click-and-collect button navigates and which handler RefreshReservedSlotButton attaches
		/// to reservedSlotButton.
		/// </summary>
		bool isClickAndCollectResved = false;
		/// <summary>
		/// Records which handler, if any, is currently attached to reservedSlotButton. This lets
		/// RefreshReservedSlotButton detach the right one before attaching the other.
		/// </summary>
		ReservedSlotButtonState buttonState;
		UILabel clickCollectLabel, cChelperLabel, homeDeliveryhelperLabel;
		UIView dateView;
		UILabel homeDeliveryLabel;
		#endregion

		/// <summary>
		/// Loads the nib named "ChoseDeliveryTypeViewController" and uses the default bundle,
		/// because null is passed.
		/// </summary>
		public ChoseDeliveryTypeViewController () : base ("ChoseDeliveryTypeViewController", null) {}

		public override void DidReceiveMemoryWarning ()
		{
		    base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad();
			// With Empty, RefreshReservedSlotButton's first call only adds a handler and has
			// nothing to remove.
			buttonState = ReservedSlotButtonState.Empty;//buttonState is set to empty initially

			View.SetAccessibilityId("bookaslottype_home_accessibility_id");
			// The title shadow is white with zero offset, so it sits directly behind the text.
			var shadow = new NSShadow();
			shadow.ShadowColor = UIColor.White;
			shadow.ShadowOffset = new CGSize (0, 0);

			UIStringAttributes attributes = new UIStringAttributes()
			{
				ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour(),
				Shadow = shadow,
				Font = UIFontExtensions.GaltatiaBoldFont(23)
			};
			// Set Title
			this.NavigationController.NavigationBar.TitleTextAttributes = attributes;

			Title = GroceryResources.CHOOSESLOTTYPE;
			// All three panels start hidden, because their layout is decided only when the
			// chosen-slot response arrives.
			defaultHomeDeliveryView.Hidden = true;
			defaultclickAndCollectView.Hidden = true;

			SlotReseverdView.Hidden = true;
			// SetUpFields must run before AddAccessibilityIDs. The labels given IDs there
			// (timeLabel, weekDay, day, month, deliverToData) are created in SetUpFields and are
			// null before it runs.
			SetUpFields ();

			// These two buttons are wired once per load. The handler on reservedSlotButton is
			// instead attached and swapped by RefreshReservedSlotButton as bookings change.
			clickCollectButton.TouchUpInside += HandleClickAndCollectButtonPressed;
			homeDeliveryButton.TouchUpInside += HandleHomeDeliveryButtonPressed;
			AddAccessibilityIDs();
		}

		/// <summary>
		/// Clears the received flag before asking for a fresh chosen slot, so progress stays
		/// visible until HandleChosenSlotUpdated or HandleChosenSlotUpdateError runs.
		/// </summary>
		private void RefreshSlots()
		{
			ChosetSlotResponseReceived = false;			
			deliverySlotController.RefreshChosenSlot();
		}

		/// <summary>
		/// Clears the received flag and asks the address provider to update. The result comes back
		/// through the ProviderUpdated, ProviderUpdating and ProviderUpdateError handlers attached
		/// in AddGetDeliveryAddressEventHandlers.
		/// </summary>
		private void GetDefaultDeliveryAddress()
		{
			getDefaultDeliveryAddressReceived = false;
			IAddressController deliveryAddressController = GroceryIOC.Resolve<IAddressController>();
			deliveryAddressController.AddressProvider().Update(true);
		}

		/// <summary>
		/// The label IDs assume SetUpFields has already created these label objects.
		/// </summary>
		private void AddAccessibilityIDs()
		{
			homeDeliveryButton.SetAccessibilityId ("hd_book_a_slot_layout");
			reservedSlotButton.SetAccessibilityId ("chooseReservedSlotButton");

			clickCollectButton.SetAccessibilityId ("cc_book_a_slot_layout");

			timeLabel.SetAccessibilityId ("slot_booked_time");
			weekDay.SetAccessibilityId ("slot_booked_day");
			day.SetAccessibilityId ("slot_booked_date");
			month.SetAccessibilityId ("slot_booked_month");
			deliverToData.SetAccessibilityId ("slot_delivaryAddress");
		}

        /// <summary>
        /// The left-hand navigation drag is refused while the basket is shown or while the app is
        /// in amend-order mode. Otherwise the base class decides.
        /// </summary>
        public override bool ShouldAllowLHNDrag()
		{
            if (AppDelegate.Instance().IsBasketShown() || groceryController.IsInAmendOrderMode())
            {
                return false;
            }

			return base.ShouldAllowLHNDrag();
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear(animated);

			// Handlers are attached before the two requests are sent, so the responses those
			// requests trigger are delivered to this screen.
			AddGetChosenSlotInfoEventHandlers(true);
			AddGetDeliveryAddressEventHandlers(true);
			// Progress is turned off only in HandleProgressView, once both requests have answered.
			ShowProgress (true);

			RefreshSlots();
             GetDefaultDeliveryAddress();

            var analyticsController = GroceryIOC.Resolve<IAnalyticsController>();
            analyticsController.TrackPageName("Book a slot");
		}

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear(animated);

			// While the screen is off-screen it ignores slot and address events. The next
			// ViewDidAppear subscribes again and sends new requests.
			AddGetChosenSlotInfoEventHandlers(false);
			AddGetDeliveryAddressEventHandlers(false);
		}

		/// <summary>
		/// Example: the address arrives first, so getDefaultDeliveryAddressReceived is true and
		/// ChosetSlotResponseReceived is false, and progress stays. When the slot answer then
		/// arrives, both flags are true and progress is hidden.
		/// </summary>
		void HandleProgressView()
		{
			if(getDefaultDeliveryAddressReceived && ChosetSlotResponseReceived)
			{
				ShowProgress (false);
			}
		}

		/// <summary>
		/// Pushes the slot chooser for home delivery. This handler also serves reservedSlotButton
		/// when the booked slot is a delivery.
		/// </summary>
		void HandleHomeDeliveryButtonPressed (object sender, EventArgs e)
		{
			ChooseDeliverySlotViewController chooseAddressView = new ChooseDeliverySlotViewController (SlotType.Delivery);
			NavigationController.PushViewController(chooseAddressView, true);
		}

		/// <summary>
		/// Shows progress again each time the address provider reports that it is updating.
		/// </summary>
		private void HandleProviderUpdating()
		{
			ShowProgress (true);
		}

		/// <summary>
		/// A failed address request still counts as answered for the progress check. A retryable
		/// status code shows an OK/Retry alert whose choice goes to HandleDefaultDeliveryAlert. Any
		/// other code shows a plain alert and applies the error layout immediately.
		/// </summary>
		private void HandleProviderUpdateError(ActionResponse response)
		{
			getDefaultDeliveryAddressReceived = true;
			HandleProgressView ();

			if(AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
            {
                AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.DefaultDeliveryAddress, ApplicationContext.ChooseSlotType, HandleDefaultDeliveryAlert);
            }
            else
            {
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.DefaultDeliveryAddress, ApplicationContext.ChooseSlotType);
				HandleAlertViewErrorState();
            }
		}

		/// <summary>
		/// After a successful address response, HandleState re-checks both sources, because the
		/// slot side may still be in an error state.
		/// </summary>
		private void HandleProviderUpdated(ActionResponse response)
		{
			getDefaultDeliveryAddressReceived = true;
			HandleProgressView ();
			HandleState ();
		}

		/// <summary>
		/// For a booked click-and-collect slot, this goes straight to that slot's store and
		/// postcode in the slot chooser. Otherwise the user first picks a collection point.
		/// </summary>
		void HandleClickAndCollectButtonPressed (object sender, EventArgs e)
		{
			if (isClickAndCollectResved)
			{
				ChooseDeliverySlotViewController slotChooseView = new ChooseDeliverySlotViewController (SlotType.ClickAndCollect, deliverySlotController.ChosenSlotDetails().VirtualStoreID, deliverySlotController.ChosenSlotDetails().Postcode, 0);
				NavigationController.PushViewController(slotChooseView, true);
			}
			else
			{
				ChooseCollectionPointViewController chooseStore = new ChooseCollectionPointViewController();
				NavigationController.PushViewController (chooseStore, true);
			}
		}

		//Create the labels and images of the delivery type panels
		private void SetUpFields()
		{
			// When this option is true, the price pings and their From, price and free labels are
			// hidden in all three panels.
			bool englishOnly = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SupportMultipleLanguages);

			scrollView.AlwaysBounceVertical = true;
			homeDeliveryButton.Enabled = true;
			clickCollectButton.Enabled = true;
			reservedSlotButton.Enabled = true;

			//stretchable images
			UIImage normalImage = UIImage.FromBundle("Images/BookASlot/green_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10));
			// Insets of 10 on every side let each panel image stretch only in its middle, so its
			// corners keep their size at any panel size.
			defaultCCImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/blue_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10));
			defaultHomedeliveryImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/blue_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10));
			reservedSlotImageVIew.Image = normalImage;

			headingHelperText.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
			headingHelperText.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			headingHelperText.Text = GroceryResources.ChooseSlotMethodMessage;
			// Lines = 0 allows the helper text to wrap, and SizeToFit then grows the label to fit
			// the wrapped text.
			headingHelperText.Lines = 0;
			headingHelperText.SizeToFit();

			// Frames are fixed points inside each panel. The title sits at y 70 under the picture,
			// and the helper line sits at y 90.
			homeDeliveryLabel = new UILabel(new CGRect(15,70, 290, 16));
			homeDeliveryLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			homeDeliveryLabel.BackgroundColor = UIColor.Clear;
			homeDeliveryLabel.Text = GroceryResources.AvocadoHomeDeliveryCaps;
			homeDeliveryLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
			homeDeliveryLabel.SizeToFit();
			homeDeliveryLabel.BackgroundColor = UIColor.Clear;

			deliveryTruckImageView = new UIImageView(BookAslotImage(HomeDeliveryImagePath));
			deliveryTruckImageView.Frame = new CGRect(0,1,151,74);

			homeDeliveryhelperLabel = new UILabel(new CGRect(15,90, 290, 13));
			homeDeliveryhelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			homeDeliveryhelperLabel.BackgroundColor = UIColor.Clear;
			homeDeliveryhelperLabel.Text = GroceryResources.AVOCADO_IPAD_DELIVERY_MESSAGE;
			homeDeliveryhelperLabel.Font = UIFontExtensions.HelveticaFont(13);
			homeDeliveryhelperLabel.SizeToFit();

			// The price ping frame (257,10,41,53) is the same in all three panels. The From and
			// price labels use the same x and width so they sit centered on top of it.
			hDPricePing = new UIImageView(new CGRect(257,10,41,53));
			hDPricePing.BackgroundColor = UIColor.Clear;
			hDPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping.png");
			UILabel fromLabel = new UILabel (new CGRect(257,16,41,8));
			fromLabel.BackgroundColor = UIColor.Clear;
			fromLabel.Text = GroceryResources.From_Label_Text;
			fromLabel.Font = UIFontExtensions.GaltatiaBoldFont (8);
			fromLabel.TextColor = UIColorExtensions.TextWhiteColor ();
			fromLabel.TextAlignment = UITextAlignment.Center;
			fromLabel.Hidden = englishOnly;

			UILabel priceLabel = new UILabel(new CGRect(257,21,41,24));
			priceLabel.BackgroundColor = UIColor.Clear;
			priceLabel.Text = GroceryResources.Price_Label_Text;
			priceLabel.Font = UIFontExtensions.GaltatiaBoldFont (23);
			priceLabel.TextColor = UIColorExtensions.TextWhiteColor ();
			priceLabel.TextAlignment = UITextAlignment.Center;
			priceLabel.Hidden = englishOnly;

	
			// The ping is added before its labels, so the labels are drawn above it.
			defaultHomeDeliveryView.AddSubview(hDPricePing);
			defaultHomeDeliveryView.AddSubview (deliveryTruckImageView);
			defaultHomeDeliveryView.AddSubview (homeDeliveryLabel);
			defaultHomeDeliveryView.AddSubview (homeDeliveryhelperLabel);
			defaultHomeDeliveryView.AddSubview (fromLabel);
			defaultHomeDeliveryView.AddSubview (priceLabel);

			// The click-and-collect panel uses the home-delivery layout, but shows one free label
			// on the ping instead of From plus a price.
			clickCollectLabel = new UILabel(new CGRect(15,70, 290, 16));
			clickCollectLabel.BackgroundColor = UIColor.Clear;
			clickCollectLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			clickCollectLabel.Text = GroceryResources.Avocado_Click_and_Collect;
			clickCollectLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
			clickCollectLabel.SizeToFit();


			cCImageView = new UIImageView(BookAslotImage(ClickAndCollectImagePath));
			cCImageView.Frame = new CGRect(15,16,130,50);

			cChelperLabel = new UILabel (new CGRect (15, 90, 290, 13));
			cChelperLabel.BackgroundColor = UIColor.Clear;
			cChelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			cChelperLabel.Text = GroceryResources.AVOCADO_IPAD_COLLECTION_MESSAGE;
			cChelperLabel.Font = UIFontExtensions.HelveticaFont (13);
			cChelperLabel.SizeToFit ();

			cCPricePing = new UIImageView (new CGRect (257, 10, 41, 53));
			cCPricePing.BackgroundColor = UIColor.Clear;
			cCPricePing.Image = UIImage.FromBundle ("Images/BookASlot/price_ping.png");

			UILabel freeLabel = new UILabel (new CGRect (257, 22, 41, 16));
			freeLabel.BackgroundColor = UIColor.Clear;
			freeLabel.Text = GroceryResources.Free_Label_Text;
			freeLabel.Font = UIFontExtensions.GaltatiaBoldFont (15);
			freeLabel.TextColor = UIColorExtensions.TextWhiteColor ();
			freeLabel.TextAlignment = UITextAlignment.Center;
			freeLabel.Hidden = englishOnly;

			defaultclickAndCollectView.AddSubview (cCPricePing);
			defaultclickAndCollectView.AddSubview (clickCollectLabel);
			defaultclickAndCollectView.AddSubview (cCImageView);
			defaultclickAndCollectView.AddSubview (cChelperLabel);
			defaultclickAndCollectView.AddSubview (freeLabel);

			// A 65-point square date tile on the reserved panel. Weekday, day number and month are
			// stacked in it at y 6, 18 and 52.
			dateView = new UIView(new CGRect(15,86,65,65));
			dateView.BackgroundColor = UIColor.White;

			weekDay = new UILabel (new CGRect (0, 6, 65, 10));
			weekDay.Font =  UIFontExtensions.HelveticaNeueBoldFont ( 10);
			weekDay.BackgroundColor = UIColor.Clear;
			weekDay.TextColor = UIColorExtensions.GaltatiaRed();
			weekDay.Lines = 1;
			weekDay.TextAlignment = UITextAlignment.Center;

			day = new UILabel (new CGRect (0, 18, 65, 32));
			day.BackgroundColor = UIColor.Clear;
			day.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			day.Font =  UIFontExtensions.HelveticaNeueBoldFont ( 40);
			day.TextAlignment = UITextAlignment.Center;

			month = new UILabel (new CGRect (0, 52, 65, 10));
			month.BackgroundColor = UIColor.Clear;
			month.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			month.Font =  UIFontExtensions.HelveticaNeueBoldFont ( 10);
			month.Lines = 1;
			month.TextAlignment = UITextAlignment.Center;

			dateView.AddSubviews (new UIView[] {weekDay, day, month });

			// The reserved panel starts with the home-delivery picture. HandleChosenSlotUpdated
			// swaps the picture and its frame according to the booked slot type.
			reservedSlotImageVIew = new UIImageView(BookAslotImage(HomeDeliveryImagePath));
			reservedSlotImageVIew.Frame = new CGRect(15,15,130,50);

			UIImageView separator = new UIImageView(UIImage.FromFile ("Images/BookASlot/divider_line.png"));
			separator.Frame = new CGRect(7,76,296,1);

			// The reserved-slot text column starts at x 90, to the right of the date tile, which
			// ends at x 80.
			homedeliveryReservedLabel = new UILabel(new CGRect(90,84,205,16));
			homedeliveryReservedLabel.BackgroundColor = UIColor.Clear;
			homedeliveryReservedLabel.TextColor = UIColorExtensions.GaltatiaSubMenuTextSelectedColour();
			homedeliveryReservedLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
			homedeliveryReservedLabel.Lines = 1;


			deliverToData = new UILabel(new CGRect(90,104,200,17));
			deliverToData.BackgroundColor = UIColor.Clear;
			deliverToData.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			deliverToData.Font = UIFontExtensions.HelveticaNeueBoldFont (13);
			deliverToData.Lines = 1;

			// The starting width tracks the view, for example 320 − 120 = 200 points on a
			// 320-point view. SetUpDataReservedSlotFields later resizes the width to fit the text.
			timeLabel = new UILabel(new CGRect(90, 123, (View.Bounds.Width - 120), 13));
			timeLabel.BackgroundColor = UIColor.Clear;
			timeLabel.Lines = 1;

			serviceChargeLabel = new UILabel(new CGRect(90, 139, 100, 16));
			serviceChargeLabel.BackgroundColor = UIColor.Clear;
			serviceChargeLabel.Lines = 1;

			// Lines = 0 here. SetUpDataReservedSlotFields sets it to 2 once the expiry message is
			// written.
			message = new UILabel(new CGRect(15, 167, 280, 37));
			message.BackgroundColor = UIColor.Clear;
			message.TextColor = UIColorExtensions.GaltatiaTextBlue();
			message.Font =  UIFontExtensions.HelveticaNeueRegularFont ( 13);
			message.Lines = 0;

			reservedPricePing = new UIImageView(new CGRect(257,10,41,53));
			reservedPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping.png");
			reservedFromLabel = new UILabel (new CGRect(257,16,41,8));
			reservedFromLabel.BackgroundColor = UIColor.Clear;
			reservedFromLabel.Text = GroceryResources.From_Label_Text;
			reservedFromLabel.Font = UIFontExtensions.GaltatiaBoldFont (8);
			reservedFromLabel.TextColor = UIColorExtensions.TextWhiteColor ();
			reservedFromLabel.TextAlignment = UITextAlignment.Center;
			reservedFromLabel.Hidden = englishOnly;

			// This label starts at y 19 with price text. HandleChosenSlotUpdated resets its frame,
			// text and font for each booking type.
			reservedPriceLabel = new UILabel(new CGRect(257,19,41,24));
			reservedPriceLabel.BackgroundColor = UIColor.Clear;
			reservedPriceLabel.Text = GroceryResources.Price_Label_Text;
			reservedPriceLabel.Font = UIFontExtensions.GaltatiaBoldFont (23);
			reservedPriceLabel.TextColor = UIColorExtensions.TextWhiteColor ();
			reservedPriceLabel.TextAlignment = UITextAlignment.Center;
			reservedPriceLabel.Hidden = englishOnly;

			// reservedPricePing goes in with this batch, so the From and price labels added next
			// are drawn on top of it.
			SlotReseverdView.AddSubviews (new UIView[]{dateView,reservedSlotImageVIew,homedeliveryReservedLabel, separator, deliverToData, timeLabel, serviceChargeLabel, message,reservedPricePing});

			SlotReseverdView.AddSubview (reservedFromLabel);
			SlotReseverdView.AddSubview (reservedPriceLabel);

			reservedPricePing.Hidden = englishOnly;
			cCPricePing.Hidden = englishOnly;
			hDPricePing.Hidden = englishOnly;
		}

		/// <summary>
		/// Alert handling mirrors the address error path, with retry choices going to
		/// HandleChosenslotAlert. Here the slot request is marked answered only after the alert has
		/// been shown.
		/// </summary>
		private void HandleChosenSlotUpdateError(ActionResponse response)
		{	
			if(AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
            {
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleChosenslotAlert);
            }
            else
            {
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType);
				HandleAlertViewErrorState();
            }

            ChosetSlotResponseReceived = true;
			HandleProgressView ();
		}

		/// <summary>
		/// Lays out the panels from the chosen slot. A booked delivery puts the reserved panel at y
		/// 84 with click-and-collect below it and hides the default home panel. A booked
		/// click-and-collect puts the home panel at y 85 with the reserved panel below it. With no
		/// booking, home is at y 84 with click-and-collect under it. For example, a home panel 110
		/// high at y 84 puts click-and-collect at 84 + 110 + 5 = 199.
		/// </summary>
		private void HandleChosenSlotUpdated(ActionResponse response)
		{
			ChosetSlotResponseReceived = true;
			HandleProgressView ();

			// Frames are captured before any move, so each branch keeps the nib's widths and
			// heights and changes only the positions.
			CGRect SlotReseverdViewFrame = SlotReseverdView.Frame;
			CGRect defaultHomeDeliveryViewFrame = defaultHomeDeliveryView.Frame;
			CGRect defaultclickAndCollectViewFrame = defaultclickAndCollectView.Frame;

			if(deliverySlotController.IsSlotBooked())
			{
				SetUpDataReservedSlotFields(deliverySlotController.ChosenSlotDetails ());
				if(deliverySlotController.ChosenSlotDetails().SlotType == SlotType.Delivery)
				{
					reservedSlotImageVIew.Image = UIImage.FromBundle("Images/BookASlot/home_delivery_image.png"); 
					// This frame matches the truck picture's frame in the default home panel.
					reservedSlotImageVIew.Frame = new CGRect(0,0,151,74);
					homedeliveryReservedLabel.Text = GroceryResources.AvocadoHomeDeliveryCaps + " - " + GroceryResources.AVOCADO_IPAD_RESERVED_LABEL;
					SlotReseverdView.Frame = new CGRect (5, 84, SlotReseverdViewFrame.Width, SlotReseverdViewFrame.Height);
					defaultclickAndCollectView.Frame = new CGRect (SlotReseverdView.Frame.X, SlotReseverdView.Frame.Bottom + 5, defaultclickAndCollectViewFrame.Width, defaultclickAndCollectViewFrame.Height);

					defaultHomeDeliveryView.Hidden = true;
					defaultclickAndCollectView.Hidden = false;
					SlotReseverdView.Hidden = false;
					isClickAndCollectResved = false;

					// The click-and-collect branch changes this label's frame, text and font, so a
					// delivery booking must set them back to the price layout.
					reservedPriceLabel.Frame = new CGRect (257, 21, 41, 24);
					reservedPriceLabel.Text = GroceryResources.Price_Label_Text;
					reservedPriceLabel.Font = UIFontExtensions.GaltatiaBoldFont (23);

					// As in SetUpFields, From is shown only when the multiple-languages option is
					// false.
					reservedFromLabel.Hidden = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SupportMultipleLanguages);
				}
				else
				{
					reservedSlotImageVIew.Image = BookAslotImage(ClickAndCollectImagePath);
					reservedSlotImageVIew.Frame = new CGRect(15,15,130,50);
					homedeliveryReservedLabel.Text = GroceryResources.Avocado_Click_and_Collect + " - " + GroceryResources.AVOCADO_IPAD_RESERVED_LABEL;

					defaultHomeDeliveryView.Frame = new CGRect (5, 85, defaultHomeDeliveryViewFrame.Width, defaultHomeDeliveryViewFrame.Height);
					SlotReseverdView.Frame = new CGRect (defaultHomeDeliveryView.Frame.X, defaultHomeDeliveryView.Frame.Bottom + 5, SlotReseverdViewFrame.Width, SlotReseverdViewFrame.Height);

					defaultclickAndCollectView.Hidden = true;
					defaultHomeDeliveryView.Hidden = false;
					SlotReseverdView.Hidden = false;
					isClickAndCollectResved = true;

					reservedPriceLabel.Frame = new CGRect (257, 22, 41, 16);
					reservedPriceLabel.Text = GroceryResources.Free_Label_Text;
					reservedPriceLabel.Font = UIFontExtensions.GaltatiaBoldFont (15);

					// A collection booking shows the free label, which has no From above it.
					reservedFromLabel.Hidden = true;
				}

				// This runs after isClickAndCollectResved is set, because the button's handler is
				// chosen from that field.
				RefreshReservedSlotButton();
			}
			else
			{
				defaultHomeDeliveryView.Frame = new CGRect (5, 84, defaultHomeDeliveryViewFrame.Width, defaultHomeDeliveryViewFrame.Height);
				// Y + Height equals the home panel's Bottom, so the gap between the two panels is
				// 5 points.
				defaultclickAndCollectView.Frame = new CGRect (5, defaultHomeDeliveryView.Frame.Y + defaultHomeDeliveryView.Frame.Height + 5, defaultHomeDeliveryViewFrame.Width, defaultHomeDeliveryViewFrame.Height);

				SlotReseverdView.Hidden = true;
				defaultHomeDeliveryView.Hidden = false;
				defaultclickAndCollectView.Hidden = false;
				isClickAndCollectResved = false;
			}

			// Runs after the layout, so it can grey out or restore the panels this method just
			// showed.
			HandleState();
		}

		private UIImage BookAslotImage(string slotImagePath)
		{
			// PathForResource joins the extensionless path with ImageExtension, and
			// UIImage.FromFile loads from that bundle path.
			string path = NSBundle.MainBundle.PathForResource (slotImagePath, ImageExtension);
			UIImage image = UIImage.FromFile (path);

			return image;
		}

		/// <summary>
		/// Fills the reserved panel from the booking. It reads SlotStartTime, SlotEndTime and
		/// SlotExpiryTime through .Value and formats dates in the current culture.
		/// </summary>
		void SetUpDataReservedSlotFields (ChosenSlotEntity chosenSlot)
		{
            deliverToData.Text = chosenSlot.Nickname + " " + chosenSlot.Postcode;
			// "ddd" gives the abbreviated day name, uppercased, for example "MON". The day number
			// has no padding (for example 5), and "MMM" gives the short month, for example "JAN".
			weekDay.Text = chosenSlot.SlotStartTime.Value.ToString ("ddd", CultureInfo.CurrentCulture).ToUpper ();
			day.Text = chosenSlot.SlotStartTime.Value.Day.ToString ();
			month.Text = chosenSlot.SlotStartTime.Value.ToString ("MMM", CultureInfo.CurrentCulture).ToUpper ();
			dateView.IsAccessibilityElement = true;
			// The three parts are joined without separators, for example "MON5JAN".
			dateView.AccessibilityLabel = weekDay.Text + day.Text + month.Text;

            NSMutableAttributedString startTime = new NSMutableAttributedString (GroceryResources.AVOCADO_BETWEEN_LABEL, UIFontExtensions.HelveticaNeueRegularFont (13), UIColorExtensions.GaltatiaDarkGrey ());
			// "HH:mm" is a 24-hour time, so a slot renders as, for example, "09:00 - 10:00" after
			// the between label.
			startTime.Append (new NSAttributedString(" " + chosenSlot.SlotStartTime.Value.ToString ("HH:mm", CultureInfo.CurrentCulture) + " - " + chosenSlot.SlotEndTime.Value.ToString ("HH:mm", CultureInfo.CurrentCulture),  UIFontExtensions.HelveticaNeueBoldFont (13), UIColorExtensions.GaltatiaDarkGrey ()));
			timeLabel.AttributedText = startTime;

			// The width is fitted to the plain text measured in the label's font, plus 5 points of
			// slack. The x position of 90 and the height of 13 are kept.
			CGSize size = timeLabel.Text.StringSize (timeLabel.Font);
			timeLabel.Frame = new CGRect (90, 123, size.Width + 5, 13);

			NSMutableAttributedString serviceCharge = new NSMutableAttributedString (GroceryResources.AVOCADO_SERVICE_CHARGE_LABEL, UIFontExtensions.HelveticaNeueRegularFont (13), UIColorExtensions.GaltatiaDarkGrey ());
			serviceCharge.Append (new NSAttributedString(" " + chosenSlot.DeliveryCharge, UIFontExtensions.HelveticaNeueBoldFont (13), UIColorExtensions.GaltatiaDarkGrey ()));
			serviceChargeLabel.AttributedText = serviceCharge;

			size = serviceChargeLabel.Text.StringSize (serviceChargeLabel.Font);
			// Only the width changes. The label's origin and height stay as set in SetUpFields.
			serviceChargeLabel.Frame = new CGRect (serviceChargeLabel.Frame.X, serviceChargeLabel.Frame.Y, size.Width + 5, serviceChargeLabel.Frame.Height);

			// The expiry time, formatted as HH:mm, fills the placeholder in the checkout-within
			// text.
			message.Text = string.Format(GroceryResources.AVOCADO_CHECKOUT_WITHIN_LABEL,chosenSlot.SlotExpiryTime.Value.ToString("HH:mm", CultureInfo.CurrentCulture));
			message.Lines = 2;
		}

		/// <summary>
		/// Keeps exactly one handler on reservedSlotButton for the current booking type. Example:
		/// the first click-and-collect booking moves the state from Empty to ClickAndCollect by
		/// adding that handler. A later delivery booking moves it from ClickAndCollect to Delivery
		/// by removing one handler and adding the other. If the state already matches the booking,
		/// none of the branches apply, so repeated responses add nothing.
		/// </summary>
		private void RefreshReservedSlotButton()
		{
			if (buttonState == ReservedSlotButtonState.Empty && isClickAndCollectResved)
			{
				reservedSlotButton.TouchUpInside += HandleClickAndCollectButtonPressed;
				buttonState = ReservedSlotButtonState.ClickAndCollect;
			}
			else if (buttonState == ReservedSlotButtonState.Delivery && isClickAndCollectResved)
			{
				reservedSlotButton.TouchUpInside -= HandleHomeDeliveryButtonPressed;
				reservedSlotButton.TouchUpInside += HandleClickAndCollectButtonPressed;
				buttonState = ReservedSlotButtonState.ClickAndCollect;
			}
			else if (buttonState == ReservedSlotButtonState.Empty && !isClickAndCollectResved) 
			{
                    reservedSlotButton.TouchUpInside += HandleHomeDeliveryButtonPressed;
                    buttonState = ReservedSlotButtonState.Delivery;
			}
			else if(buttonState == ReservedSlotButtonState.ClickAndCollect && !isClickAndCollectResved)
			{
				reservedSlotButton.TouchUpInside -= HandleClickAndCollectButtonPressed;
				reservedSlotButton.TouchUpInside += HandleHomeDeliveryButtonPressed;
				buttonState = ReservedSlotButtonState.Delivery;
			}

		}


		/// <summary>
		/// Passing true twice subscribes only once, and passing false when nothing is attached does
		/// nothing. The flag changes only when the subscription changes.
		/// </summary>
		private void AddGetChosenSlotInfoEventHandlers(bool addEventHandlers)
		{
			if (getChosenSlotInfoEventHandlers != addEventHandlers) 
			{
				if (addEventHandlers) 
				{
					deliverySlotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
					deliverySlotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
				}
				else
				{
					deliverySlotController.ChosenSlotUpdated -= HandleChosenSlotUpdated;
					deliverySlotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
				}

				getChosenSlotInfoEventHandlers = addEventHandlers;
			}
		}

		/// <summary>
		/// Same guarded pattern as above, for the address provider's three events. The address
		/// controller is resolved each time the subscription changes.
		/// </summary>
		private void AddGetDeliveryAddressEventHandlers(bool addEventHandlers)
		{
			if (getDeliveryAddressEventHandlers != addEventHandlers) 
			{
				IAddressController deliveryAddressController = GroceryIOC.Resolve<IAddressController>();
				if (addEventHandlers) 
				{
					deliveryAddressController.AddressProvider().ProviderUpdated += HandleProviderUpdated;
					deliveryAddressController.AddressProvider().ProviderUpdating += HandleProviderUpdating;
					deliveryAddressController.AddressProvider().ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					deliveryAddressController.AddressProvider().ProviderUpdated -= HandleProviderUpdated;
					deliveryAddressController.AddressProvider().ProviderUpdating -= HandleProviderUpdating;
					deliveryAddressController.AddressProvider().ProviderUpdateError -= HandleProviderUpdateError;
				}

				getDeliveryAddressEventHandlers = addEventHandlers;
			}
		}

		/// <summary>
		/// Detaches from deliverySlotController and the address provider before disposal, so those
		/// event sources no longer hold or call this controller.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) 
			{
				AddGetChosenSlotInfoEventHandlers (false);
				AddGetDeliveryAddressEventHandlers (false);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Button index 1 re-requests the default address. Any other index leaves the screen in the
		/// error layout.
		/// </summary>
		void HandleDefaultDeliveryAlert(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) 
			{
				GetDefaultDeliveryAddress ();
			}
			else
			{
				HandleAlertViewErrorState ();
			}
		}

		/// <summary>
		/// Button index 1 re-requests the chosen slot. Any other index applies the error layout.
		/// </summary>
		void HandleChosenslotAlert(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) 
			{
				RefreshSlots();
			}
			else
			{
				HandleAlertViewErrorState ();
			}
		}

		/// <summary>
		/// Hides the reserved panel and shows both default panels. SetUpFieldsForErrorState greys
		/// them out only if the address or slot state is still Error; otherwise they keep their
		/// current look.
		/// </summary>
		private void HandleAlertViewErrorState()
		{
			SlotReseverdView.Hidden = true;
			SetUpFieldsForErrorState ();
			defaultHomeDeliveryView.Hidden = false;
			defaultclickAndCollectView.Hidden = false;
		}

		/// <summary>
		/// An Error state in either the address provider or the chosen-slot info greys out the
		/// screen. Only when neither is in error are the panels restored.
		/// </summary>
		private void HandleState()
		{
			IAddressController deliveryAddressController = GroceryIOC.Resolve<IAddressController>();
			if(deliveryAddressController.AddressProvider().State() == ProviderState.Error || deliverySlotController.ChosenSlotInfoState()== SlotState.Error)
				HandleAlertViewErrorState ();
			else
				RestoreFieldsFromErrorState ();
		}

		/// <summary>
		/// Puts back the enabled look that SetUpFields builds: blue panels, blue titles, grey
		/// helpers, normal pictures and pings. Frames are not changed.
		/// </summary>
		private void RestoreFieldsFromErrorState()
		{
			homeDeliveryButton.Enabled = true;
			defaultHomedeliveryImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/blue_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10));
			homeDeliveryLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			homeDeliveryhelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			deliveryTruckImageView.Image = BookAslotImage(HomeDeliveryImagePath);
			hDPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping.png");

			clickCollectButton.Enabled = true;
			defaultCCImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/blue_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10));
			cChelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			clickCollectLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			cCImageView.Image = BookAslotImage(ClickAndCollectImagePath);
			cCPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping.png");
		}

		/// <summary>
		/// Reads the slot state through an ISlotController resolved from GroceryIOC, and applies
		/// the disabled look only while a source is in Error.
		/// </summary>
		private void SetUpFieldsForErrorState()
		{
			IAddressController deliveryAddressController = GroceryIOC.Resolve<IAddressController>();
			var chooseSlotController = GroceryIOC.Resolve<ISlotController>();
			
			if(deliveryAddressController.AddressProvider().State() == ProviderState.Error || chooseSlotController.ChosenSlotInfoState()== SlotState.Error)	
			{
				homeDeliveryButton.Enabled = false;
				defaultHomedeliveryImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/grey_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10));
				homeDeliveryLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				homeDeliveryhelperLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				deliveryTruckImageView.Image = UIImage.FromBundle("Images/BookASlot/home_delivery_image_disabled.png");
				hDPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping_grey.png");

				// Moves the click-and-collect panel directly under the home panel with a 5-point
				// gap, because the reserved panel it may have sat under is hidden.
				defaultclickAndCollectView.Frame = new CGRect(defaultclickAndCollectView.Frame.X,defaultHomeDeliveryView.Frame.Bottom + 5,defaultclickAndCollectView.Frame.Width,defaultclickAndCollectView.Frame.Height);
				clickCollectButton.Enabled = false;
				defaultCCImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/grey_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10));
				cChelperLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				clickCollectLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
				cCImageView.Image = UIImage.FromBundle("Images/BookASlot/click_&_collect_image_disabled.png");
				cCPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping_grey.png");
			}
		}

		/// <summary>
		/// Disposes each nib outlet that is still set, then nulls its property so it is not
		/// disposed twice.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (clickAndCollectButton != null) {
				clickAndCollectButton.Dispose ();
				clickAndCollectButton = null;
			}

			if (clickCollectButton != null) {
				clickCollectButton.Dispose ();
				clickCollectButton = null;
			}

			if (defaultCCImageBackgroundView != null) {
				defaultCCImageBackgroundView.Dispose ();
				defaultCCImageBackgroundView = null;
			}

			if (defaultclickAndCollectView != null) {
				defaultclickAndCollectView.Dispose ();
				defaultclickAndCollectView = null;
			}

			if (defaultHomedeliveryImageBackgroundView != null) {
				defaultHomedeliveryImageBackgroundView.Dispose ();
				defaultHomedeliveryImageBackgroundView = null;
			}

			if (defaultHomeDeliveryView != null) {
				defaultHomeDeliveryView.Dispose ();
				defaultHomeDeliveryView = null;
			}

			if (headingHelperText != null) {
				headingHelperText.Dispose ();
				headingHelperText = null;
			}

			if (headingLabel != null) {
				headingLabel.Dispose ();
				headingLabel = null;
			}

			if (homeDeliveryButton != null) {
				homeDeliveryButton.Dispose ();
				homeDeliveryButton = null;
			}

			if (reservedSlotButton != null) {
				reservedSlotButton.Dispose ();
				reservedSlotButton = null;
			}

			if (reservedSlotImageView != null) {
				reservedSlotImageView.Dispose ();
				reservedSlotImageView = null;
			}

			if (reservedSlotImageVIew != null) {
				reservedSlotImageVIew.Dispose ();
				reservedSlotImageVIew = null;
			}

			if (scrollView != null) {
				scrollView.Dispose ();
				scrollView = null;
			}

			if (SlotReseverdView != null) {
				SlotReseverdView.Dispose ();
				SlotReseverdView = null;
			}
		}
	}
}
