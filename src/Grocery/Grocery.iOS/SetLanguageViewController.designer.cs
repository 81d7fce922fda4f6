using Foundation;

namespace Grocery.iOS
{
    [Register ("SetLanguageViewController")]
    partial class SetLanguageViewController
    {
        [Outlet]
        UIKit.UILabel englishDescription { get; set; }

        [Outlet]
        UIKit.UILabel otherDescription { get; set; }

        [Outlet]
        UIKit.UITableView tableView { get; set; }

        [Outlet]
        UIKit.UILabel titleLabel { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (englishDescription != null) {
                englishDescription.Dispose ();
                englishDescription = null;
            }

            if (otherDescription != null) {
                otherDescription.Dispose ();
                otherDescription = null;
            }

            if (tableView != null) {
                tableView.Dispose ();
                tableView = null;
            }

            if (titleLabel != null) {
                titleLabel.Dispose ();
                titleLabel = null;
            }
        }
    }
}
