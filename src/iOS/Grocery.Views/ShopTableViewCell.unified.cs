/*
 * Table cell built from a nib that shows one shop navigation entry over a fixed panel background,
 * with an optional chevron at the right. Create loads it from the nib, Initialise sets the chevron
 * image once the outlets are connected, and UpdateCell sets text, colours, font and the label
 * width for each use.
 */
using System;
using System.Drawing;
using Foundation;
using UIKit;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	[Register("ShopTableViewCell")]
	public class ShopTableViewCell : UITableViewCell
	{
		public static readonly UINib Nib = UINib.FromName("ShopTableViewCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("ShopTableViewCell");

		/// <summary>
		/// Each cell owns one background image view, which every UpdateCell assigns again.
		/// </summary>
		private UIImageView normalNavBackground = new UIImageView (UIImage.FromFile ("Images/ShopNavigation/shop_nav_panel_default.png"));

		[Outlet]
		private UIImageView chevronImage { get; set; }

		[Outlet]
		private UILabel textLabel { get; set; }

		public ShopTableViewCell (IntPtr handle) : base (handle)
		{
		}

		public static ShopTableViewCell Create ()
		{
			// Relies on the cell being the first top-level object in the nib.
			return (ShopTableViewCell)Nib.Instantiate (null, null) [0];
		}

		public void Initialise()
		{
            chevronImage.Image = UIImage.FromBundle("Images/Dashboard/blue_arrow.png");
		}

		public void UpdateCell(string text, bool superDepartment, bool showChevron)
        {
            // The label is narrower when the chevron shows so the text does not run under it: 230
            // against 260 points wide on iPad, and 250 against 270 on other devices.
            if (showChevron)
            {
                chevronImage.Hidden = false;

                if (iOSUtils.IsiPad)
                    textLabel.Frame = new RectangleF(25, 10, 230, 25);
                else
                    textLabel.Frame = new RectangleF(25, 10, 250, 25);
            }
            else
            {
                chevronImage.Hidden = true;

                if (iOSUtils.IsiPad)
                    textLabel.Frame = new RectangleF(25, 10, 260, 25);
                else
                    textLabel.Frame = new RectangleF(25, 10, 270, 25);
            }
			textLabel.SetAccessibilityId ("grid_item");

			textLabel.Text = text;
			// The same image view is set each time, so a reused cell keeps the panel look.
			BackgroundView = normalNavBackground;
			textLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
            textLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();

			textLabel.Font = UIFontExtensions.HelveticaNeueFont (16);
		}

		private void ReleaseDesignerOutlets()
		{
			if (textLabel != null) {
				textLabel.Dispose ();
				textLabel = null;
			}

			if (chevronImage != null) {
				chevronImage.Dispose ();
				chevronImage = null;
			}
		}
	}
}
