/*
 * Shows two customer service phone numbers as tappable buttons, with a header and a detail line
 * for each, inside a modal sized as a popover. ViewDidLoad hooks up the button handlers and then
 * calls UpdateContentProperties, which fills every outlet with resource text, fonts and colours.
 * Tapping either button records a tracking event and then dials whatever text the button shows, so
 * the number dialled is exactly the resource string set as its title. ReleaseDesignerOutlets
 * disposes the outlets and sets them to null.
 */
using System;
using System.Drawing;
using Foundation;
using UIKit;
using Galtatia.iOS.Utils;
using Galtatia.iOS.Resources;
using Galtatia.iOS.UI;
using Galtatia.Common.Managers;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
    [Register("CustomerServicesViewController")]
	public class CustomerServicesViewController : GaltatiaModalViewController
    {
        [Outlet]
        private UILabel landlineBody { get; set; }

        [Outlet]
        private UIButton landlineButton { get; set; }

        [Outlet]
        private UILabel landlineHeader { get; set; }

        [Outlet]
        private UILabel mainHeader { get; set; }

        [Outlet]
        private UILabel mobileBody { get; set; }

        [Outlet]
        private UIButton mobileButton { get; set; }

        [Outlet]
        private UILabel mobileHeader { get; set; }

        /// <summary>
        /// The view loads from the nib named "CustomerServicesViewController" and asks for a
        /// preferred popover size of 442 by 447 points.
        /// </summary>
        public CustomerServicesViewController() : base("CustomerServicesViewController", null)
        {
			SetPreferedPopoverSize(new CoreGraphics.CGSize(442, 447));
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

			Title = CommonResources.CustomerServices_Title;
            this.View.BackgroundColor = UIColor.White;

			// The handlers are attached before UpdateContentProperties runs, and that method only
			// sets text and styling, so calling it again does not add a second handler.
			landlineButton.TouchUpInside += LandlineClicked;
			mobileButton.TouchUpInside += MobileClicked;

			UpdateContentProperties();
        }

		/// <summary>
		/// Can be called again to refresh the texts from CommonResources; the headers use size 16,
		/// the numbers size 22 in blue, and the detail lines size 12 light grey.
		/// </summary>
		public void UpdateContentProperties()
		{
			mainHeader.Text = CommonResources.CustomerServices_Header_Main;
			mobileHeader.Text = CommonResources.CustomerServices_Header1;
			landlineHeader.Text = CommonResources.CustomerServices_Header2;


			mainHeader.Font = UIFontExtensions.HelveticaNeueFont(16);
			mobileHeader.Font = UIFontExtensions.HelveticaNeueFont(16);
			landlineHeader.Font = UIFontExtensions.HelveticaNeueFont(16);


			// The mobile button shows CustomerServices_Number1 and the landline button Number2;
			// the same pairing holds for the detail strings below.
			var attributedString1 = new NSMutableAttributedString(CommonResources.CustomerServices_Number1, UIFontExtensions.HelveticaNeueFont(22), UIColorExtensions.GaltatiaTextBlue());
			var attributedString2 = new NSMutableAttributedString(CommonResources.CustomerServices_Number2, UIFontExtensions.HelveticaNeueFont(22), UIColorExtensions.GaltatiaTextBlue());

			// The same attributed title is set for Normal and Highlighted, so the number does not
			// change or lose its styling while the button is pressed.
			mobileButton.SetAttributedTitle(attributedString1, UIControlState.Normal);
			mobileButton.SetAttributedTitle(attributedString1, UIControlState.Highlighted);
			landlineButton.SetAttributedTitle(attributedString2, UIControlState.Normal);
			landlineButton.SetAttributedTitle(attributedString2, UIControlState.Highlighted);

			var mobileDetail = new NSMutableAttributedString(CommonResources.CustomerServices_Detail1, UIFontExtensions.HelveticaNeueLight(12), UIColorExtensions.GaltatiaDarkGrey());
			var landLineDetail = new NSMutableAttributedString(CommonResources.CustomerServices_Detail2, UIFontExtensions.HelveticaNeueLight(12), UIColorExtensions.GaltatiaDarkGrey());

			mobileBody.AttributedText = mobileDetail;
			landlineBody.AttributedText = landLineDetail;

		}

		/// <summary>
		/// The tracking call runs before dialling, so the event is recorded even if the call cannot
		/// be made; the number comes from the title text of the button that sent the event.
		/// </summary>
		private void LandlineClicked(object obj, EventArgs args)
		{
            UserIdentityManager.Instance().RegistrationTracking.TrackDialCustomerServices();
			UIButton button = obj as UIButton;
			iOSUtils.MakeCallToNumber(button.TitleLabel.Text);
		}

		private void MobileClicked(object obj, EventArgs args)
		{
            UserIdentityManager.Instance().RegistrationTracking.TrackDialCustomerServices();
			UIButton button = obj as UIButton;
			iOSUtils.MakeCallToNumber(button.TitleLabel.Text);
		}

		/// <summary>
		/// Each outlet is disposed and then set to null, and the null checks make a second call do
		/// nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (mainHeader != null)
			{
				mainHeader.Dispose();
				mainHeader = null;
			}

			if (mobileHeader != null)
			{
				mobileHeader.Dispose();
				mobileHeader = null;
			}

			if (mobileBody != null)
			{
				mobileBody.Dispose();
				mobileBody = null;
			}

			if (mobileButton != null)
			{
				mobileButton.Dispose();
				mobileButton = null;
			}

			if (landlineHeader != null)
			{
				landlineHeader.Dispose();
				landlineHeader = null;
			}

			if (landlineBody != null)
			{
				landlineBody.Dispose();
				landlineBody = null;
			}

			if (landlineButton != null)
			{
				landlineButton.Dispose();
				landlineButton = null;
			}
		}
	}
}
