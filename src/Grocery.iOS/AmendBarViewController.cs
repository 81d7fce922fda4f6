/*
 * Builds the bar shown while an order is being amended. The bar has cancel and save buttons, a
 * "making changes" label, and a spinner. ViewDidLoad builds these views and starts the spinner.
 * Outside callers then end the loading state with UpdateMessageOnChosenSlotUpdate, which shows a
 * save-by deadline text, or with UpdateAmendBarWithErrorState, which shows an error icon. They
 * gate saving through EnableSaveButton. Cancel and save each open an alert, and the tapped button
 * index decides what happens next: cancelling the amend, or starting checkout with a coupons flag
 * set on the checkout controller.
 */
using System;
using System.Drawing;
using Foundation;
using UIKit;
using CoreText;
using ZXing.Mobile;
using CoreAnimation;
using CoreGraphics;
using System.Globalization;

using Grocery.Common;

using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
	[Register ("AmendBarViewController")]
	public class AmendBarViewController : UIViewController
	{

		#region Constant
		/// <summary>
		/// Both buttons use this size. With x positions 10 and 165, a width of 145 leaves a 10
		/// point gap between them (10 + 145 = 155, then 165 - 155 = 10).
		/// </summary>
		private readonly CGSize ButtonSize = new CGSize(145f,30f);
		#endregion

		#region Constructor
		/// <summary>
		/// The view is loaded from the nib named AmendBarViewController, which also supplies the
		/// two outlets declared at the bottom.
		/// </summary>
		public AmendBarViewController () : base ("AmendBarViewController", null)
		{
		}
		#endregion

		#region Properties
		UIButton cancelButton;	
		UIButton saveButton;
		GaltatiaActivityView activityView;
		UIImageView errorImageView;
		CATextLayer textLayer;
		#endregion

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			var image = UIImage.FromBundle ("Images/Amend_mode/amend_mode_1_line.png");
			// The cap inset is 5 at the top only, so the top 5 points keep their shape while the
			// rest of the image stretches.
			backGroundImageView.Image = image.CreateResizableImage (new UIEdgeInsets (5, 0, 0, 0));

            cancelButton = GroceryResources.AVOCADO__AMEND_CANCEL_CHANGES.GaltatiaGreyButton(ButtonSize);
            cancelButton.Frame = new CGRect (10, 31, cancelButton.Frame.Width, cancelButton.Frame.Height);
			cancelButton.TouchUpInside += HandleCancelButtonPressed;
			View.AddSubview (cancelButton);

            saveButton = GroceryResources.AVOCADO__AMEND_SAVE_CHANGES.GaltatiaBlueButton(ButtonSize);
            saveButton.Frame = new CGRect (165, 31, saveButton.Frame.Width, saveButton.Frame.Height);
			saveButton.TouchUpInside += HandleSaveButtonPressed;
			View.AddSubview (saveButton);
			
			makingChangesLabel.Text = GroceryResources.AVOCADO__AMEND_MAKING_CHANGES;
			makingChangesLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(14f);
			makingChangesLabel.TextColor = UIColorExtensions.GaltatiaRed ();
			// SizeToFit shrinks the label to its text, and its right edge later sets where the
			// deadline text layer starts.
			makingChangesLabel.SizeToFit ();
			
			activityView = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			// Half the width is used as the offset on both axes, so the spinner is centred
			// vertically only when it is square.
			var activityViewFrameOffset = (nfloat)(activityView.Frame.Size.Width / 2);
			// Centres the spinner horizontally in the view and vertically on the making-changes
			// label.
			activityView.Frame = new CGRect (this.View.Center.X - activityViewFrameOffset, makingChangesLabel.Center.Y - activityViewFrameOffset, activityView.Frame.Size.Width, activityView.Frame.Size.Height);
			View.AddSubview (activityView);

			errorImageView = new UIImageView (UIImage.FromBundle ("Images/LoaderError/general_error_small.png"));
			// The error icon shares the spinner's centre so it can take the spinner's place in the
			// error state.
			errorImageView.Center = activityView.Center;
			View.AddSubview (errorImageView);
			errorImageView.Hidden = true;

			AddAccessibilityIDs ();

			// The spinner keeps running until one of the two update methods stops and hides it.
			activityView.StartAnimating ();
		}

		private void HandleCancelButtonPressed (object sender, EventArgs e)
		{
			// "No" is the cancel button at index 0 and "Yes" is the other button at index 1, which
			// CancelConfirmation checks.
			UIAlertView alertView = new UIAlertView(String.Empty , GroceryResources.AVOCADO_CANCEL_AMEND_ORDER_MESSAGE, null, GroceryResources.NO, GroceryResources.YES);
			alertView.Clicked += CancelConfirmation;
			alertView.Show ();
		}

		private void CancelConfirmation (object sender, UIButtonEventArgs e)
		{
			
			// Only index 1 ("Yes") cancels the amend. Any other button closes the alert with
			// nothing done.
			if (e.ButtonIndex == 1) {
				GroceryIOC.Resolve<IAnalyticsController> ().SetAmendOpertionType (AmendOpertionType.AmendCancel);
				GroceryIOC.Resolve<IGroceryController> ().CancelAmendOrder();
				
			}
		}
		
		public void EnableSaveButton(Boolean enable)
		{
			saveButton.Enabled = enable;
		}
		
		private void HandleSaveButtonPressed (object sender, EventArgs e)
		{
			var basket = GroceryIOC.Resolve<IBasketController>().Basket();
			string message = GroceryResources.AVOCADO_SAVE_AMEND_ORDER_MESSAGE;
			if (basket != null)
			{
				// Appends the basket's guide price on a new line. When the basket is null, only
				// the base message is shown.
				message = message + "\n" +
					GroceryResources.AVOCADO_SAVE_NEW_VALUE_MESSAGE + 
					GroceryFormatter.FormatCurrency(basket.BasketGuidePrice);
			}

			UIAlertView alertView = null ;
			
			// When the coupons option is on, a third button is added at index 2, which
			// SaveConfirmation reads as a request to amend coupons.
			if(GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.AmendCouponsActive)){
				alertView = new UIAlertView(String.Empty, message, null, GroceryResources.YES, GroceryResources.NO, GroceryResources.AmendCouponsLabel);
			}else{
				alertView = new UIAlertView(String.Empty, message, null, GroceryResources.YES, GroceryResources.NO);
			}
			
			alertView.Clicked += SaveConfirmation;
			alertView.Show ();
		}

		private void SaveConfirmation (object sender, UIButtonEventArgs e)
		{
			var checkoutController = GroceryIOC.Resolve<ICheckoutController>();
			// Resets the flag to false on every answer so that an earlier coupons choice does not
			// carry over. Only index 2 sets it back to true.
			checkoutController.SetAmendCoupons(false);
			
			if(e.ButtonIndex == 2){
				checkoutController.SetAmendCoupons(true);
			}
			
			// Index 1 is "No". Index 0 ("Yes") and index 2 (coupons) both record the save in
			// analytics and then start checkout.
			if (e.ButtonIndex != 1) {
				GroceryIOC.Resolve<IAnalyticsController> ().SetAmendOpertionType (AmendOpertionType.AmendSave);
				GroceryIOC.Resolve<IGroceryController> ().ExecuteControlAction(GroceryControlAction.InitiateCheckout);
				
			}
		}

		public void UpdateMessageOnChosenSlotUpdate()
		{
			// Clears any error icon left from an earlier call to UpdateAmendBarWithErrorState.
			errorImageView.Hidden = true;

			// The layer is created once and reused. On later calls it is removed before being
			// re-added below, so it is never attached twice.
			if (textLayer == null) {
				textLayer = new CoreAnimation.CATextLayer ();
			} 
			else {
			textLayer.RemoveFromSuperLayer ();
			}
			// Spans from the label's right edge to x = 320, shifted 2 points down. For example, a
			// label ending at 120 gives a width of 200.
			textLayer.Frame = new CGRect (this.makingChangesLabel.Frame.Right, this.makingChangesLabel.Frame.Top + 2, 320 - this.makingChangesLabel.Frame.Right, this.makingChangesLabel.Frame.Height);
			textLayer.ZPosition = 0f;
			textLayer.ContentsScale = UIScreen.MainScreen.Scale;

			CoreText.CTStringAttributes deliveryDetailsFont = new CoreText.CTStringAttributes();
            // The font name comes from a 13 point UIFont, but the CTFont is built at size 14.
            deliveryDetailsFont.Font = new CoreText.CTFont(UIFontExtensions.HelveticaNeueRegularFont(13).Name, 14);
			deliveryDetailsFont.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

			CoreText.CTStringAttributes deliveryDetailsFontBold = new CoreText.CTStringAttributes();
            deliveryDetailsFontBold.Font = new CoreText.CTFont(UIFontExtensions.HelveticaNeueBoldFont(13).Name, 14);
			deliveryDetailsFontBold.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

			CoreText.CTStringAttributes middleStringDetailsFont = new CoreText.CTStringAttributes();
            middleStringDetailsFont.Font = new CoreText.CTFont(UIFontExtensions.HelveticaNeueRegularFont(13).Name, 14);
			middleStringDetailsFont.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

			CoreText.CTStringAttributes middleStringDetailsFontBold = new CoreText.CTStringAttributes();
            middleStringDetailsFontBold.Font = new CoreText.CTFont(UIFontExtensions.HelveticaNeueBoldFont(13).Name, 14);
			middleStringDetailsFontBold.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

			var deliveryFirstPiece = new NSMutableAttributedString(GroceryResources.SaveBy + " ",deliveryDetailsFont);
			// This piece and the bold piece below format the same change-before date: first as a
			// 24-hour time, then as weekday, day and month, in the current culture.
			var deliveryDateBold = new NSMutableAttributedString(GroceryIOC.Resolve<ISlotController>().AmendModechangeBeforeDate().ToString("H:mm", CultureInfo.CurrentCulture), deliveryDetailsFontBold);
			var deliverymiddlePiece = new NSMutableAttributedString(" " + GroceryResources.OrderDeliveryInformationDelimeter + " ",middleStringDetailsFont);
			var deliveryTimeSlotBold = new NSMutableAttributedString(GroceryIOC.Resolve<ISlotController>().AmendModechangeBeforeDate().ToString("ddd d MMM", CultureInfo.CurrentCulture), middleStringDetailsFontBold);

			deliveryFirstPiece.Append (deliveryDateBold);
			deliveryFirstPiece.Append (deliverymiddlePiece);
			deliveryFirstPiece.Append (deliveryTimeSlotBold);
			textLayer.AttributedString = deliveryFirstPiece;
			// The text is drawn on the background image view's layer, not on View's own layer.
			this.backGroundImageView.Layer.AddSublayer (textLayer);
			activityView.StopAnimating ();
			activityView.Hidden = true;
		}

		public void UpdateAmendBarWithErrorState()
		{
			// Ends loading by swapping the spinner for the error icon. A later call to
			// UpdateMessageOnChosenSlotUpdate hides the icon again.
			activityView.StopAnimating ();
			activityView.Hidden = true;
			errorImageView.Hidden = false;
		}

		private void AddAccessibilityIDs()
		{
			cancelButton.SetAccessibilityId ("cancelAmend");			
			saveButton.SetAccessibilityId ("saveAmend");
		}

		[Outlet]
		UIImageView backGroundImageView { get; set; }

		[Outlet]
		UILabel makingChangesLabel { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (backGroundImageView != null) {
				backGroundImageView.Dispose ();
				backGroundImageView = null;
			}

			if (makingChangesLabel != null) {
				makingChangesLabel.Dispose ();
				makingChangesLabel = null;
			}
		}
	}
}
