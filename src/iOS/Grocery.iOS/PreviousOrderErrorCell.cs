/*
 * Defines a nib-registered table cell that shows one of three states for the previous-orders area:
 * a loading spinner, a "no previous orders" message, or an error icon with a failure message.
 * Create loads the cell from its nib, and Initialize then builds the four subviews in code.
 * ShowActivityIndicator switches between the states. Initialize must run before
 * ShowActivityIndicator, because the subview fields are null until then.
 */
using System;
using System.Drawing;
using CoreGraphics;
using Foundation;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using UIKit;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("PreviousOrderErrorCell")]
    public class PreviousOrderErrorCell : UITableViewCell
    {
        /// <summary>
        /// The spinner is shown and hidden through Alpha rather than Hidden, and it is started and
        /// stopped together with that change.
        /// </summary>
        GaltatiaActivityView orderActivityIndicator;
        UIImageView orderErrorImageView;
        UILabel orderErrorLbl;
        UILabel orderErrorMessageLbl;

        public PreviousOrderErrorCell (IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// The nib and key share the cell's class name; the nib must hold this cell as its first
        /// top-level object.
        /// </summary>
        public static readonly UINib Nib = UINib.FromName ("PreviousOrderErrorCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString ("PreviousOrderErrorCell");

        public static PreviousOrderErrorCell Create ()
        {
            // The first object from the nib is cast directly, so an object of another type there
            // throws InvalidCastException.
            return (PreviousOrderErrorCell)Nib.Instantiate (null, null) [0];
        }

        public void Initialize ()
        {
            orderActivityIndicator = new Galtatia.iOS.UI.GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);		
            // The spinner and the error icon share the same 16 by 16 frame, and
            // ShowActivityIndicator makes sure the two are never visible at once.
            orderActivityIndicator.Frame = new CGRect (153, 14, 16, 16);			
            orderActivityIndicator.Alpha = 0;

            orderErrorImageView = new UIImageView (UIImage.FromBundle ("Images/LoaderError/general_error_small.png"));	
            orderErrorImageView.Frame = new CGRect (153, 14, 16, 16);
            orderErrorImageView.Hidden = true;

            // Placed at y = 35, just below the 16-point icon that ends at y = 30, and centred
            // across the full 320-point width.
            orderErrorLbl = new UILabel (new CGRect (0, 35, 320, 15));
            orderErrorLbl.Font = UIFontExtensions.HelveticaNeueMediumFont (12f);
            orderErrorLbl.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
            orderErrorLbl.TextAlignment = UITextAlignment.Center;
            orderErrorLbl.Text = GroceryResources.AVOCADO_ORDERS_FAIL_MESSAGE;
            orderErrorLbl.Hidden = true;

            // This label overlaps the icon's area, but no state shows the message together with
            // the icon or the spinner.
            orderErrorMessageLbl = new UILabel (new CGRect (12, 15, 300, 21));
            orderErrorMessageLbl.Font = UIFontExtensions.HelveticaNeueFont (13f);
            orderErrorMessageLbl.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
            orderErrorMessageLbl.Text = GroceryResources.AVOCADO_FAVOURITES_SUB_HEADER;
            orderErrorMessageLbl.Hidden = true;

            this.ContentView.AddSubview (orderActivityIndicator);
            this.ContentView.AddSubview (orderErrorImageView);
            this.ContentView.AddSubview (orderErrorLbl);
            this.ContentView.AddSubview (orderErrorMessageLbl);
        }

        /// <summary>
        /// Updating takes priority: while the provider is updating, only the spinner shows,
        /// whatever noPreviousOrders says. Otherwise noPreviousOrders shows only the message. Any
        /// other state shows the error icon and failure text.
        /// </summary>
        public void ShowActivityIndicator (ProviderState providerState, bool noPreviousOrders)
        {

            if (providerState == ProviderState.Updating) {
                this.orderActivityIndicator.Alpha = 1;
                this.orderErrorImageView.Hidden = true;
                this.orderErrorLbl.Hidden = true;
                this.orderErrorMessageLbl.Hidden = true;
                this.orderActivityIndicator.StartAnimating ();
            } else if (noPreviousOrders) {
                this.orderActivityIndicator.Alpha = 0;
                this.orderActivityIndicator.StopAnimating ();
                this.orderErrorImageView.Hidden = true;
                this.orderErrorLbl.Hidden = true;
                this.orderErrorMessageLbl.Hidden = false;
            } else {
                this.orderActivityIndicator.Alpha = 0;
                this.orderActivityIndicator.StopAnimating ();
                this.orderErrorImageView.Hidden = false;
                this.orderErrorLbl.Hidden = false;
                this.orderErrorMessageLbl.Hidden = true;
            }
        }

        void ReleaseDesignerOutlets ()
        {
        }
    }
}
