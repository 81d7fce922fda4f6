/*
 * Shows a panel asking iPad users to switch to a separate iPad app. When the view loads, it writes
 * a user-defaults flag saying the banner has been shown, styles the outlet views, and builds a
 * download button inside the panel. Taps on the download and close buttons are passed to the
 * delegate given to the constructor, so this controller never dismisses itself.
 */
using System.Drawing;

using Foundation;
using UIKit;
using CoreGraphics;
using Galtatia.iOS.UI ;
using Grocery.Resources;

namespace Grocery.iOS
{
	public partial class MoveiPadUsersToiPadAppViewController : UIViewController
	{
		private IMoveiPadUsersDelegate moveiPadUsersDelegate;

		public MoveiPadUsersToiPadAppViewController (IMoveiPadUsersDelegate inMoveiPadUsersDelegate) : base ("MoveiPadUsersToiPadAppViewController", null)
		{
			if (inMoveiPadUsersDelegate != null)
				moveiPadUsersDelegate = inMoveiPadUsersDelegate;


		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();

		}

		#region View lifecycle

		/// <summary>
		/// set the flag that banner has been shown to iPhone
		/// users,which on opening of the app does not shows banner.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// The flag is written as soon as the view loads, before the user taps anything.
			NSUserDefaults.StandardUserDefaults.SetBool (true, "iPad_Banner_Shown_Already");

			// Perform any additional setup after loading the view, typically from a nib.
			iPadAppImage.Image=UIImage.FromBundle("Images/Dashboard/img_iPad.png");

			aNewRibbon.Image=UIImage.FromBundle("Images/Dashboard/new_large_ribbon.png");

			crossButton.SetBackgroundImage(UIImage.FromBundle("Images/Dashboard/icon_close.png"),UIControlState.Normal);

			crossButton.SetAccessibilityId("close_btn");

			moveToiPadLabel.Font = UIFontExtensions.GaltatiaBoldFont(21f);
			// The text colour is built from the components 120, 160 and 0.
			moveToiPadLabel.TextColor = UIColorExtensions.CreateColor(120.0f, 160.0f, 0.0f);
			moveToiPadLabel.Text = "Switch to the new iPad";
			moveToiPadLabel.Lines = 2;

			moveToiPadLabelLineTwo.Font = UIFontExtensions.GaltatiaBoldFont(21f);
			moveToiPadLabelLineTwo.TextColor = UIColorExtensions.CreateColor(120.0f, 160.0f, 0.0f);
			moveToiPadLabelLineTwo.Text = "groceries app";
			moveToiPadLabelLineTwo.Lines = 2;

			// The button is sized 297 by 31 and placed at (7, 215). These coordinates are inside
			// moveView, because the button is added to moveView below and not to the root view.
			UIButton DownloadiPadAppButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton (GroceryResources.Download_iPad_App, new CGSize (297, 31));			
			CGRect DownloadiPadAppButtonFrame = DownloadiPadAppButton.Frame;
			DownloadiPadAppButtonFrame.X = 7;
			DownloadiPadAppButtonFrame.Y = 215;
            DownloadiPadAppButton.Frame = DownloadiPadAppButtonFrame;
            DownloadiPadAppButton.TouchUpInside += (s, e) =>
            {
                this.moveiPadUsersDelegate.DownloadNowButtonPressed();
            };

            DownloadiPadAppButton.SetAccessibilityId("download_btn");

			// The 3-point insets keep the panel image's edges from stretching as the image view
			// resizes; only the centre stretches.
			moveView.Image=UIImage.FromBundle("Images/Basket/panel_white_stretchable.png").CreateResizableImage(new UIEdgeInsets(3,3,3,3));
				
			// The clear background lets the presenting screen show around the white panel.
			this.View.BackgroundColor=UIColor.Clear;

            crossButton.TouchUpInside += (s, e) =>
            {
                this.moveiPadUsersDelegate.CrossButtonPressed();
            };
			
			moveView.AddSubview(DownloadiPadAppButton);
		}
		#endregion

}
}
