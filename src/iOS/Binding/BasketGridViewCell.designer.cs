using Foundation;
using UIKit;

namespace Grocery.iOS
{
    partial class BasketGridViewCell
    {
        [Outlet]
        UIView holderView { get; set; }

        [Outlet]
        UIImageView quantityImageView { get; set; }

        [Outlet]
        UILabel quantityLabel { get; set; }

        [Outlet]
        UIImageView thumbnailImageView { get; set; }

        [Outlet]
        UIButton unavaiableText { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (holderView != null)
            {
                holderView.Dispose();
                holderView = null;
            }

            if (quantityImageView != null)
            {
                quantityImageView.Dispose();
                quantityImageView = null;
            }

            if (quantityLabel != null)
            {
                quantityLabel.Dispose();
                quantityLabel = null;
            }

            if (thumbnailImageView != null)
            {
                thumbnailImageView.Dispose();
                thumbnailImageView = null;
            }

            if (unavaiableText != null)
            {
                unavaiableText.Dispose();
                unavaiableText = null;
            }
        }
    }
}
