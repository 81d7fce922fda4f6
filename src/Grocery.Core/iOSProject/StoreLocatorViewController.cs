/*
 * Shows a web page in a web view under a given title and hooks the view's load events so that a
 * progress indicator runs while each page loads. After every finished load it rebuilds the left
 * title-bar button. If the web view has history, the button is a back arrow that steps back
 * through that history; if not, it is a menu button that toggles the app's side menu. A failed
 * load stops the progress indicator and shows the error text.
 */
using System;
using System.Drawing;

using CoreGraphics;
using Foundation;
using UIKit;
using Grocery.Common;
using NorleVio.Core.Common.CoreContext;
using Galtatia.iOS.UI;
using Common.Resources;
using Grocery.Resources;
using Grocery.Resources.Grocery;
using Grocery.Resources.Brands;

namespace Grocery.iOS
{
	[Register("StoreLocatorViewController")]
	public partial class StoreLocatorViewController : GroceryViewController
	{
		private string webViewURL;
		private string webViewTitle;

		#region Constructors

		/// <summary>
		/// Only stores the URL and title; nothing is loaded until ViewDidLoad reads them.
		/// </summary>
		public StoreLocatorViewController(string webURL, string webTitle)
			: base("StoreLocatorViewController", null)
		{
			this.webViewURL = webURL;
			this.webViewTitle = webTitle;
		}

		#endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

		    this.View.SetAccessibilityId("storefinder_home_accessibility_id");
		    this.Title = webViewTitle;

			// The handlers are attached before the request is issued, so the first load also
			// drives the progress indicator and the title-bar button.
			webView.LoadStarted += WebViewDidStarLoad;
			webView.LoadFinished += WebViewDidFinishLoading;
			webView.LoadError += WebViewDidFailLoadWithError;

			this.webView.LoadRequest(
			new NSUrlRequest(new NSUrl(this.webViewURL)));

		}

		void StoreLocatorWebViewLoadError(object sender, UIWebErrorArgs e)
		{
			AppDelegate.Instance().ShowError("Error", e.Error.ToString());
		}

		void WebViewDidFailLoadWithError (object sender, UIWebErrorArgs e)
		{
			// Hides the indicator shown by WebViewDidStarLoad so that a failed load does not leave
			// it spinning.
			ShowProgress(false);
			GaltatiaAppDelegate.Instance().ShowError("", e.Error.ToString());
		}
			
		public void WebViewDidFinishLoading (object sender, EventArgs e)
		{
			ShowProgress(false);

			// Checked after each finished load. Following a link from the first page turns the
			// button into a back arrow, and going back to the first page restores the menu button.
			if(this.webView.CanGoBack)
			{
				UIButton btnBack = new UIButton(UIButtonType.System);
				UIImage imgBack = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_back.png");
				btnBack.SetImage(imgBack, UIControlState.Normal);
				btnBack.AccessibilityLabel = GroceryResources.Goback;
				btnBack.Frame = new CGRect (0, 0, imgBack.Size.Width, imgBack.Size.Height);
				btnBack.BackgroundColor = UIColor.Clear;

				btnBack.TouchUpInside += (a,b) =>
				{
					this.webView.GoBack();
				};

				btnMenu = btnBack;
			}
			else
			{

				btnMenu = new UIButton(UIButtonType.System);
				UIImage imgMenu = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_menu.png");
				btnMenu.SetImage(imgMenu, UIControlState.Normal);
				btnMenu.Frame = new CGRect (0, 0, imgMenu.Size.Width, imgMenu.Size.Height);
				btnMenu.BackgroundColor = UIColor.Clear;

				btnMenu.TouchUpInside += (a,b) =>
				{
					AppDelegate.Instance().ToggleSideMenu();
				};
			}

			SetLeftButton(btnMenu);
		}

		public void WebViewDidStarLoad (object sender, EventArgs e)
		{
			ShowProgress(true);
		}

	}
}
