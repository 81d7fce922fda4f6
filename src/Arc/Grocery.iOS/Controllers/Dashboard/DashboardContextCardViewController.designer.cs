using Foundation;
using UIKit;

namespace Grocery.iOS
{
	[Register ("DashboardContextCardViewController")]
	partial class DashboardContextCardViewController
	{
		[Outlet]
		UIView loadingView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (loadingView != null) {
				loadingView.Dispose ();
				loadingView = null;
			}
		}
	}
}
