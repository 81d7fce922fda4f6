using Foundation;
using System.CodeDom.Compiler;

namespace Galtatia.iOS.UI
{
	[Register ("TermsAndConditionsViewController")]
	partial class TermsAndConditionsViewController
	{
		[Outlet]
		UIKit.UIWebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
