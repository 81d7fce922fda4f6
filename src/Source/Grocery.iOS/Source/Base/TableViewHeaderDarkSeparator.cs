using System;
using Foundation;
using UIKit;
using CoreGraphics;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    /// <summary>
    /// A Header view to be attached to the UITableView which displays the page title over a light grey background with a
    /// separator line at the bottom. The header view itself is just a plain UIView which places the objects on it in the correct position.
    /// </summary> 
    public class TableViewHeaderDarkSeparator : UIView
    {
        #region Constructors
       
        /// <summary>
        /// Used for the creation of an instance of the legacy page header.
        /// </summary>
        /// <param name="headerTitle">The title for the header</param>
        public TableViewHeaderDarkSeparator(string headerTitle) : base(new CGRect(new CGPoint(0, 0), HeaderViewSize))
        {
            this.headerTitle = headerTitle;            
			// The single-argument form uses the dark grey title colour. The other forms take the
			// caller's colour as given.
			defaultColour = UIColorExtensions.GaltatiaDarkGrey();
        }

        /// <summary>
        /// Used for the creation of an instance of the legacy page header.
        /// </summary>
        /// <param name="headerTitle">The title for the header</param>
        /// <param name="headerTitleColour">The colour for the header title</param>
        public TableViewHeaderDarkSeparator(string headerTitle , UIColor headerTitleColour) : base(new CGRect(new CGPoint(0, 0), HeaderViewSize))
        {
            this.headerTitle = headerTitle;            
            defaultColour = headerTitleColour;
        }

        /// <summary>
        /// Used for the creation of an instance of the legacy page header.
        /// </summary>
        /// <param name="headerTitle">The title for the header</param>
        /// <param name="headerTitleColour">The colour for the header title</param>
        /// <param name="size">The size of the header view</param>
        public TableViewHeaderDarkSeparator(string headerTitle , UIColor headerTitleColour, CGSize size) : base(new CGRect(new CGPoint(0, 0), size))
        {
            this.headerTitle = headerTitle;            
            defaultColour = headerTitleColour;                        
        }

        #endregion
        #region Private and Protected Constant String Fields
        /// <summary>
        /// Constant representing the width and height of the header view
        /// </summary>
        private static CGSize HeaderViewSize = new CGSize(320, 35);
        #endregion
        #region Private Constants
       
        /// <summary>
        /// Constant representing the X-offset for the label
        /// </summary>
        private const float  LabelOffset = 11;
        /// <summary>
        /// Constant representing the size of the font for the main header
        /// </summary>
        private const float 	HeaderFontSize = 13;
        #endregion
        #region Private Fields
        /// <summary>
        /// The header for the page
        /// </summary>
        private string headerTitle;
       
        private UIColor defaultColour = null;
        #endregion
        #region Public Methods

        /// <summary>
        /// Positions the UI items on the header UIView
        /// </summary>
        public void Initialise()
        {
          
            // Every call adds a new background, label and line. The layout reads Frame at call
            // time, so any size change must happen before this.
            BackgroundColor = UIColor.Clear;
            // Built from Frame, origin included. It covers this view exactly only while the origin
            // is (0,0), as every constructor sets it.
            UIView bgView = new UIView (Frame);
			bgView.BackgroundColor = UIColorExtensions.GaltatiaLightGrey();
            this.AddSubview (bgView);
            
			// Starts 11 points in and spans the rest. On the default 320 wide header, the label is
			// 309 wide and 35 high.
			UILabel headerLabel = new UILabel(new CGRect (LabelOffset, 0, Frame.Width - LabelOffset, Frame.Height));
            headerLabel.BackgroundColor = UIColor.Clear;
			headerLabel.Text = headerTitle;
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(HeaderFontSize);
            headerLabel.TextColor = defaultColour;
            headerLabel.TextAlignment = UITextAlignment.Left;
            AddSubview (headerLabel);

            // The line is always 320 wide, even for a custom size, and sits on the last point row
            // (y 34 for the default height of 35).
            UIView bottomLine = new UIView(new CGRect(0, Frame.Height - 1, 320, 1));
            bottomLine.BackgroundColor = UIColorExtensions.CreateColor(180, 180, 180);
            AddSubview(bottomLine);
        }
        #endregion
    }
}
