namespace Grocery.iOS
{
	using Foundation;
	using UIKit;

	public partial class GroceryWebViewController
	{
		[Outlet]
		private UIWebView webView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (webView != null)
			{
				webView.Dispose();
				webView = null;
			}
		}
	}
}
