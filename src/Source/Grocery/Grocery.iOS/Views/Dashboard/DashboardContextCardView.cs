/*
 * Builds the dashboard's context card as a fixed-size UIKit view in one of seven layouts, picked
 * by which SetUp method the caller invokes: checkout countdown, change slot, make-changes
 * countdown, two imminent-order variants, error, and book a slot. Each setup method sets the
 * view's frame and reads slot or order data from controllers resolved through GroceryIOC. It then
 * adds subviews at hard-coded positions, wires any action button to the caller's handler and
 * returns the view itself. The checkout and make-changes cards share three label fields with
 * ShowTimer, which starts a one-second NSTimer whose ticks run TimeChanged to rewrite the
 * countdown. Dispose stops that timer and removes the subviews.
 */
using System;
using Galtatia.iOS.UI;
using UIKit;
using System.Timers;
using Foundation;
using CoreGraphics;
using CoreText;
using Grocery.Common;
using System.Globalization;

namespace Grocery.iOS
{
	/// <summary>
	/// Subviews are only ever added, never replaced, so a second setup call on the same instance
	/// layers a second card over the first one.
	/// </summary>
	public class DashboardContextCardView : UIView
	{		
		/// <summary>
		/// The middle countdown label, between the fixed texts in timeLabel1 and timeLabel2;
		/// TimeChanged rewrites it every second and ShowTimer shifts its neighbours.
		/// </summary>
		UILabel timeLabel;
		UILabel timeLabel1;
		UILabel timeLabel2;

		/// <summary>
		/// Set to the device clock when a countdown starts; only ShowTimer uses it, to measure the
		/// initial time left.
		/// </summary>
		private DateTime deviceDate;
		/// <summary>
		/// The instant the countdown runs to; TimeChanged subtracts the current clock from it on
		/// every tick.
		/// </summary>
		private DateTime? expiryTime;
		/// <summary>
		/// Null whenever no countdown is running; ShowTimer only creates one when this is null, and
		/// TimeChanged and Dispose reset it to null after invalidating it.
		/// </summary>
		private NSTimer timer;

		/// <summary>
		/// Bundle paths of the card artwork, loaded with UIImage.FromBundle by the setup methods.
		/// </summary>
		private const string PanelWhitestretchableImage = "Images/Dashboard/panel_white_stretchable.png";
		private const string OrderDueIconImage = "Images/Dashboard/iminent_order_icon.png";
		private const string FreshGuaranteeImage = "Images/Dashboard/iminent_order_new_icon.png";
		private const string ErrorIconImageForiPhone = "Images/Dashboard/error_msg.png";
		private const string BookSlotIconImage = "Images/Dashboard/book_a_slot.png";
		private const string CheckoutIcon = "Images/Dashboard/checkout_countdown_icon.png";
		private const string YellowPanel = "Images/Dashboard/background_yellow_panel.png";
		private const string ChangeSlotIcon ="Images/Dashboard/change_slot_icon.png";
		private const string MakeChangesIcon = "Images/Dashboard/make_changes_countdown_icon.png";
		private const string GreenPanel = "Images/Dashboard/background_green_panel.png";

		public DashboardContextCardView () : base ()
		{
		}

