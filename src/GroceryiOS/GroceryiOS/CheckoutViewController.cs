/*
 * Runs checkout as a web page inside a UIWebView and drives the native screen from the addresses
 * that page loads. ViewDidLoad first puts a session cookie into the shared cookie store, then
 * picks the normal or amend start address, loads it and attaches the load handlers.
 * WebViewShouldLoad ends checkout when navigation heads to delivery or grocery home pages.
 * WebViewDidFinishLoading sorts each finished page: it fills in the login form, turns on the
 * cancel prompt or shows the confirmation banner. The flags showCancelPrompt and checkoutComplete,
 * set by those handlers, decide what the left navigation button does.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS;
using NorleVio.Core.Common;
using System.Linq;
using NorleVio.Core.Logger;
using NorleVio.Common;
using Grocery.Common;
using Newtonsoft.Json;
using GResources = Grocery.Resources.GroceryResources;

namespace Grocery.iOS
{
    public partial class CheckoutViewController : GroceryViewController
    {
        /// <summary>
        /// Domain, name and path of the cookie that SetUVIToCookieStorage writes before the first
        /// load; ShowUVI logs stored cookies whose name matches.
        /// </summary>
        public const string GaltatiaUsableNetAvocadoDomainName = "checkout-proxy.example";
        public const string GaltatiaUsableNetAvocadoCookieName = "OneAppUVI+.galtatia.com+%252F";
        public const string GaltatiaUsableNetAvocadoPath = "/";
        /// <summary>
        /// Start address used instead of CheckoutURL when the controller is built with amendCoupons
        /// set to true.
        /// </summary>
        const string CheckoutAmendURL = "https://checkout-proxy.example/mt/secure.shop.example/register/default.aspx?from=https%3a%2f%2fsecure.shop.example%2fgroceries%2fcheckout%2fpayment%2fdefault.aspx%3freviewed%3dno&un_jtt_application_platform=iphone";
        const float webviewOffset = 40;

        /// <summary>
        /// Public, so a caller can replace the default start address before ViewDidLoad reads it.
        /// </summary>
        public string CheckoutURL = "https://checkout-proxy.example/mt/secure.shop.example/register/default.aspx?from=https%3a%2f%2fsecure.shop.example%2fgroceries%2fcheckout%2fdefault.aspx%3freviewed%3dno&un_jtt_application_platform=iphone";
		
        /// <summary>
        /// Set once by CheckoutCompleteDetected and never cleared here; once true, the left button
        /// reports completion instead of navigating.
        /// </summary>
        bool checkoutComplete = false;
        /// <summary>
        /// Recomputed on every finished load, and true only on register or checkout default pages,
        /// where leaving asks for confirmation.
        /// </summary>
        bool showCancelPrompt = false;
        private BottomBannerView bottomBannerView;

        const bool UNWorkAroundFixHappened = false;

        UIWebView CheckoutWebView;

        bool amendCoupons;

        /// <summary>
        /// Passes no nib name or bundle, so the view is built in code in ViewDidLoad.
        /// </summary>
        public CheckoutViewController(bool amendCoupons = false):base(null, null)
        {
            this.amendCoupons = amendCoupons;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            Title = Grocery.Resources.GroceryResources.CHECKOUT;

            View.BackgroundColor = UIColor.White;

            CheckoutWebView = new UIWebView();
            // Height fills the navigation controller's view below the bar; for example, 667 minus
            // 44 gives 623.
            CheckoutWebView.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Width, NavigationController.View.Bounds.Height - NavigationController.NavigationBar.Frame.Height);

            View.AddSubview(CheckoutWebView);

            // The cookie must be in the store before LoadRequest so that the first request carries
            // it.
            SetUVIToCookieStorage();

            var checkoutURL = CheckoutURL;

            if (amendCoupons)
            {
                checkoutURL = CheckoutAmendURL;
            }

			CheckoutWebView.LoadRequest(new NSUrlRequest(new NSUrl(checkoutURL)));

            CheckoutWebView.LoadStarted += WebViewDidStarLoad;
			CheckoutWebView.ShouldStartLoad += WebViewShouldLoad;
            CheckoutWebView.LoadFinished += WebViewDidFinishLoading;
			CheckoutWebView.LoadError += WebViewDidFailLoadWithError;
        }

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Checkout");
		}

		public override bool ShouldShowAmendBar()
		{
			return false;
		}

        public void WebViewDidFailLoadWithError(object sender, UIWebErrorArgs e)
        {
            // Hides the spinner on every failure, but shows an alert only for error codes other
            // than 102 and -999.
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);

            if (e.Error.Code != 102 && e.Error.Code != -999)
            {
                GaltatiaAppDelegate.Instance().ShowError(string.Empty, e.Error.ToString());
            }
        }

        protected override void HandleLeftBarButtonPressed(object sender, EventArgs e)
        {
            // Checked in priority order: cancel prompt, finished checkout, web history, then the
            // base behaviour.
            if (showCancelPrompt)
            {
                // NO is the cancel button at index 0 and YES is index 1, which CancelConfirmation
                // depends on.
                UIAlertView alert = new UIAlertView(string.Empty, GResources.AVOCADO_CHECKOUT_CANCEL_CONFIRMATION,
                                                     null, GResources.NO,
                                                    new string[]{GResources.YES});
                alert.Clicked += CancelConfirmation;

                alert.Show();	
            }
            else if (checkoutComplete)
            {
                //If we dont call base method, and instead the webview handles the dismissal when done in non-reviewed flow, then no callback occurs
                CheckoutCompletePressed(sender, e);
            }
            else if (CheckoutWebView.CanGoBack)
            {
                CheckoutWebView.GoBack();
            }
            else
            {
                base.HandleLeftBarButtonPressed(sender, e);
            }
        }

        public override bool ShouldAllowLHNDrag()
        {
            return false;
        }


        private void CancelConfirmation(object sender, UIButtonEventArgs e)
        {
            // Only YES leaves, returning to the BasketViewController in the navigation stack.
            if (e.ButtonIndex == 1)
            {
                AppDelegate.Instance().PopToViewControllerOfTypeInNavgiationController(NavigationController, typeof(BasketViewController));
            }
        }

        bool WebViewShouldLoad(UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType)
		{
            // The query is stripped before matching, so ".../groceries/?x=1" becomes
            // ".../groceries/" and the EndsWith test matches it.
            var absoluteUrl = request.Url.AbsoluteString;
            var questionPos = absoluteUrl.IndexOf('?');

            if(questionPos != -1) 
            {
                absoluteUrl = absoluteUrl.Substring(0, questionPos);
            }

            if (absoluteUrl.Contains("/groceries/delivery") || absoluteUrl.Contains("/groceries/collectiondelivery") || absoluteUrl.EndsWith("/groceries/"))
            {
                // Cookies are cleared and checkout is reported complete, yet the method still
                // returns true, so the navigation goes ahead.
                AppDelegate.Instance().ClearCookies();

                UIAlertView alert = new UIAlertView(string.Empty, GResources.AVOCADO_CHECKOUT_DONE_OR_SLOT_EXIRED,
                   null, GResources.OK, new string[]{ });

                alert.Show();
                GroceryIOC.Resolve<ICheckoutController>().CheckoutComplete();
            }
            return true;
		}
        
        public void WebViewDidFinishLoading(object sender, EventArgs e)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);

            // Reads the web view's current request rather than anything in the event arguments.
            var absoluteUrl = CheckoutWebView.Request.Url.AbsoluteString;
            var questionPos = absoluteUrl.IndexOf('?');
            if(questionPos != -1) 
            {
                absoluteUrl = absoluteUrl.Substring(0, questionPos);
            }

            // Reset before the page is sorted, so only register and checkout default pages turn it
            // back on.
            showCancelPrompt = false;

            // Confirmation is tested first, so an address containing both
            // "/checkout/confirmation/" and "/register/" counts as complete.
            if (absoluteUrl.Contains("/checkout/confirmation/"))
            {
                CheckoutCompleteDetected();
            }
            else if (absoluteUrl.Contains("/register/"))
            {
                showCancelPrompt = true;

                // JsonConvert.ToString with a single-quote delimiter yields an escaped JavaScript
                // string literal, so an email such as a'b@x becomes 'a\'b@x' and does not break
                // the script.
                CheckoutWebView.EvaluateJavascript(string.Format("document.getElementById(\"loginID\").value = {0}", JsonConvert.ToString(groceryController.CurrentUser().UserEmail, '\'')));
                // Locks the prefilled email and moves focus to the password field.
                CheckoutWebView.EvaluateJavascript("document.getElementById(\"loginID\").readOnly=true");
                CheckoutWebView.EvaluateJavascript("document.getElementById(\"password\").focus()");
            }
            else if (absoluteUrl.Contains("/checkout/default"))
            {
				showCancelPrompt = true;
            }
            else
            {
                // For any other page the status comes from the shared URL cache; if nothing is
                // cached, no check is made.
                var cached = NSUrlCache.SharedCache.CachedResponseForRequest(CheckoutWebView.Request);

                //handle any errors in the loading (depending on AVOCADO)
                if(cached != null)    
                {
                    var statusCode = (int) ((NSHttpUrlResponse)(cached.Response)).StatusCode;

                    // Anything below 100 or from 400 up counts as a failure: 404 shows the alert
                    // and returns home, while 302 passes.
                    if (statusCode < 100 || statusCode >= 400)
                    {
                        // show error message
                        UIAlertView alert = new UIAlertView(string.Empty, GResources.AVOCADO_CHECKOUT_ERROR,
                            null, GResources.OK, new string[] { });
                        alert.Show();
                        groceryController.GroceryControlDelegate().ResetToHomeScreen();
                    }
                }
            }
        }

        public void WebViewDidStarLoad(object sender, EventArgs e)
        {
            // Logs only; it changes no cookies.
            ShowUVI();

            AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
        }

        void CreateBottomBannerView()
        {
            // Built at most once and placed just below the web view, so the animation in
            // CheckoutCompleteDetected slides it up into sight.
            if (bottomBannerView == null)
            {
                bottomBannerView = this.View.LoadViewFromNib("BottomBannerView") as BottomBannerView;
                bottomBannerView.Initialise(GResources.OK, CheckoutCompletePressed, false);
                bottomBannerView.Frame = new CoreGraphics.CGRect(0, CheckoutWebView.Frame.Bottom, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);

            }
        }

        private void DestroyBottomBannerView()
        {
            if (bottomBannerView != null)
            {
                bottomBannerView.RemoveFromSuperview();
                bottomBannerView.Dispose();
                bottomBannerView = null;
            }
        }

		void CheckoutCompleteDetected()
		{
			// The guard means the banner is added and animated only once, even if the confirmation
			// page loads again.
			if (!checkoutComplete)
			{
				checkoutComplete = true;

				CreateBottomBannerView();

				this.View.AddSubview(bottomBannerView);

				// For example, with a 623-high web view and a 60-high banner, the web view shrinks
				// to 563 and the banner's top moves to 563.
				nfloat position = CheckoutWebView.Frame.Height - bottomBannerView.Frame.Height;

				UIView.Animate(0.3, delegate
				{
					CheckoutWebView.Frame = new CoreGraphics.CGRect(0, 0, View.Frame.Width, position);
					bottomBannerView.Frame = new CoreGraphics.CGRect(0, position, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);

				});

				// Removes the custom left button and hides the system back button, leaving the
				// banner's OK as the visible way out.
				if (navBarLeftButton != null)
				{
					navBarLeftButton.RemoveFromSuperview();
					navBarLeftButton = null;
				}

                if (NavigationItem != null)
                {
                    NavigationItem.LeftBarButtonItem = null;
                    NavigationItem.HidesBackButton = true;
                }
			}
		}

        /// <summary>
        /// Shared by the banner's OK button and by the left button after checkout has finished.
        /// </summary>
        private void CheckoutCompletePressed(object sender, EventArgs args)
        {
            GroceryIOC.Resolve<ICheckoutController>().CheckoutComplete();
        }

		void ShowUVI()
		{
			NSHttpCookieStorage cookieStore = NSHttpCookieStorage.SharedStorage;
			NSHttpCookie[] allCookies = cookieStore.Cookies;

			foreach (NSHttpCookie item in allCookies)
			{
				if (item.Name == GaltatiaUsableNetAvocadoCookieName)
					NorleVio.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.DEBUG, LogLevels.INFO, string.Format("Cookie name -> {0} ,Domain name -> {1}", item.Name, item.Domain));
			}
		}

		void SetUVIToCookieStorage()
		{
			NSHttpCookieStorage cookieStore = NSHttpCookieStorage.SharedStorage;
			// Sets the accept policy on the app-wide shared store, not just for this web view.
			cookieStore.AcceptPolicy = NSHttpCookieAcceptPolicy.Always;
            // The cookie value comes from AppDelegate.VerifyExpiryAndSendUVI at the moment the
            // view loads.
            cookieStore.SetCookie(new NSHttpCookie(GaltatiaUsableNetAvocadoCookieName, AppDelegate.Instance().VerifyExpiryAndSendUVI(), GaltatiaUsableNetAvocadoPath, GaltatiaUsableNetAvocadoDomainName));
		}

		void ClearCookieStorage()
		{
			NSHttpCookieStorage cookieStore = NSHttpCookieStorage.SharedStorage;
			// Deletes from the last index down, so removing an entry never shifts the ones still
			// to visit; an empty store gives -1 and the loop does not run.
			int count = cookieStore.Cookies.Count() - 1;

			for (int i = count; i >= 0; i--)
				NSHttpCookieStorage.SharedStorage.DeleteCookie(NSHttpCookieStorage.SharedStorage.Cookies[i]);

		}
    }
}
