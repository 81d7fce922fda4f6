/*
 * Shows a clubcard points value in a view created from Interface Builder through its two label
 * outlets. Initialise sets the fonts and colours of both labels, and Update replaces only the
 * value label's text.
 */
using System;
using System.Drawing;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    [Register("ClubcardBarView")]
    public partial class ClubcardBarView : UIView
    {
        public ClubcardBarView (IntPtr handle) : base (handle)
        {

        }

        /// <summary>
        /// Must be called after the outlets are connected, since it dereferences both labels.
        /// </summary>
        public void Initialise()
        {
            this.pointsValueLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
            this.pointsValueLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            this.pointsLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(9);
            this.pointsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
        }

        public void Update(string clubcardPoints)
        {
            this.pointsValueLabel.Text = clubcardPoints;
        }
    }
}
