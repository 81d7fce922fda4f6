using System.CodeDom.Compiler;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;

namespace Grocery.Dashboard
{
    partial class FavouritesCarouselItemView
    {
        [Outlet]
        UIKit.UIActivityIndicatorView imageDowloaderActivityView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        public UIImageView productImageView { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        public UILabel productNameLabel { get; set; }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        public UILabel productPriceLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (imageDowloaderActivityView != null) {
                imageDowloaderActivityView.Dispose ();
                imageDowloaderActivityView = null;
            }

            if (productImageView != null) {
                productImageView.Dispose ();
                productImageView = null;
            }

            if (productNameLabel != null) {
                productNameLabel.Dispose ();
                productNameLabel = null;
            }

			if (productPriceLabel != null) {
				productPriceLabel.Dispose ();
				productPriceLabel = null;
			}
        }
    }
}
