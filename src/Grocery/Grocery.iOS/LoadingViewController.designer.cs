using Foundation;

namespace Grocery.iOS
{
    [Register ("LoadingViewController")]
    partial class LoadingViewController
    {
        [Outlet]
        UIKit.UIImageView splashImageView { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (splashImageView != null) {
                splashImageView.Dispose ();
                splashImageView = null;
            }
        }
    }
}
