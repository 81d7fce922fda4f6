using Foundation;
using UIKit;

namespace Grocery.iOS
{
    partial class BasketBarView
    {
        [Outlet]
        UIActivityIndicatorView activityView { get; set; }

        [Outlet]
        UIButton basketButton { get; set; }

        [Outlet]
        UILabel basketGuidePriceLabel { get; set; }

        [Outlet]
        UILabel basketStateLabel { get; set; }

        [Outlet]
        UIImageView basketIconImageView { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (activityView != null) {
                activityView.Dispose ();
                activityView = null;
            }

            if (basketButton != null) {
                basketButton.Dispose ();
                basketButton = null;
            }

            if (basketGuidePriceLabel != null) {
                basketGuidePriceLabel.Dispose ();
                basketGuidePriceLabel = null;
            }

            if (basketStateLabel != null) {
                basketStateLabel.Dispose ();
                basketStateLabel = null;
            }

            if (basketIconImageView != null) {
                basketIconImageView.Dispose ();
                basketIconImageView = null;
            }
        }
    }
}
