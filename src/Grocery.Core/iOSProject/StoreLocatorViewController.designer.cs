using Foundation;
using UIKit;

namespace Grocery.iOS
{
	partial class StoreLocatorViewController
	{
		[Outlet]
		UIWebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