		/// <summary>
		/// Builds the 311 by 170 checkout card: icon, header, two slot detail lines, a yellow strip
		/// reading "You have 00:00:00 to checkout and keep your slot" with a live countdown, and a
		/// Checkout button that raises the caller's handler.
		/// </summary>
		public UIView SetUpCheckoutCCView (EventHandler handleActionButtonPressed)
		{
			this.Frame = new CGRect (0f, 0f, 311f, 170f);
			var panelBgImageView = new UIImageView (new CGRect (0, 0, 311, 170));
			// The insets keep a 3 or 4 point border of the panel image fixed while its middle
			// stretches to fill the whole card.
			panelBgImageView.Image = UIImage.FromBundle (PanelWhitestretchableImage).CreateResizableImage (new UIEdgeInsets (3f, 3f, 4f, 4f));
			this.AddSubview (panelBgImageView);
			var timerImageView = new UIImageView (new CGRect (11f, 12f, 51f, 51f));
			timerImageView.Image = UIImage.FromBundle (CheckoutIcon);
			this.AddSubview (timerImageView);
			var headerLabel = new UILabel (new CGRect (74f, 13f, 237, 14f));
			headerLabel.Text = Resources.GroceryResources.DASHBOARD_SLOT_RESERVED_HEADER;
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			headerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			this.AddSubview (headerLabel);
			// A null result leaves both slot detail labels empty rather than failing.
			var slotLinedata = GroceryIOC.Resolve<IDashboardController> ().LineData ();
			var slotLine1 = new UILabel (new CGRect (74f, 30f, 237, 16));
			slotLine1.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			slotLine1.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			slotLine1.SetAccessibilityId ("slot_details");
			this.AddSubview (slotLine1);
			var slotLine2 = new UILabel (new CGRect (74f, 47f, 237, 16));
			slotLine2.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			slotLine2.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			slotLine2.SetAccessibilityId ("address_details");
			this.AddSubview (slotLine2);
			if (slotLinedata != null) {
				slotLine1.Text = slotLinedata.SlotLineDataLine1 ();
				slotLine2.Text = slotLinedata.SlotLineDataLine2 ();
			}
			var timefieldBgImageView = new UIImageView (new CGRect (0, 73, 310, 35));
			timefieldBgImageView.Image = UIImage.FromBundle (YellowPanel);
			this.AddSubview (timefieldBgImageView);

			// The three countdown labels are assigned to fields, not locals, because ShowTimer
			// moves timeLabel1 and timeLabel2 and TimeChanged rewrites timeLabel; they must exist
			// before ShowTimer is called.
			timeLabel1 = new UILabel (new CGRect (0, 72, 70, 35));
			timeLabel1.Font = UIFontExtensions.HelveticaNeueRegularFont (12f);
			timeLabel1.TextColor = UIColorExtensions.CreateColor (152, 102, 35);
			timeLabel1.TextAlignment = UITextAlignment.Right;
			timeLabel1.BaselineAdjustment = UIBaselineAdjustment.AlignCenters;
			timeLabel1.Text = "You have";
			AddSubview (timeLabel1);

			// Older iOS versions place the countdown one point lower, at y 73 instead of 72.
			if (GaltatiaAppDelegate.Instance ().IOSVersion < 8) {
				timeLabel = new UILabel (new CGRect (67, 73, 60, 35));
			} else {
				timeLabel = new UILabel (new CGRect (67, 72, 60, 35));
			}

			timeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (12f);
			timeLabel.TextColor = UIColorExtensions.CreateColor (152, 102, 35);
			timeLabel.TextAlignment = UITextAlignment.Center;
			timeLabel.BaselineAdjustment = UIBaselineAdjustment.AlignCenters;
			timeLabel.Text = "00:00:00";
			AddSubview (timeLabel);
			timeLabel2 = new UILabel (new CGRect (124, 72, 180, 35));
			timeLabel2.Font = UIFontExtensions.HelveticaNeueRegularFont (12f);
			timeLabel2.TextColor = UIColorExtensions.CreateColor (152, 102, 35);
			timeLabel2.TextAlignment = UITextAlignment.Left;
			timeLabel2.BaselineAdjustment = UIBaselineAdjustment.AlignCenters;
			timeLabel2.Text = "to checkout and keep your slot";
			AddSubview (timeLabel2);

			// With no chosen slot no countdown starts, and the label keeps its "00:00:00"
			// placeholder.
			if (GroceryIOC.Resolve<ISlotController> ().ChosenSlotDetails () != null) 
			{
				ShowTimer (GroceryIOC.Resolve<ISlotController> ().ChosenSlotDetails ().SlotExpiryTime);
			}

			// Button spans 291 points with a 10 point margin each side; its bottom edge sits at
			// 118 + 41 = 159, 11 points above the card's bottom.
			UIButton actionButton = GaltatiaButtonExtensions.GaltatiaBlueButton (String.Empty, new CGSize (291f, 41f));
			actionButton.Frame = new CGRect (10f,118f, 291f,41f);
			actionButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19f);
			actionButton.SetTitle (Resources.GroceryResources.CHECKOUT, UIControlState.Normal);
			actionButton.TouchUpInside += handleActionButtonPressed;
			AddSubview (actionButton);
			return this;
		}

