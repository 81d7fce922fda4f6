/*
 * A table cell, loaded from a nib, that shows a surcharge message with an information icon and an
 * arrow. Callers get an instance from Create, call Initialize to style it and attach the tap
 * handler, and then call UpdateSurchargeMessage to set the text, which also becomes the cell's
 * accessibility label.
 */
using System;
using Foundation;
 
using GaltatiaUI = Galtatia.iOS.UI;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.Utils;
using Grocery.Common.Fonts;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	public partial class SurchargeViewCell : UITableViewCell
	{
		public static readonly NSString Key = new NSString ("SurchargeViewCell");
		public static readonly UINib Nib = UINib.FromName ("SurchargeViewCell", NSBundle.MainBundle);

        const string SlingShotInformationIconPath = @"Images/Basket/icon_slingshot_information.png";
        const string RightArrowIconPath = @"Images/Basket/arrow_right.png";

		public SurchargeViewCell (IntPtr handle) : base (handle)
		{
		}

		public static SurchargeViewCell Create ()
		{
			// Takes the first top-level object in the nib; the cast throws if that object is not a
			// SurchargeViewCell.
			return (SurchargeViewCell)Nib.Instantiate (null, null) [0];
        }

        public void Initialize (UIColor backgroundColor, EventHandler handler)
        {
            surchargeMessage.Font = GaltatiaUI.UIFontExtensions.HelveticaNeueMediumFont(11.0f);
			surchargeMessage.TextColor = GaltatiaUI.UIColorExtensions.GaltatiaBlue ();

			iconSlingShotImage.Image = UIImage.FromBundle (SlingShotInformationIconPath);
			rightArrow.Image = UIImage.FromBundle (RightArrowIconPath);
			BackgroundColor = backgroundColor;
            // Each call to Initialize adds one more subscription to the button, so handlers
            // accumulate if it is called more than once on the same cell.
            this.surchargeInfoButton.TouchUpInside += handler;
			AddAccessibilityIDs ();
        }

        public void UpdateSurchargeMessage (string message)
        {
			surchargeMessage.Text = message;
			AccessibilityLabel = surchargeMessage.Text;
		}

		void AddAccessibilityIDs ()
		{
			surchargeInfoButton.SetAccessibilityId ("sling_shot_lay");
		}
    }
}
