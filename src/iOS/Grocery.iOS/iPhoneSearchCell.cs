/*
 * Builds a search-result table cell in code with a 30-point icon, a caption and a one-point
 * separator line. UpdateCell sets the icon and caption, and LayoutSubviews places them again on
 * every layout pass.
 */
using Foundation;
using UIKit;
using CoreGraphics;
using System.Drawing;
using Galtatia.iOS.UI;


namespace Grocery.iOS
{
    public class iPhoneSearchCell : UITableViewCell
    {
        private UILabel headingLabel;
        UIImageView imageView;

        public iPhoneSearchCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
        {
            SelectionStyle = UITableViewCellSelectionStyle.Gray;
            // Grey selection shows SelectedBackgroundView set below, while the content view itself
            // stays white.
            ContentView.BackgroundColor = UIColor.White;

            imageView = new UIImageView();

            headingLabel = new UILabel(){
                BackgroundColor = UIColor.Clear,
                Font = UIFontExtensions.HelveticaNeueRegularFont(16f),
                TextColor = UIColorExtensions.GaltatiaTextBlue(),
                HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour()
            };

            BackgroundView = new UIImageView(UIImage.FromBundle("Images/Search/nav_panel_default.png"));
            SelectedBackgroundView = new UIImageView(UIImage.FromBundle ("Images/ShopNavigation/shop_nav_panel_onstate.png"));
			// The separator's frame is computed once from the content view's size at construction.
			// It is not moved in LayoutSubviews, so it keeps that first position and width, 60
			// points wider than the bounds.
			var separator = new UIView (new CGRect (0f, ContentView.Frame.Size.Height - 1, ContentView.Bounds.Width + 60, 1));
			separator.BackgroundColor = UIColorExtensions.GaltatiaDisabledGrey ();

            ContentView.Add (headingLabel);
            ContentView.Add (imageView);
            ContentView.Add (separator);
        }

        public void UpdateCell(UIImage image, string caption){
            imageView.Image = image;
            headingLabel.Text = caption;
        }

        public override void LayoutSubviews ()
        {
            base.LayoutSubviews ();

            imageView.Frame = new CGRect(5, 7, 30, 30);
            // Starting at x = 40, with width equal to the bounds minus 63, the label ends 23
            // points short of the right edge. For a 320-point width it spans x 40 to 297.
            headingLabel.Frame = new CGRect (40, 9, ContentView.Bounds.Width - 63, 25);
        }
    }
}