		/// <summary>
		/// Builds the 311 by 173 change-slot card, which shows a static deadline sentence in place
		/// of a countdown, so no timer is started.
		/// </summary>
		public UIView SetUpChangeSlotCCView(EventHandler handleActionButtonPressed)
		{
			this.Frame = new CGRect (0f, 0f, 311f, 173f);
			var panelBgImageView = new UIImageView (new CGRect (0, 0, 311, 173));
			panelBgImageView.Image = UIImage.FromBundle (PanelWhitestretchableImage).CreateResizableImage (new UIEdgeInsets (3f, 3f, 4f, 4f));
			this.AddSubview (panelBgImageView);
			var timerImageView = new UIImageView (new CGRect (11f, 12f, 51f, 51f));
			timerImageView.Image = UIImage.FromBundle (ChangeSlotIcon);
			this.AddSubview (timerImageView);
			var headerLabel = new UILabel (new CGRect (74f, 14f, 237, 14f));
			headerLabel.Text = Resources.GroceryResources.DASHBOARD_SLOT_RESERVED_HEADER;
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			headerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			this.AddSubview (headerLabel);
			var slotLinedata = GroceryIOC.Resolve<IDashboardController> ().LineData ();
			var slotLine1 = new UILabel (new CGRect (74f, 32f, 237, 16));
			slotLine1.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			slotLine1.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			slotLine1.SetAccessibilityId ("slot_details");
			this.AddSubview (slotLine1);
			var slotLine2 = new UILabel (new CGRect (74f, 50f, 237, 16));
			slotLine2.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			slotLine2.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			slotLine2.SetAccessibilityId ("address_details");
			this.AddSubview (slotLine2);
			if (slotLinedata != null) {
				slotLine1.Text = slotLinedata.SlotLineDataLine1 ();
				slotLine2.Text = slotLinedata.SlotLineDataLine2 ();
			}
			var timefieldBgImageView = new UIImageView (new CGRect (0, 77, 310, 35));
			timefieldBgImageView.Image = UIImage.FromBundle (YellowPanel);
			this.AddSubview (timefieldBgImageView);


			// A local that shadows the timeLabel field, so the countdown field stays untouched and
			// TimeChanged never writes to this label.
			var timeLabel = new UILabel (new CGRect (55, 77,190,35));
			timeLabel.TextColor = UIColorExtensions.CreateColor (152, 102, 35);

			// Five attribute sets give one brown colour throughout, with bold weight only on the
			// time and date runs; CTFont is built from the UIKit font's name at size 12.
			var firstAttributes = new CTStringAttributes ();
			firstAttributes.Font = new CTFont (UIFontExtensions.HelveticaNeueRegularFont (12f).Name, 12);
			firstAttributes.ForegroundColor = UIColorExtensions.CreateColor (152, 102, 35).CGColor;

			var timeAttributes = new CTStringAttributes ();
			timeAttributes.Font = new CTFont (UIFontExtensions.HelveticaNeueBoldFont (12f).Name, 12);
			timeAttributes.ForegroundColor = UIColorExtensions.CreateColor (152, 102, 35).CGColor;

			var secondAttributes = new CTStringAttributes ();
			secondAttributes.Font = new CTFont (UIFontExtensions.HelveticaNeueRegularFont (12f).Name, 12);
			secondAttributes.ForegroundColor = UIColorExtensions.CreateColor (152, 102, 35).CGColor;


			var secondDateAttributes = new CTStringAttributes ();
			secondDateAttributes.Font = new CTFont (UIFontExtensions.HelveticaNeueBoldFont (12f).Name, 12);
			secondDateAttributes.ForegroundColor = UIColorExtensions.CreateColor (152, 102, 35).CGColor;

              
           	var thirdAttributes = new CTStringAttributes ();
			thirdAttributes.Font = new CTFont (UIFontExtensions.HelveticaNeueRegularFont (12f).Name, 12);
			thirdAttributes.ForegroundColor = UIColorExtensions.CreateColor (152, 102, 35).CGColor;
			

			var attString = new NSMutableAttributedString ("You have till ",firstAttributes);
			// "H:mm" gives a 24-hour time with no leading zero on the hour, such as 9:05 or 17:30,
			// and "ddd d MMM" gives abbreviated weekday, day number and abbreviated month, both in
			// the current culture.
			var secondString = new NSMutableAttributedString (GroceryIOC.Resolve<ISlotController> ().AmendModechangeBeforeDate().ToString ("H:mm", CultureInfo.CurrentCulture),timeAttributes);
			var thirdString = new NSMutableAttributedString (" on ",secondAttributes);
			var fourthString = new NSMutableAttributedString (GroceryIOC.Resolve<ISlotController> ().AmendModechangeBeforeDate().ToString ("ddd d MMM",CultureInfo.CurrentCulture),secondDateAttributes);
			var fifthString = new NSMutableAttributedString (" to save your changes",thirdAttributes);
			attString.Append (secondString);
			attString.Append (thirdString);
			attString.Append (fourthString);
			attString.Append (fifthString);
			// The five runs read "You have till <time> on <date> to save your changes" in a 190
			// point label allowed two centred lines.
			timeLabel.AttributedText = attString;
			timeLabel.TextAlignment = UITextAlignment.Center;
			timeLabel.Lines = 2;

			AddSubview (timeLabel);
			UIButton actionButton = GaltatiaButtonExtensions.GaltatiaBlueButton (String.Empty, new CGSize (291f, 41f));
			actionButton.Frame = new CGRect (10f,122f,291f,41f);
			actionButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19f);
			actionButton.SetTitle (Resources.GroceryResources.DASHBOARD_CHANGE_SLOT_BUTTON, UIControlState.Normal);
			actionButton.TouchUpInside += handleActionButtonPressed;
			AddSubview (actionButton);
			return this;
		}

		/// <summary>
		/// Builds the 311 by 180 make-changes card for a placed order: header, two lines cut from
		/// the pending order's delivery text, a guide price line, a green strip counting down to
		/// the amend deadline, and an amend button.
		/// </summary>
		public UIView SetUpMakeChangesCCView (EventHandler handleActionButtonPressed)
		{
			this.Frame = new CGRect (0f, 0f, 311f, 180f);

			var panelBgImageView = new UIImageView (new CGRect (0, 0, 311, 180));
			panelBgImageView.Image = UIImage.FromBundle (PanelWhitestretchableImage).CreateResizableImage (new UIEdgeInsets (3f, 3f, 4f, 4f));
			this.AddSubview (panelBgImageView);
			var timerImageView = new UIImageView (new CGRect (11f, 20f, 51f, 51f));
			timerImageView.Image = UIImage.FromBundle (MakeChangesIcon);
			this.AddSubview (timerImageView);
			var headerLabel = new UILabel (new CGRect (74f, 7, 237, 18));
			headerLabel.Text = Resources.GroceryResources.DASHBOARD_ORDER_PLACED_TITLE_MESSAGE;
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			headerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			AddSubview (headerLabel);
			// Stays empty when there is no pending order; otherwise it becomes the cleaned
			// delivery text that is split below.
			var str = new NSMutableAttributedString (string.Empty);
			if (GroceryIOC.Resolve<IDashboardController> ().PendingOrder () != null) {
				var deliverInfo = GroceryIOC.Resolve<IDashboardController> ().PendingOrder ().DeliveryInformation;
				// Strips the collection prefixes in their spaced, unspaced and HTML-escaped
				// ampersand forms, then trims what remains, so only the day and time text is left.
				deliverInfo = deliverInfo.Replace ("Collect -", string.Empty);
				deliverInfo = deliverInfo.Replace ("Collect-", string.Empty);
				deliverInfo = deliverInfo.Replace ("C&C -", string.Empty);
				deliverInfo = deliverInfo.Replace ("C&amp;C -", string.Empty);
				deliverInfo = deliverInfo.Replace ("C&C-", string.Empty);
				deliverInfo = deliverInfo.Replace ("C&amp;C-", string.Empty);
				deliverInfo = deliverInfo.Trim ();

				var paragraphStyle = new NSMutableParagraphStyle ();
				paragraphStyle.LineSpacing = 2f;
				paragraphStyle.MaximumLineHeight = 13f;
				str = new NSMutableAttributedString (deliverInfo, UIFontExtensions.HelveticaNeueRegularFont (13f), UIColorExtensions.GaltatiaTimeGrey (), null, null, paragraphStyle);

			}

			// Bold label text followed by a space and the pending order's guide price, appended
			// into one attributed string.
			var avocadoOrderGuidePriceLabel = new NSMutableAttributedString (Grocery.Resources.GroceryResources.AVOCADO_ORDER_GUIDE_PRICE_LABEL, UIFontExtensions.HelveticaNeueBoldFont (13f), UIColorExtensions.GaltatiaDarkGrey ());
			var attributedText = new NSMutableAttributedString (" " + GroceryIOC.Resolve<IDashboardController> ().PendingOrder () .GuidePrice, UIFontExtensions.HelveticaNeueBoldFont (13f), UIColorExtensions.GaltatiaDarkGrey ());
			avocadoOrderGuidePriceLabel.Append (attributedText);
			// The string form of an attributed string is its text followed by its attributes in
			// braces, so cutting at the first brace keeps just the text.
			string orderedDate = str.ToString ();
			var dff = orderedDate.IndexOf ("{");
			orderedDate = orderedDate.Substring (0, dff);
			// Splits at the word "between": for "Tuesday between 9:00 - 10:00" the first line gets
			// "Tuesday " and the second "between 9:00 - 10:00", with "between" kept on the second
			// line.
			var time = orderedDate.Substring (orderedDate.IndexOf ("between"), orderedDate.Length - orderedDate.IndexOf ("between"));
			orderedDate = orderedDate.Substring (0, orderedDate.IndexOf ("between"));

			// Both lines are single-line and truncate at the tail, so long delivery text ends in
			// an ellipsis rather than wrapping.
			var address1 = new UILabel (new CGRect (74, 28f, 237, 14f));
			address1.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			address1.LineBreakMode = UILineBreakMode.TailTruncation;
			address1.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			address1.Text = orderedDate;
			address1.SetAccessibilityId ("address_details");
			address1.Lines = 1;
			AddSubview (address1);
			var address2 = new UILabel (new CGRect (74, 43, 237, 14));
			address2.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			address2.LineBreakMode = UILineBreakMode.TailTruncation;
			address2.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			address2.Text = time;
			address2.SetAccessibilityId ("slot_details");
			address2.Lines = 1;
			AddSubview (address2);
			var deliveryguideprice = new UILabel (new CGRect (74, 62, 237, 14));
			deliveryguideprice.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			deliveryguideprice.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			deliveryguideprice.AttributedText = avocadoOrderGuidePriceLabel; 
			AddSubview (deliveryguideprice);

			var timefieldBgImageView = new UIImageView (new CGRect (0, 89, 310, 30));
			timefieldBgImageView.Image = UIImage.FromBundle (GreenPanel);
			this.AddSubview (timefieldBgImageView);
				
			// The countdown trio again, in grey on the green strip and 27 points further right
			// than on the checkout card, reading "You have 00:00:00 to change your order" until
			// the first tick.
			timeLabel1 = new UILabel (new CGRect (27, 88, 70, 30));
			timeLabel1.Font = UIFontExtensions.HelveticaNeueRegularFont (12f);
			timeLabel1.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			timeLabel1.TextAlignment = UITextAlignment.Right;
			timeLabel1.Text = "You have";
			AddSubview (timeLabel1);
			timeLabel = new UILabel (new CGRect (94, 88, 60, 30));
			timeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (12f);
			timeLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			timeLabel.TextAlignment = UITextAlignment.Center;
			timeLabel.Text = "00:00:00";
			AddSubview (timeLabel);
			timeLabel2 = new UILabel (new CGRect (151, 88, 180, 30));
			timeLabel2.Font = UIFontExtensions.HelveticaNeueRegularFont (12f);
			timeLabel2.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			timeLabel2.TextAlignment = UITextAlignment.Left;
			timeLabel2.Text = "to change your order";
			AddSubview (timeLabel2);

			// The amend deadline is 15 minutes before the delivery date, so a 10:00 delivery
			// counts down to 9:45.
			var deliverydate = GroceryIOC.Resolve<IDashboardController> ().PendingOrder ().DeliveryDate;
			var date = new DateTime?(deliverydate.Value);
			ShowTimer (date.Value.AddMinutes (-15));


			UIButton actionButton = GaltatiaButtonExtensions.GaltatiaBlueButton (String.Empty, new CGSize (291f, 41f));
			actionButton.Frame = new CGRect (10f,129f, 291f, 41f);
			actionButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19f);
			actionButton.SetTitle (Resources.GroceryResources.DASHBOARD_AMEND_ORDER_BUTTON, UIControlState.Normal);
			actionButton.TouchUpInside += handleActionButtonPressed;
			AddSubview (actionButton);
			return this;
		}

		/// <summary>
		/// Builds the 311 by 167 card for an order that is due, with no button: header, one summary
		/// line, guide price and a freshness guarantee banner filling the bottom 76 points.
		/// </summary>
		public UIView SetUpImminentOrderView ()
		{
			var address = string.Empty;
			// Null when there is no due order; concatenating null later leaves the label reading
			// just "Guide price ".
			var guideprice =GroceryIOC.Resolve<IDashboardController> ().DueOrder ()?.GuidePrice;
			if(GroceryIOC.Resolve<IDashboardController> ().DueOrder () != null)
			{
				var deliveredTo =GroceryIOC.Resolve<IDashboardController> ().DueOrder ().DeliveryTo;
				// Takes the text after the last comma and the space that follows it, so "1 High
				// St, Town" yields "Town".
				var placedAt = deliveredTo.Substring(deliveredTo.LastIndexOf(',') + 2, deliveredTo.Length - deliveredTo.LastIndexOf(',') - 2);
				var dltd =GroceryIOC.Resolve<IDashboardController> ().DueOrder ().DeliveryLocationDateTimeDescription;
				var date =GroceryIOC.Resolve<IDashboardController> ().DueOrder ().OrderDate;
				// Cuts the description just before "on <OrderDate>", dropping the space ahead of
				// "on"; the time is everything after "between " (7 letters plus a space, hence +
				// 8).
				var description =dltd.Substring(0, dltd.IndexOf("on " + date)-1);
				var time = dltd.Substring(dltd.IndexOf("between") + 8);

				// For "Home delivery on Mon between 9:00 - 10:00" with OrderDate "Mon" and that
				// address, this gives "9:00 - 10:00, Home delivery, Town".
				address = time + ", " + description + ", " + placedAt;

			}

			this.Frame = new CGRect (0f, 0f, 311f, 167f);
			var panelBgImageView = new UIImageView (new CGRect (0, 0, 311, 167));
			panelBgImageView.Image = UIImage.FromBundle (PanelWhitestretchableImage).CreateResizableImage (new UIEdgeInsets (3f, 3f, 4f, 4f));
			this.AddSubview (panelBgImageView);
			var timerImageView = new UIImageView (new CGRect (7f, 20f, 51f, 51f));
			timerImageView.Image = UIImage.FromBundle (OrderDueIconImage);
			this.AddSubview (timerImageView);
			var headerLabel = new UILabel (new CGRect (68f, 17f, 237, 18f));
			headerLabel.Text = Resources.GroceryResources.DASHBOARD_ORDER_DUE_TITLE_MESSAGE;
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			headerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			this.AddSubview (headerLabel);
			var label = new UILabel (new CGRect (68f, 37f, 237, 16f));
			label.Text = address;
			label.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			label.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			label.SetAccessibilityId ("slot_details");
			AddSubview (label);
			var guidePricelabel = new UILabel (new CGRect (68f, 55f, 237, 16f));
			guidePricelabel.Text = "Guide price "+guideprice;
			guidePricelabel.Font = UIFontExtensions.HelveticaNeueBoldFont (13f);
			guidePricelabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			AddSubview (guidePricelabel);
			// The banner runs from y 91 to 167, the card's full height; the corner radius with
			// ClipsToBounds rounds its lower corners to match the panel.
			var freshImageView = new UIImageView (new CGRect (0, 91, 311, 76));
			freshImageView.Image = UIImage.FromBundle (FreshGuaranteeImage);
			Layer.CornerRadius = 3.0f;
			ClipsToBounds = true;
			this.AddSubview (freshImageView);
			var heading = new UILabel (new CGRect (116f, 102f, 237f, 15f));
			heading.Text = "Freshness Guarantee";
			heading.Font = UIFontExtensions.HelveticaNeueBoldFont (18f);
			heading.TextColor = UIColorExtensions.CreateColor (181, 191, 0);
			AddSubview (heading);

			var paragraphStyle1 = new NSMutableParagraphStyle ();
			paragraphStyle1.LineSpacing = 2f;
			paragraphStyle1.MaximumLineHeight = 13f;
			paragraphStyle1.LineBreakMode = UILineBreakMode.TailTruncation;
			// The paragraph style caps lines at 13 points with 2 points of spacing, and the label
			// allows two lines truncated at the tail within 180 points.
			NSMutableAttributedString str2 = new NSMutableAttributedString ("As fresh as you'd pick yourself or your money back ", UIFontExtensions.HelveticaNeueRegularFont (12f), UIColorExtensions.GaltatiaDarkGrey (), null, null, paragraphStyle1);
			var label1 = new UILabel (new CGRect (116f, 122f, 180f, 30f));
			label1.AttributedText = str2;
			label1.Lines = 2;
			AddSubview (label1);

			return this;
		}

		/// <summary>
		/// Same data and banner as SetUpImminentOrderView, but the summary becomes a two-line
		/// sentence and the header sits 9 points higher to make room.
		/// </summary>
		public UIView SetUpImminentOrderForFourHourSlotView ()
		{
			var address = string.Empty;
			var guideprice =GroceryIOC.Resolve<IDashboardController> ().DueOrder ()?.GuidePrice;
			if(GroceryIOC.Resolve<IDashboardController> ().DueOrder () != null)
			{
				var deliveredTo =GroceryIOC.Resolve<IDashboardController> ().DueOrder ().DeliveryTo;
				// Same parsing as in SetUpImminentOrderView: town after the last ", ", description
				// before "on <OrderDate>", time after "between ".
				var placedAt = deliveredTo.Substring(deliveredTo.LastIndexOf(',') + 2, deliveredTo.Length - deliveredTo.LastIndexOf(',') - 2);
				var dltd =GroceryIOC.Resolve<IDashboardController> ().DueOrder ().DeliveryLocationDateTimeDescription;
				var date =GroceryIOC.Resolve<IDashboardController> ().DueOrder ().OrderDate;
				var description =dltd.Substring(0, dltd.IndexOf("on " + date)-1);
				var time = dltd.Substring(dltd.IndexOf("between") + 8);

				address = time + ", " + description + ", " + placedAt;

			}

			this.Frame = new CGRect (0f, 0f, 311f, 167f);
			var panelBgImageView = new UIImageView (new CGRect (0, 0, 311, 167));
			panelBgImageView.Image = UIImage.FromBundle (PanelWhitestretchableImage).CreateResizableImage (new UIEdgeInsets (3f, 3f, 4f, 4f));
			this.AddSubview (panelBgImageView);
			var timerImageView = new UIImageView (new CGRect (7f, 20f, 51f, 51f));
			timerImageView.Image = UIImage.FromBundle (OrderDueIconImage);
			this.AddSubview (timerImageView);
			var headerLabel = new UILabel (new CGRect (68f, 8f, 237, 18f));
			headerLabel.Text = Resources.GroceryResources.DASHBOARD_ORDER_DUE_TITLE_MESSAGE;
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			headerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			this.AddSubview (headerLabel);

			var paragraphStyle1 = new NSMutableParagraphStyle ();
			paragraphStyle1.LineSpacing = 2f;
			paragraphStyle1.MaximumLineHeight = 13f;
			paragraphStyle1.LineBreakMode = UILineBreakMode.TailTruncation;
			// The address is appended straight after "between" in the sentence; with no due order
			// it reads just "Delivery is estimated between".
			NSMutableAttributedString str3 = new NSMutableAttributedString ($"Delivery is estimated between{address}", UIFontExtensions.HelveticaNeueRegularFont (13f), UIColorExtensions.GaltatiaTimeGrey (), null, null, paragraphStyle1);
			var label = new UILabel (new CGRect (68f, 32f, 237, 28f));
			// Two lines at 28 points tall fit the 13-point line height cap of paragraphStyle1,
			// which the banner text below reuses.
			label.Lines = 2;
			label.SetAccessibilityId ("slot_details");
			label.AttributedText = str3;
			AddSubview (label);
			var guidePricelabel = new UILabel (new CGRect (68f, 62f, 237, 16f));
			guidePricelabel.Text = "Guide price "+guideprice;
			guidePricelabel.Font = UIFontExtensions.HelveticaNeueBoldFont (13f);
			guidePricelabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			AddSubview (guidePricelabel);
			var freshImageView = new UIImageView (new CGRect (0, 91, 311, 76));
			freshImageView.Image = UIImage.FromBundle (FreshGuaranteeImage);
			Layer.CornerRadius = 3.0f;
			ClipsToBounds = true;
			this.AddSubview (freshImageView);
			var heading = new UILabel (new CGRect (116f, 102f, 237f, 15f));
			heading.Text = "Freshness Guarantee";
			heading.Font = UIFontExtensions.HelveticaNeueBoldFont (18f);
			heading.TextColor = UIColorExtensions.CreateColor (181, 191, 0);
			AddSubview (heading);

			NSMutableAttributedString str2 = new NSMutableAttributedString ("As fresh as you'd pick yourself or your money back ", UIFontExtensions.HelveticaNeueRegularFont (12f), UIColorExtensions.GaltatiaDarkGrey (), null, null, paragraphStyle1);
			var label1 = new UILabel (new CGRect (116f, 122f, 180f, 30f));
			label1.AttributedText = str2;
			label1.Lines = 2;
			AddSubview (label1);


			return this;
		}

		/// <summary>
		/// Builds the 311 by 166 error card: a small centred icon, a two-line generic error message
		/// and a Try Again button that raises the caller's handler.
		/// </summary>
		public UIView SetUpErrorCCView (EventHandler handleActionButtonPressed)
		{
			Frame = new CGRect( 0f, 0f, 311f, 166f);
			var panelBgImageView = new UIImageView (new CGRect (0, 0, 311, 166));
			panelBgImageView.Image = UIImage.FromBundle (PanelWhitestretchableImage).CreateResizableImage (new UIEdgeInsets (3f, 3f, 4f, 4f));
			this.AddSubview (panelBgImageView);
			var errorImageView = new UIImageView ();

			// Bounds is at the origin here, so the 26 point icon sits at x 142, centred at 155 in
			// the 311 point card.
			errorImageView.Frame = new CGRect(Bounds.X + 142f, Bounds.Y + 28f,26f,22f);
			errorImageView.Image = UIImage.FromBundle (ErrorIconImageForiPhone);
			AddSubview (errorImageView);
			UIButton actionButton = GaltatiaButtonExtensions.GaltatiaBlueButton (String.Empty, new CGSize (this.Frame.Width - 20f, 41f));
			float h = 41f;
			// Positions are derived from the frame set above: y = 166 - 10 - 41 = 115 and width
			// 311 - 20 = 291, leaving 10 point margins.
			actionButton.Frame = new CGRect (Bounds.X + 10f, Frame.Bottom - 10f - h, Frame.Width - 20f, h);
			actionButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19f);
			actionButton.SetTitle (Resources.GroceryResources.Try_Again, UIControlState.Normal);
			actionButton.TouchUpInside += handleActionButtonPressed;
			AddSubview (actionButton);
			var errorMessage = new UILabel ();
			// Starts 6 points below the icon (28 + 22 + 6 = 56) and spans the full width, with
			// centred text.
			errorMessage.Frame = new CGRect (Bounds.X, errorImageView.Frame.Bottom + 6f, Bounds.Width, 43f);
			errorMessage.Font = UIFontExtensions.HelveticaNeueRegularFont (16f);
			errorMessage.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			errorMessage.Text = Resources.GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
			errorMessage.TextAlignment = UITextAlignment.Center;
			errorMessage.Lines = 2;
			AddSubview (errorMessage);
			return this;
		}

		/// <summary>
		/// Builds the 311 by 125 book-a-slot card: icon, title, a two-line prompt and a Book a slot
		/// button pinned to the bottom.
		/// </summary>
		public UIView SetUpBookSlotCCView(EventHandler handleActionButtonPressed) 
		{
			this.Frame = new CGRect( 0f, 0f, 311f, 125f);
			var panelBgImageView = new UIImageView (new CGRect (0, 0, Frame.Width, Frame.Height));
			panelBgImageView.Image = UIImage.FromBundle (PanelWhitestretchableImage).CreateResizableImage (new UIEdgeInsets (3f, 3f, 4f, 4f));
			this.AddSubview (panelBgImageView);

			UIButton actionButton = GaltatiaButtonExtensions.GaltatiaBlueButton (String.Empty, new CGSize (this.Frame.Width - 20f, 41f));
			float h = 41f;
			// With a 125 point card the button's top is 125 - 10 - 41 = 74.
			actionButton.Frame = new CGRect (Bounds.X + 10f, Frame.Bottom - 10f - h, Frame.Width - 20f, h);
			actionButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19f);
			actionButton.SetTitle (Resources.GroceryResources.Book_a_slot, UIControlState.Normal);
			actionButton.TouchUpInside += handleActionButtonPressed;
			AddSubview (actionButton);

			var bookSlotIconImageView = new UIImageView (new CGRect (11f, 13f, 51f, 51f));
			bookSlotIconImageView.Image = UIImage.FromBundle (BookSlotIconImage);
			AddSubview (bookSlotIconImageView);
			// Text starts 13 points right of the icon, at 11 + 51 + 13 = 75.
			var labelTitle = new UILabel (new CGRect (bookSlotIconImageView.Frame.Right + 13f, 7f, 237f, 28f));
			labelTitle.Text = Resources.GroceryResources.DASHBOARD_BOOK_SLOT_TITLE_MESSAGE;
			labelTitle.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			labelTitle.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			AddSubview (labelTitle);

			var paragraphStyle = new NSMutableParagraphStyle ();
			paragraphStyle.LineSpacing = 2f;
			paragraphStyle.MaximumLineHeight = 13f;
			// The trailing -0.1 argument tightens letter spacing slightly so the prompt fits in
			// two 237 point lines.
			NSMutableAttributedString str = new NSMutableAttributedString (Grocery.Resources.GroceryResources.DASHBOARD_NO_SLOT_BOOKED_PROMPT, UIFontExtensions.HelveticaNeueRegularFont (13f), UIColorExtensions.GaltatiaTimeGrey (), null, null, paragraphStyle,NSLigatureType.Default,-0.1f);

			// Starts 9 points above the title's bottom edge (7 + 28 - 9 = 26), overlapping the
			// title frame's lower padding.
			var labelMsg1 = new UILabel (new CGRect (bookSlotIconImageView.Frame.Right + 13f, labelTitle.Frame.Bottom - 9f, 237f, 43f));
			labelMsg1.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
			labelMsg1.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			labelMsg1.Lines = 2;
			labelMsg1.AttributedText = str;
			AddSubview (labelMsg1);

			return this;
		}


		/// <summary>
		/// Starts the countdown to dateTime; needs timeLabel1 and timeLabel2 already assigned,
		/// since it moves them before any tick.
		/// </summary>
		void ShowTimer(DateTime? dateTime)
		{
			deviceDate = DateTime.Now;
			expiryTime = dateTime;

			var timeLeft = expiryTime - deviceDate;

			//Adjust the labels to fit in the middle if one day
			if (timeLeft.Value.TotalDays == 1) {
				this.timeLabel1.Frame = new CGRect (this.timeLabel1.Frame.X + 6, this.timeLabel1.Frame.Y, this.timeLabel1.Frame.Width, this.timeLabel1.Frame.Height);
				this.timeLabel2.Frame = new CGRect (this.timeLabel2.Frame.X - 6, this.timeLabel2.Frame.Y, this.timeLabel2.Frame.Width, this.timeLabel2.Frame.Height);
			} else if(timeLeft.Value.TotalDays > 1 && timeLeft.Value.TotalDays<10){
				this.timeLabel1.Frame = new CGRect (this.timeLabel1.Frame.X + 3, this.timeLabel1.Frame.Y, this.timeLabel1.Frame.Width, this.timeLabel1.Frame.Height);
				this.timeLabel2.Frame = new CGRect (this.timeLabel2.Frame.X-3, this.timeLabel2.Frame.Y, this.timeLabel2.Frame.Width, this.timeLabel2.Frame.Height);
			}
			// Only one timer per view: a repeat call while one runs just resets expiryTime, and an
			// expiry already past starts nothing, leaving the label at "00:00:00".
			if ( timer == null && timeLeft.Value.TotalMilliseconds > 0) 
			{ 				

				// Fires every second; the closure captures this view, so the timer keeps calling
				// back until it is invalidated.
				timer = NSTimer.CreateRepeatingScheduledTimer (1, (firedTimer) => {
					this.TimeChanged (null, null);
				});

			}

			if (timer != null)
				NSRunLoop.Main.AddTimer (timer, NSRunLoopMode.Default);

		}
		/// <summary>
		/// Recomputes the countdown text from expiryTime and the current clock; the unused
		/// arguments let it match a System.Timers Elapsed handler, and the timer passes nulls.
		/// </summary>
		private void TimeChanged(object sender, ElapsedEventArgs e)
		{
			string time = "00:00:00";

			var timeLeft = expiryTime - System.DateTime.Now;
			// Whole days switch to a day count: 2 days 3 hours shows "2 days", 1 day 5 hours shows
			// "1 day", and anything under a day shows hours, minutes and seconds such as
			// "23:59:59".
			if (timeLeft.Value.Days > 1) {
				time = timeLeft.Value.Days.ToString () + " days";  
			} else if (timeLeft.Value.Days == 1) {
				time = timeLeft.Value.Days.ToString () + " day";  
			} else {
				time = String.Format ("{0:D2}:{1:D2}:{2:D2}", timeLeft.Value.Hours, timeLeft.Value.Minutes, timeLeft.Value.Seconds);
			}

			// Once time runs out the timer is stopped and released, and the text is forced to
			// zeros so a negative remainder never shows.
			if (timeLeft.Value.TotalSeconds <= 0)
			{
				this.timer.Invalidate ();
				this.timer.Dispose ();
				this.timer = null;
				time = String.Format ("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
			}


			// The accessibility label joins all three texts, such as "You have 01:02:03 to
			// checkout and keep your slot", so screen readers hear the whole sentence from any of
			// the three labels.
			this.InvokeOnMainThread (() => {
				this.timeLabel.Text = time;
				var accessibilityvalue = timeLabel1.Text + " " + timeLabel.Text + " " + timeLabel2.Text;
				this.timeLabel1.AccessibilityLabel = accessibilityvalue;
				this.timeLabel.AccessibilityLabel = accessibilityvalue;
				this.timeLabel2.AccessibilityLabel = accessibilityvalue;
			});
		}

		/// <summary>
		/// Invalidating the timer here stops the repeating callback from touching this view's
		/// labels after disposal.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) 
			{
				this.RemoveAllSubViews ();

				if (this.timer != null) 
				{
					this.timer.Invalidate ();
					this.timer.Dispose();
					this.timer = null;
				}
			}

			base.Dispose (disposing);
		}
	}
}
