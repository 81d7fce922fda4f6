namespace Grocery.iOS
{
    using Foundation;
    using UIKit;

    public partial class HelpAndAboutViewController
    {
        [Outlet]
        private UITableView tableView { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (tableView != null)
            {
                tableView.Dispose();
                tableView = null;
            }
        }
    }
}
