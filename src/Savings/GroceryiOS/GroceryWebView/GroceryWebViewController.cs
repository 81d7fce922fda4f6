/*
 * Shows a single web page in a UIWebView inside the navigation stack, with a spinner in the right
 * bar slot and a left bar button that is picked again after every page load. The constructors
 * store the URL, the title and the mode flags. ViewDidLoad builds the spinner, attaches the web
 * view handlers once and starts the request. Load events then drive the spinner, the page title,
 * the left button and, in the iPad help-and-about mode, the zoom and progress overlay. When
 * external-link checking is on, links flagged by ExternalUrlManager are blocked and handed to the
 * system only after an alert, and Dispose detaches the handlers.
 */
namespace Grocery.iOS
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using Foundation;
	using Galtatia.iOS.UI;
	using UIKit;
	using Grocery.Common;
	using System.Collections.Generic;
    using Grocery.Resources;
    using CoreGraphics;

    /// <summary>
    /// Grocery web view controller.
    /// </summary>
    [Register("GroceryWebViewController")]
	[SuppressMessage("StyleCop.CSharp.ReadabilityRules",
		"SA1124:DoNotUseRegions",
		Justification = "This is a Monotouch creation and needs these for compatibilty.")]
	public partial class GroceryWebViewController : GroceryViewController
	{
		/// <summary>
		/// The shop ingredient relative path.
		/// </summary>
		private const string ShopIngredientRelativePath = "/mt/www.galtatia.com/groceries/recipe/default.aspx";

		private string webViewURL;
		private string webViewTitle;
		private GaltatiaActivityView groceryActivityView;
		/// <summary>
		/// Defaults to true, so the two shorter constructors let the loaded page's document.title
		/// replace the title passed in.
		/// </summary>
		private bool dynamicTitle = true;
		/// <summary>
		/// Turns on the iPad help-and-about layout: an inset frame, a progress overlay through
		/// ShowProgress, and fit-to-width zoom after each load.
		/// </summary>
		private bool isiPadHelpAndAbout;
		private const float WebViewOffsetForIpadHelpAndAbout = 14f;
		/// <summary>
		/// Records whether the four web view handlers are attached, so RegisterEvents can be called
		/// repeatedly without attaching any handler twice.
		/// </summary>
		private bool isEventsRegistered = false;
		/// <summary>
		/// When the page has history, this sends the back button to HandleLeftBarButtonPressed
		/// instead of stepping back inside the web view.
		/// </summary>
		private bool isForFeedBack = false;
		private bool checkExternalUrls = false;
		/// <summary>
		/// Holds the link that waits for the user's answer to the leaving-the-app alert, and is
		/// reset to empty once the alert is answered.
		/// </summary>
		private string currentExternalUrl = string.Empty;

		public GroceryWebViewController()
			: base("GroceryWebViewController", null)
		{
		}

		public GroceryWebViewController(string webURL, string webTitle ,bool isForFeedBack = false)
			: base("GroceryWebViewController", null)
		{
			this.webViewURL = webURL;
			this.webViewTitle = webTitle;
			this.isForFeedBack = isForFeedBack;
		}

        /// <summary>
        /// This is the only constructor that can turn on external URL checking; the other two leave
        /// checkExternalUrls false.
        /// </summary>
        public GroceryWebViewController(string webURL, string webTitle, bool dynamicTitle, bool isForFeedBack = false, bool isiPadHelpAndAbout = false, bool useExternalUrlRestrictions = false)
            : base("GroceryWebViewController", null)
        {
            this.webViewURL = webURL;
            this.webViewTitle = webTitle;
            this.dynamicTitle = dynamicTitle;
            this.isForFeedBack = isForFeedBack;
            this.isiPadHelpAndAbout = isiPadHelpAndAbout;
            this.checkExternalUrls = useExternalUrlRestrictions;
        }

        /// <summary>
        /// This method is called when the View Controller view 
        /// did receive memory warning.
        /// </summary>
        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

		/// <summary>
		/// Views the did load.
		/// </summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			Title = this.webViewTitle;

			// This must run before any load event, because StartAnimating and StopAnimating use
			// the activity view it creates.
			this.SetRightBarButton();
			this.RegisterEvents(true);
			this.webView.LoadRequest(new NSUrlRequest(new NSUrl(webViewURL)));

			// The scroll content width is pinned to the web view's frame width, so the page opens
			// with no sideways scroll room; the content height is kept.
			CGSize size = this.webView.ScrollView.ContentSize;
			size.Width = this.webView.Frame.Width;
			webView.ScrollView.ContentSize = size;
		}

		public override bool ShouldShowAmendBar()
		{
			return false;
		}
	
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

            // Analytics is sent on every appearance, but only when the title passed to the
            // constructor equals this literal; a title later taken from the page does not count.
            if (this.webViewTitle == "Real Food")
                GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Real Food");

			// If the handlers were detached, this attaches them again; while they are still
			// attached, the guard in RegisterEvents makes the call do nothing.
			this.RegisterEvents(true);
		}

		public override void ViewDidDisappear(bool animated)
		{
		  	base.ViewDidDisappear(animated);
		}
	
		#region UIWebView Methods


		/// <summary>
		/// Adds or removes all four handlers together, and only when the requested state differs
		/// from isEventsRegistered, so each handler is attached at most once even though
		/// ViewDidLoad and ViewDidAppear both request it.
		/// </summary>
		public void RegisterEvents(bool registerEvents)
		{
			if (registerEvents != isEventsRegistered)
			{
				if (registerEvents)
				{
		      		this.webView.LoadStarted += this.WebViewDidStarLoad;
					this.webView.LoadFinished += this.WebViewDidFinishLoading;
					this.webView.LoadError += this.WebViewDidFailLoadWithError;
					this.webView.ShouldStartLoad += WebViewShouldStartLoad;
				}
				else
				{
					this.webView.LoadStarted -= this.WebViewDidStarLoad;
					this.webView.LoadFinished -= this.WebViewDidFinishLoading;
					this.webView.LoadError -= this.WebViewDidFailLoadWithError;
					this.webView.ShouldStartLoad -= WebViewShouldStartLoad;
				}
				isEventsRegistered = registerEvents;
			}
		}

		/// <summary>
		/// Webs the view did fail load with error.
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		/// <param name='e'>
		/// E.
		/// </param>
		public void WebViewDidFailLoadWithError(object sender, UIWebErrorArgs e)
		{
			// The spinner stops on any failure. An alert is shown for every error code except
			// -999, and the help-and-about overlay is hidden in either case.
			this.StopAnimating();
			
			if (e.Error.Code != -999)
			{
				GaltatiaAppDelegate.Instance().ShowError(string.Empty, e.Error.ToString());
			}

			if (this.isiPadHelpAndAbout)
			{
				this.ShowProgress(false, false);
			}
		}

		/// <summary>
		/// Webs the view did finish loading.
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		/// <param name='e'>
		/// E.
		/// </param>
		public void WebViewDidFinishLoading(object sender, EventArgs e)
		{
			this.StopAnimating();
			// The horizontal offset is reset to zero after each load while the vertical offset is
			// kept, so a new page is not left scrolled sideways.
			CGPoint zeroOffset = webView.ScrollView.ContentOffset;
			zeroOffset.X = 0;
			webView.ScrollView.ContentOffset = zeroOffset;

			if (this.dynamicTitle)
            {
                // The title is read from the page through JavaScript and replaces the constructor
                // title whenever dynamicTitle is true.
                this.Title = webView.EvaluateJavascript("document.title");
            }

			// With page history the left button goes back. With no history, a root controller (a
			// parent holding at most one child) gets the side-menu button and a deeper one gets a
			// back button. With no parent the button stays null, and null is passed to
			// SetLeftButton.
			UIButton lefttBarButton = null;
			
			if (this.webView.CanGoBack)
			{
				lefttBarButton = new UIButton(UIButtonType.Custom);
				UIImage backButtonImage = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_back.png");
				lefttBarButton.SetImage(backButtonImage, UIControlState.Normal);
				lefttBarButton.AccessibilityLabel = GroceryResources.Goback;
				lefttBarButton.Frame = new CGRect(0, 0,
					backButtonImage.Size.Width, backButtonImage.Size.Height);
				lefttBarButton.BackgroundColor = UIColor.Clear;

				// In feedback mode the back button uses the base handler rather than the web
				// history.
				if (this.isForFeedBack)
				{
					lefttBarButton.TouchUpInside += HandleLeftBarButtonPressed;	
				}
				else
				{
					// A new button and a new handler are built on every finished load, so each
					// lambda is tied only to the button just created.
					lefttBarButton.TouchUpInside += (sender1, e1) =>
					{
						webView.GoBack();
					};
				}
			}
			else
			{
				if (this.ParentViewController != null)
				{
					if (this.ParentViewController.ChildViewControllers.Length <= 1)
					{
						lefttBarButton = new UIButton(UIButtonType.Custom);
						UIImage menuButtonImage = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_menu.png");
						lefttBarButton.SetImage(menuButtonImage, UIControlState.Normal);
						lefttBarButton.Frame = new CGRect(0, 0, menuButtonImage.Size.Width, menuButtonImage.Size.Height);
						lefttBarButton.BackgroundColor = UIColor.Clear;

						lefttBarButton.TouchUpInside += (menuSender, featuredProductsEventArgs) => 
						{
							// Editing is ended first, so an open keyboard closes before the side
							// menu toggles.
							this.View.EndEditing(true);
							AppDelegate.Instance().ToggleSideMenu();
						};
					}
					else
					{
						lefttBarButton = new UIButton(UIButtonType.Custom);
						UIImage backButtonImage = UIImage.FromBundle("Galtatia.UI/TitleBar/header_btn_back.png");
						lefttBarButton.SetImage(backButtonImage, UIControlState.Normal);
						lefttBarButton.AccessibilityLabel = GroceryResources.Goback;
						lefttBarButton.Frame = new CGRect(0, 0, backButtonImage.Size.Width, backButtonImage.Size.Height);
						lefttBarButton.BackgroundColor = UIColor.Clear;
						lefttBarButton.TouchUpInside += this.HandleLeftBarButtonPressed;
					}
				}
			}

			this.SetLeftButton(lefttBarButton);
	
			if (this.isiPadHelpAndAbout)
			{
				// The zoom fits the content width into the view. For example, a bounds width of
				// 704 and a content width of 1024 give a scale of 0.6875.
				float scale = (float)this.webView.Bounds.Size.Width / (float)webView.ScrollView.ContentSize.Width;
				this.webView.ScrollView.SetZoomScale(scale, true);
				this.webView.ScalesPageToFit = true;

				this.ShowProgress(false, false);
			}
		}

		/// <summary>
		/// Sets the right bar button.
		/// </summary>
	    public void SetRightBarButton()
		{
			// A 30 by 44 container holds the small spinner, centred and hidden until
			// StartAnimating shows it. Each call replaces the right bar item.
			UIView rightButton = new UIView(new CGRect(0, 0, 30, 44));
			this.groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
			this.groceryActivityView.Center = rightButton.Center;
			this.groceryActivityView.Hidden = true;
			rightButton.AddSubview(this.groceryActivityView);
			UIBarButtonItem ub = new UIBarButtonItem(rightButton);
			this.NavigationItem.SetRightBarButtonItem(ub, true);
		}

		/// <summary>
		/// Starts the animating.
		/// </summary>
		public void StartAnimating()
		{
			this.groceryActivityView.Hidden = false;
			this.groceryActivityView.StartAnimating();
		}

		/// <summary>
		/// Stops the animating.
		/// </summary>
		public void StopAnimating()
		{
			this.groceryActivityView.Hidden = true;
			this.groceryActivityView.StopAnimating();
		}

		/// <summary>
		/// Webs the view did star load.
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		/// <param name='e'>
		/// E.
		/// </param>
		public void WebViewDidStarLoad(object sender, EventArgs e)
		{
			// In help-and-about mode, every load start forces fit-to-page scaling and shows the
			// progress overlay; finishing or failing hides it again.
			this.StartAnimating();

			if (this.isiPadHelpAndAbout)
			{
				this.webView.ScalesPageToFit = true;
				this.ShowProgress(true, false);

			}
		}

		/// <summary>
		/// Webs the view should start load.
		/// </summary>
		/// <returns><c>True</c>, if view should start load was webed, <c>false</c> otherwise.</returns>
		/// <param name="webView">Web view.</param>
		/// <param name="request">Request.</param>
		/// <param name="navigationType">Navigation type.</param>
		public bool WebViewShouldStartLoad(UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType)
		{
			// Navigation is allowed unless external checking is on and ExternalUrlManager flags
			// the absolute URL. In that case the load is cancelled, the URL is kept for the alert
			// handler, and the alert is shown.
			bool returnValue = true;
            string shouldStartLoad = request.Url.AbsoluteString;

			if (this.checkExternalUrls)
			{
                if (ExternalUrlManager.ShouldShowUrlExternally(shouldStartLoad))
				{
					returnValue = false;
					this.currentExternalUrl = shouldStartLoad;
					UIKit.UIAlertView av = new UIKit.UIAlertView(string.Empty, GroceryResources.LHN_Alert_Message_leaving_the_App, null, GroceryResources.Cancel, new string[] { GroceryResources.OK });
					av.Show();
					av.Clicked += this.ExternalLinkAlertHandler;
				}
			}

			return returnValue;
        }

		protected virtual void ExternalLinkAlertHandler(object alertView, UIButtonEventArgs b)
		{
			// Index 1 is the OK button, because the alert's cancel button takes index 0. Only OK
			// hands the held URL to the system, and the URL is cleared after either answer.
			if (b.ButtonIndex == 1)
			{
				UIKit.UIApplication.SharedApplication.OpenUrl(new NSUrl(this.currentExternalUrl));
			}
			this.currentExternalUrl = string.Empty;
		}

		protected override void HandleUserSignedIn()
		{
			// The sign-in handler is swapped for a sign-out handler so this runs once per sign-in.
			// Then the resolved basket controller refreshes the basket and its items.
			this.groceryController.UserSignedIn -= this.HandleUserSignedIn;
			this.groceryController.UserSignedOut += this.HandleUserSignedOut;

			// Refresh basket
			GroceryIOC.Resolve<IBasketController>().RefreshBasket();
			GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
		}

		public bool LoggedIn()
		{
			return this.groceryController.SignedIn();
		}

		public void ShowLogin()
		{
			GroceryIOC.Resolve<IUserManager>().ShowLogin();	
		}

		#endregion

		#region PrivateMethods

		/// <summary>
		/// Splits on '&amp;' and then '=', keeping the first two parts and only non-empty keys with
		/// non-empty values; a later duplicate key overwrites an earlier one. For example,
		/// "a=1&amp;b=&amp;c=2=3&amp;a=4" gives a=4 and c=2. An empty string gives an empty
		/// dictionary, and null throws at Split.
		/// </summary>
		public Dictionary<string, string> ParseQueryString(string query)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			
			string[] pairs = query.Split('&');
			foreach (string pair in pairs)
			{
				string key = string.Empty;
				string value = string.Empty;
				bool addValue = false;

				string[] splitPair = pair.Split('=');
				if (splitPair.Length > 1)
				{
					key = splitPair[0];
					value = splitPair[1];

					if (key.Length > 0 && value.Length > 0)
					{
						addValue = true;
					}
				}

				if (addValue)
				{
					dict[key] = value;
				}
			}

			return dict;
		}

		public override void ViewWillLayoutSubviews()
		{
			base.ViewWillLayoutSubviews();

			if (this.isiPadHelpAndAbout)
			{
				// The web view is inset 14 points at the left, top and right, with nothing taken
				// off the bottom. For example, 768 by 1024 bounds give a frame of (14, 14, 740,
				// 1010).
				this.webView.Frame =  new CGRect(
					this.View.Bounds.X + WebViewOffsetForIpadHelpAndAbout, 
					this.View.Bounds.Y + WebViewOffsetForIpadHelpAndAbout, 
					this.View.Bounds.Width - (WebViewOffsetForIpadHelpAndAbout * 2), 
					this.View.Bounds.Height - WebViewOffsetForIpadHelpAndAbout);
			}
		}
		#endregion

		#region IDisposable implementation
		protected override void Dispose(bool disposing)
		{
			// Handlers are detached only on explicit disposal, before the base class releases the
			// native view.
			if (disposing)
				RegisterEvents(false);

			base.Dispose(disposing);
		}
		#endregion
	}
}
