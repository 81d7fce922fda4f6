using Foundation;
using UIKit;

namespace Grocery.iOS
{
    partial class SearchBarView
    {
        [Outlet]
        UIImageView searchFieldImageView { get; set; }

        [Outlet]
        UITextField searchTextField { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (searchFieldImageView != null)
            {
                searchFieldImageView.Dispose();
                searchFieldImageView = null;
            }

            if (searchTextField != null)
            {
                searchTextField.Dispose();
                searchTextField = null;
            }
        }
    }
}
