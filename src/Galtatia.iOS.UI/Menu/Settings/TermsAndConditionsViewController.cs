/*
 * A modal screen that shows a page from a given URL in a web view, with the app title and logo.
 * The URL is saved in the constructor and loaded in ViewDidLoad.
 */
using Foundation;
using UIKit;

namespace Galtatia.iOS.UI
{
	public partial class TermsAndConditionsViewController : GaltatiaModalViewController
	{
		string url;

		public TermsAndConditionsViewController(string urlString)
			: base("TermsAndConditionsViewController", null)
		{
			url = urlString;

			Title = Galtatia.Common.Resources.CommonResources.Galtatia_Title;
			SetPreferedPopoverSize (new CoreGraphics.CGSize (442, 480));
			ShowLogo = true;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			webView.LoadError += WebViewDidFailLoadWithError;
			webView.LoadRequest(new NSUrlRequest(new NSUrl (url)));
		}

		void WebViewDidFailLoadWithError(object sender, UIWebErrorArgs e)
		{
			// A failure with error code -999 is ignored; any other load error is passed to the app
			// delegate's error display.
			if (e.Error.Code != -999)
				GaltatiaAppDelegate.Instance ().ShowError ("", e.Error.ToString ());
		}
	}
}
