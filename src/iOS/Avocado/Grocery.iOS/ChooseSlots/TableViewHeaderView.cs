/*
 * Builds a fixed-size section header: a grey stretchable background image, a bold title label and,
 * optionally, a regular-weight detail label placed just after the title. The constructors only
 * store the title, colours, size and vertical offset; no subviews exist until Initialise is
 * called, which uses those values to create and add them.
 */
using System;
using System.Drawing;

using UIKit;
using CoreGraphics;
using Foundation;
using CoreText;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
namespace Grocery.iOS
{
	public class TableViewHeaderView : UIView
	{
		private const float LabelOffset = 10;
        private const float HeaderFontSize = 13f;
        /// <summary>
        /// Default header size, used by the first two constructors.
        /// </summary>
        private static readonly CGSize HeaderViewSize = new CGSize(320, 34);
        private UIColor defaultColour = null;
		private string headerTitle; 
        private string headerDetail = "";
        private UIColor detailColour = null;
        private CGSize headerSize;
        /// <summary>
        /// Vertical offset for both labels; the detail constructor sets it to -1, every other
        /// constructor leaves it at 0.
        /// </summary>
        private float labelyOffset = 0;

        public TableViewHeaderView(string headerTitle) : base(new CGRect(new CGPoint(0,0), HeaderViewSize))
		{
			this.headerTitle = headerTitle; 
			this.defaultColour = UIColorExtensions.GaltatiaDarkGrey (); 
            headerSize = TableViewHeaderView.HeaderViewSize;
		}
        public TableViewHeaderView(string headerTitle, UIColor headerTitleColour) : base(new CGRect(new CGPoint(0,0), HeaderViewSize))
        {
            this.headerTitle = headerTitle; 
            this.defaultColour = headerTitleColour; 
            headerSize = TableViewHeaderView.HeaderViewSize;
        }
        public TableViewHeaderView(string headerTitle, UIColor headerTitleColour, CGSize size) : base(new CGRect(new CGPoint(0,0), size))
        {
            this.headerTitle = headerTitle; 
            this.defaultColour = headerTitleColour; 
            headerSize = size;
        }
        
        public TableViewHeaderView(string headerTitle, UIColor headerTitleColour, string headerDetail, UIColor headerDetailColour, CGSize size) : base(new CGRect(new CGPoint(0,0), size))
        {
            this.headerTitle = headerTitle; 
            this.defaultColour = headerTitleColour; 
            headerSize = size;
            this.headerDetail = headerDetail;
            this.detailColour = headerDetailColour; 
            // Moves both labels up by one point when a detail string is shown alongside the title.
            this.labelyOffset = -1;
        }
        
		public void Initialise()
		{
			this.BackgroundColor = UIColor.Clear;
            UIImageView backgroundImageView = null;
            if (iOSUtils.IsiPad) {
				// The background is stretchable; on iPad a 1-point border is kept unstretched,
				// elsewhere the whole image stretches.
				backgroundImageView = new UIImageView (UIImage.FromBundle ("Images/BookASlot/background_non_selectable_grey.png").CreateResizableImage (new UIEdgeInsets (1, 1, 1, 1)));
			} else {
                backgroundImageView = new UIImageView (UIImage.FromBundle ("Images/BookASlot/background_non_selectable_grey.png").CreateResizableImage (new UIEdgeInsets (0, 0, 0, 0)));
				
            }

            // With an empty header size the image view keeps the frame it got from its image.
            if (headerSize != CGSize.Empty) {
                backgroundImageView.Frame = new CGRect(new CGPoint(0,0), headerSize);
            }
            this.AddSubview (backgroundImageView);

            // The title starts 10 points from the left and spans the remaining width and the full
            // height, so UILabel centres it vertically.
            UILabel headerLabel = new UILabel (new CGRect((nfloat)LabelOffset,(nfloat)labelyOffset, Frame.Width-(nfloat)LabelOffset, Frame.Height));
			
            headerLabel.BackgroundColor = UIColor.Clear;
			headerLabel.Text = headerTitle;
            headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(HeaderFontSize);
			headerLabel.TextColor = defaultColour;

			headerLabel.TextAlignment = UITextAlignment.Left;
			this.AddSubview (headerLabel);

            // An empty detail string, the default, means no detail label is added.
            if (headerDetail != "") {
                // The detail label starts 15 points after the measured title width; a title 80
                // points wide puts it at x = 95, and in a 320-point header it is 225 points wide.
                nfloat offset = StringHelpers.SizeWithoutBounds(headerLabel.Text, headerLabel.Font).Width + 15;
                float labelVerticalOffset = 0;
                // Extra vertical nudge by major iOS version and screen type; any version other
                // than 6, 7 or 8 gets 0. Together with labelyOffset this gives, for example, 1 +
                // (-1) = 0 on a non-retina iOS 7 device using the detail constructor.
                switch ((int)AppDelegate.Instance().IOSVersion) {
                case 6:
                    labelVerticalOffset = 0;
                    if (iOSUtils.IsRetina) labelVerticalOffset = 0.5F;
                    break;
                case 7:
                case 8:     
                    labelVerticalOffset = 1;
                    if (iOSUtils.IsRetina) labelVerticalOffset = 0;
                    break;
                }
                labelVerticalOffset += labelyOffset;
                UILabel detailLabel = new UILabel(new CGRect(offset, labelVerticalOffset, Frame.Width-offset, Frame.Height));
                
                detailLabel.BackgroundColor = UIColor.Clear;
                detailLabel.Text = headerDetail;
                detailLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(HeaderFontSize);
                detailLabel.TextColor = detailColour;
                
                detailLabel.TextAlignment = UITextAlignment.Left;
                this.AddSubview (detailLabel);
            }
		}
	}
}
