/*
 * Sets up a designer-backed row that, when tapped, asks the user to confirm leaving the app and
 * then launches the digital coupon app. Initialise fills the outlet images and attaches the tap
 * recogniser. Each tap builds a new alert, and AlertViewClicked reacts only to the OK button.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using Grocery.Resources;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	[Register ("ClubcardAppView")]
	public class ClubcardAppView : UIView
	{
		public ClubcardAppView (IntPtr handle) : base (handle)
		{
		}

		const string kBGImagePath = "Images/Clubcard/white_background_strachable.png";
		const string kIconImagePath = "Images/Clubcard/clubcard_icon.png";

		public void Initialise ()
		{
			UITapGestureRecognizer tapRecogniserForCuubcardApp;

			// The insets are top 2, left 2, bottom 5, right 5. Those edges keep their size and the
			// middle stretches to fill the view.
			UIImage bgImage = UIImage.FromBundle (kBGImagePath).
				CreateResizableImage (new UIEdgeInsets (2, 2, 5, 5));
			bgImageView.Image = bgImage;
			iconImageView.Image = UIImage.FromBundle (kIconImagePath);
			// Each call to Initialise adds another recogniser to the background image, so it
			// should run once after the outlets are connected.
			tapRecogniserForCuubcardApp = new UITapGestureRecognizer ();
			tapRecogniserForCuubcardApp.AddTarget (() => {
				CreateAlertView (tapRecogniserForCuubcardApp);
			});
			bgImageView.AddGestureRecognizer (tapRecogniserForCuubcardApp);
			// Image views ignore touches by default, so the tap recogniser only fires once this is
			// enabled.
			bgImageView.UserInteractionEnabled = true;

			// On iPad only the arrow's x moves, to 352. Its y, width and height stay as the nib
			// laid them out.
			if (iOSUtils.IsiPad)
        		arrowImageView.Frame = new CGRect (352, arrowImageView.Frame.Y, arrowImageView.Frame.Width, arrowImageView.Frame.Height);
		}

		protected void CreateAlertView (UIGestureRecognizer sender)
		{
			// For UIAlertView the cancel button is index 0 and the first other button, OK, is
			// index 1. AlertViewClicked relies on that order.
			UIAlertView alertViewInstance = new UIAlertView (String.Empty, 
				GroceryResources.LHN_Alert_Message_leaving_the_App, 
				null, GroceryResources.Cancel,
				new string[] { GroceryResources.OK });
			alertViewInstance.Show ();
			alertViewInstance.Clicked += AlertViewClicked;
		}

		protected virtual void AlertViewClicked (object alertView, UIButtonEventArgs b)
		{
			// Only OK launches the other app; Cancel just dismisses the alert.
			if (b.ButtonIndex == 1) {
				GaltatiaAppLauncher.LaunchApp (EGaltatiaApps.eGaltatiaDigitalCoupon);
			}

		}

		[Outlet]
		UIImageView arrowImageView { get; set; }

		[Outlet]
		UIImageView bgImageView { get; set; }

		[Outlet]
		UIImageView iconImageView { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears the reference, so a second call does
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (arrowImageView != null) {
				arrowImageView.Dispose ();
				arrowImageView = null;
			}
			if (bgImageView != null) {
				bgImageView.Dispose ();
				bgImageView = null;
			}
			if (iconImageView != null) {
				iconImageView.Dispose ();
				iconImageView = null;
			}
		}
	}
}
