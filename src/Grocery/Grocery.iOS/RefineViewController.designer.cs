using Foundation;

namespace Grocery.iOS
{
    [Register ("RefineViewController")]
    partial class RefineViewController
    {
        [Outlet]
        UIKit.UITableView refineTableView { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (refineTableView != null) {
                refineTableView.Dispose ();
                refineTableView = null;
            }
        }
    }
}
