/*
 * Hosts the main navigation stack inside a side-menu container and layers several overlays on it:
 * a slide-in basket panel over a grey backdrop, a bottom amend-order bar, progress and
 * input-blocking overlays, and first-run screens (splash loading, language picker, quick guide,
 * onboarding hints). ViewDidLoad builds these views and subscribes to controller events. Pan
 * gestures on the navigation bar and the greyout feed finger offsets into ShowBasketForOffset or
 * HandleBasketPanning, and ShowBasket then settles the panel with an animation. Amend-mode changes
 * create or remove the amend bar and its save/cancel handlers, which in turn show progress and
 * alerts. Flags stop subscriptions and overlays from being added twice, and NSUserDefaults keys
 * record which first-run screens have already been seen.
 */
using System;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using Foundation;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using UIKit;
using CoreGraphics;
using ObjCRuntime;
using CoreText;

namespace Grocery.iOS
{
	public class GroceryContainerViewController : GaltatiaSideMenuContainerViewController, IQuickGuideDelegate, ISetLanguageDelegate, IOnbaordingDelegate
	{
		protected IGroceryController groceryController;
		protected bool basketSetupComplete = false;
		protected BasketBaseViewController sideBasketViewController;
		protected UINavigationController basketNavigationController;
		/// <summary>
		/// X position of the basket panel when it is open on iPad, so the leftmost 300 points of
		/// the main content stay visible beside it.
		/// </summary>
		protected readonly nfloat BasketOffsetiPad = 300;
		/// <summary>
		/// Panel width on iPad. It equals the 1024-point width minus BasketOffsetiPad, so an open
		/// panel reaches the right edge exactly.
		/// </summary>
		protected readonly nfloat BasketWidthiPad = 724;
		protected bool amendEventHandlersAdded = false;
		/// <summary>
		/// Tracks whether navController's view currently has the full height (true) or is shortened
		/// for the amend bar (false). ResetApplicationFrames compares against it so frames only
		/// change on a real transition.
		/// </summary>
		protected bool NormalScreenSize = true;

		AmendBarViewController amendBarView = null;

		/// <summary>
		/// Last translation seen during a basket drag. ShowBasketForOffset compares the next
		/// translation against it to learn the drag direction.
		/// </summary>
		private nfloat lastBasketDragOffset;
		/// <summary>
		/// True when the latest basket drag movement went left (toward opening). ShowBasket() uses
		/// it on gesture end to choose between opening and closing.
		/// </summary>
		private bool lastBasketPanOffsetLesser = true;
		protected bool basketShown = false;
		protected GroceryProgressView progressView;
		protected UIView greyoutView;
		private UIView overlayForSearch;
		/// <summary>
		/// Reflects the most recent ShowProgress request. Completion blocks check it so that a
		/// fade-out does not destroy a progress view that a later show request still needs.
		/// </summary>
		protected bool showingProgress = false;

		private LoadingViewController 			loadingViewController;
		private OnboardingViewController 		onboardingViewController;
		private UINavigationController 			setLanguageNavController;

		private bool appRatingSetup = false;
		private bool showQuickGuideScreen = false;

		public event SplashScreenCompletedHandler SplashScreenCompleted;

		/// <summary>
		/// Only read from app options on iPhone. LoadingComplete clears it once the loading screen
		/// has gone.
		/// </summary>
		private bool splashScreenAnimation;
		/// <summary>
		/// One-shot request, set through ResetToBasket and cleared by ResetToHomeScreen after it
		/// has been applied.
		/// </summary>
		private bool shouldResetToBasket;
		private bool waitingForSaveAmendOrder = false;
		private bool basketHandlersAdded = false;

		public bool WaitingForSaveAmendOrder 
		{ 
			get { return this.waitingForSaveAmendOrder; } 
		}

		public GroceryContainerViewController() : base()
		{
			this.groceryController = GroceryIOC.Resolve<IGroceryController>();
			if (iOSUtils.IsiPad == false)
			{
				this.splashScreenAnimation = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.ShowSplashScreenAnimation);
			}
		}

		/// <summary>
		/// Resizes the hosted navigation view only when the requested size differs from
		/// NormalScreenSize. Calling it twice with the same value does nothing the second time. For
		/// the shortened size, the amend bar's height is taken off the bottom, e.g. bounds height
		/// 568 with a 50-point bar gives a 518-point frame. With no bar, full bounds are used even
		/// though NormalScreenSize becomes false.
		/// </summary>
		protected virtual void ResetApplicationFrames(bool normalSize)
		{
			if (this.NormalScreenSize != normalSize)
			{
				CGRect newFrame = new CGRect();

				if (normalSize == true)
				{
					newFrame = new CGRect (this.View.Bounds.X, this.View.Bounds.Y, this.View.Bounds.Width, this.View.Bounds.Height);
				}
				else
				{
					if(this.amendBarView != null)
					{
						newFrame = new CGRect (this.View.Bounds.X, this.View.Bounds.Y, this.View.Bounds.Width, this.View.Bounds.Height - amendBarView.View.Frame.Height);
					}
					else
					{
						newFrame = new CGRect (this.View.Bounds.X, this.View.Bounds.Y, this.View.Bounds.Width, this.View.Bounds.Height);
					}
				}
				if(this.navController.View!=null)
				this.navController.View.Frame = newFrame;

				// Recorded only after the frame is applied, so the next call compares against the
				// state actually shown.
				this.NormalScreenSize = normalSize;
			}
		}

		public void RecreateAmendBar()
		{
			if(this.groceryController.IsInAmendOrderMode() == true)
			{
				// The bar is destroyed immediately instead of by animation. CreateAmendBar only
				// builds a bar when the field is null, and the animated removal would leave the
				// field set until its slide finished.
				AppDelegate.Instance().GroceryContainerViewController.DestroyAmendBarWithoutAnimation();//destroy immediately
				AppDelegate.Instance().GroceryContainerViewController.CreateAmendBar();
				amendBarView.UpdateMessageOnChosenSlotUpdate ();
			}
		}

		/// <summary>
		/// Adds the bar as a child controller positioned just below the bottom edge, then slides it
		/// up over 0.2 seconds. Does nothing if a bar already exists.
		/// </summary>
		protected virtual void CreateAmendBar()
		{
			if(this.amendBarView == null)
			{
				this.amendBarView = new AmendBarViewController();
				this.AddChildViewController(this.amendBarView);
				this.amendBarView.View.Frame = new CGRect(0, View.Bounds.Bottom, this.amendBarView.View.Frame.Width, this.amendBarView.View.Frame.Height);
				this.View.AddSubview(this.amendBarView.View);

				// Keeps the side menu above the newly added bar, so an open menu still covers it.
				View.BringSubviewToFront(sideMenuTableViewController.View);

				UIView.Animate(0.2, () => {
					this.amendBarView.View.Frame = new CGRect(0, View.Bounds.Bottom - this.amendBarView.View.Frame.Height, this.amendBarView.View.Frame.Width, this.amendBarView.View.Frame.Height);
				});
			}
		}

		private void DestroyAmendBarWithoutAnimation()
		{
			if(this.amendBarView != null)
			{
				this.amendBarView.View.RemoveFromSuperview();
				this.amendBarView = null;				
			}
		}

		/// <summary>
		/// Slides the bar below the bottom edge and clears the field only in the completion block.
		/// Until then amendBarView is still set, so a CreateAmendBar call during the slide does
		/// nothing.
		/// </summary>
		protected virtual void DestroyAmendBar()
		{
			if(this.amendBarView != null)
			{

				UIView.Animate(0.2, () => {
					this.amendBarView.View.Frame = new CGRect(0, View.Bounds.Bottom, this.amendBarView.View.Frame.Width, this.amendBarView.View.Frame.Height);
				}, () => {
					this.amendBarView.View.RemoveFromSuperview();
					this.amendBarView = null;
				});
			}
		}

		/// <summary>
		/// While the basket panel is shown, its own stack supplies the top controller instead of
		/// the main navigation stack.
		/// </summary>
		protected override UIViewController TopViewController()
		{
			if (basketShown)
			{
				return basketNavigationController.TopViewController;
			}
			else
				return base.TopViewController ();
		}

		/// <summary>
		/// Has no effect outside amend mode. While the splash animation is still pending, the bar
		/// is forced hidden whatever the caller asks.
		/// </summary>
		public virtual void ViewControllerShowAmendBar(bool show)
		{
			if(this.groceryController.IsInAmendOrderMode())
			{
				if(this.splashScreenAnimation)
				{
					ShowAmendOrderBar(false);
				}
				else
				{
					ShowAmendOrderBar(show);
				}
			}
		}

		public virtual void ShowAmendOrderBar(bool show)
		{
			// Showing the bar needs the shortened frame, so the frame size is the inverse of the
			// show flag.
			ResetApplicationFrames(!show);
			if(this.amendBarView != null && this.amendBarView.View.Hidden != !show)
			{
				this.amendBarView.View.Hidden = !show;
			}
		}

		/// <summary>
		/// Only the Idle and Error slot states change the bar; any other state leaves its message
		/// as it is.
		/// </summary>
		public virtual void UpdateAmendOrderMessage()
		{
			if(this.amendBarView != null)
			{
				switch(GroceryIOC.Resolve<ISlotController>().ChosenSlotInfoState())
				{
				case SlotState.Idle:
					this.amendBarView.UpdateMessageOnChosenSlotUpdate();
					break;
				case SlotState.Error:
					amendBarView.UpdateAmendBarWithErrorState();
					break;
				}
			}
		}

		public virtual void SetSaveAmendState()
		{
			if(this.amendBarView != null)
			{
				// Save is enabled only when a basket exists, has at least one item and has a
				// non-zero guide price. Any one of these failing disables it.
				if(GroceryIOC.Resolve<IBasketController>().Basket() == null || GroceryIOC.Resolve<IBasketController>().Basket().TotalItemsCount <= 0 || GroceryIOC.Resolve<IBasketController>().Basket().BasketGuidePrice == 0)
				{
					this.amendBarView.EnableSaveButton(false);
				}
				else
				{
					this.amendBarView.EnableSaveButton(true);
				}
			}
		}

		/// <summary>
		/// Raised by the grocery controller when amend mode switches. A mode change always clears
		/// any pending save wait.
		/// </summary>
		protected virtual void HandleAmendOrderModeUpdated()
		{
			GroceryIOC.Resolve<IAnalyticsController>().TrackAmendRelatedOpertions();

			this.waitingForSaveAmendOrder = false;

			AppDelegate.Instance().SideMenuContainerViewController.ReloadSideMenuTableViewSource();
			if(groceryController.IsInAmendOrderMode() == true)
			{
				AddAmendEventHandlers(true);
				CreateAmendBar();

				// While the loading screen is still running, the bar is created hidden;
				// LoadingComplete reveals it later.
				if(loadingViewController != null && loadingViewController.loadingInitiated())
				{
					ShowAmendOrderBar(false);
				}

				GroceryViewController groceryViewController = this.NavController.TopViewController as GroceryViewController;
				GrocerySideMenuTableViewSource groceryTableViewSource = AppDelegate.Instance().SideMenuSource() as GrocerySideMenuTableViewSource;
				// The bar is shown only when the top screen is a GroceryViewController that asks
				// for it and the grocery entry is selected in the side menu. Otherwise it stays
				// hidden and the content keeps its full height.
				if(groceryTableViewSource != null && groceryViewController != null && groceryViewController.ShouldShowAmendBar() && groceryTableViewSource.IsGrocerySelected())
				{
					this.ResetApplicationFrames(false);
					groceryViewController.ResetTableFrameOnMovingToAmend();
				}
				else
				{
					ShowAmendOrderBar(false);
					this.ResetApplicationFrames(true);
				}
			}
			else
			{
				// Leaving amend mode unsubscribes the save/cancel handlers first, restores the
				// full frame and then animates the bar away.
				AddAmendEventHandlers(false);
				this.ResetApplicationFrames(true);
				DestroyAmendBar();
			}
		}

		/// <summary>
		/// Subscribes or unsubscribes all six amend save/cancel handlers as one group. The flag
		/// makes repeated calls with the same value do nothing, so handlers are never attached
		/// twice or detached when absent.
		/// </summary>
		protected void AddAmendEventHandlers(bool addEventHandlers)
		{
			if(this.amendEventHandlersAdded != addEventHandlers)
			{
				if(addEventHandlers)
				{
					this.groceryController.SaveAmendOrderUpdated +=  this.HandleSaveAmendOrderUpdated;
					this.groceryController.SaveAmendOrderUpdateError += this.HandleSaveAmendOrderUpdateError;
					this.groceryController.SaveAmendOrderUpdating += this.HandleSaveAmendOrderUpdating;
					this.groceryController.CancelAmendOrderUpdated += this.HandleCancelAmendOrderUpdated;
					this.groceryController.CancelAmendOrderUpdating += this.HandleCancelAmendOrderUpdating;
					this.groceryController.CancelAmendOrderUpdateError += this.HandleCancelAmendOrderUpdateError;
				}
				else
				{
					this.groceryController.SaveAmendOrderUpdated -=  this.HandleSaveAmendOrderUpdated;
					this.groceryController.SaveAmendOrderUpdateError -= this.HandleSaveAmendOrderUpdateError;
					this.groceryController.SaveAmendOrderUpdating -= this.HandleSaveAmendOrderUpdating;
					this.groceryController.CancelAmendOrderUpdated -= this.HandleCancelAmendOrderUpdated;
					this.groceryController.CancelAmendOrderUpdating -= this.HandleCancelAmendOrderUpdating;
					this.groceryController.CancelAmendOrderUpdateError -= this.HandleCancelAmendOrderUpdateError;
				}
				this.amendEventHandlersAdded = addEventHandlers;
			}
		}

		/// <summary>
		/// A successful save clears the wait flag, hides progress and confirms with a simple alert.
		/// </summary>
		private void HandleSaveAmendOrderUpdated(ActionResponse response)
		{
			this.waitingForSaveAmendOrder = false;
			this.ShowProgress(false, string.Empty, string.Empty);
			UIAlertView alert = new UIAlertView("",GroceryResources.Amend_Done_Sucessfully, null, GroceryResources.OK, null);
			alert.Show();
		}

		/// <summary>
		/// Marks a save as in progress; WaitingForSaveAmendOrder exposes this to other code.
		/// </summary>
		private void HandleSaveAmendOrderUpdating()
		{
			this.waitingForSaveAmendOrder = true;
			this.ShowProgress(true,string.Empty, string.Empty);
		}

		/// <summary>
		/// Clears the wait and hides progress, then routes on the API status code. One group of
		/// codes gets an OK/Retry alert that can resubmit. 2330 leaves amend mode before alerting.
		/// 2326 opens checkout inside the basket panel instead of alerting. Any other code gets a
		/// plain OK alert with no follow-up.
		/// </summary>
		protected virtual void HandleSaveAmendOrderUpdateError(ActionResponse response)
		{
			this.waitingForSaveAmendOrder = false;
			this.ShowProgress(false,string.Empty, string.Empty);

			int errorCode = response.ResponseVO.StatusCode;
			string errorDescriptionFromAPI = response.ResponseVO.Message;

			switch (errorCode) 
			{
			case 2250:
			case 2255:
			case 2260:
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, HandleAlertButtonForSaveAmendOrder);
				break;
			case 2325:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, HandleOkButtonPressedOfAlertForSaveAmendOrder);
				break;
			case 2330:
				this.groceryController.SetAmendOrderModeFalse ();
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, HandleOkButtonPressedOfAlertForSaveAmendOrder);
				break;
			case 2326:
				var checkoutFactory = GroceryIOC.Resolve<IGroceryViewControllerFactory>();
				checkoutFactory.ShowCheckoutInNavigationController(this.basketNavigationController, true);
				break;
			default:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.SaveAmendOrder, ApplicationContext.AmendSaveAmend, null);
				break;
			}
		}

		/// <summary>
		/// Same routing as the save error handler but for cancellation. There is no checkout case,
		/// and the retry resubmits the cancel.
		/// </summary>
		private void HandleCancelAmendOrderUpdateError(ActionResponse response)
		{
			this.ShowProgress(false,string.Empty, string.Empty);

			int errorCode = response.ResponseVO.StatusCode;
			string errorDescriptionFromAPI = response.ResponseVO.Message;

			switch (errorCode) 
			{
			case 2250:
			case 2255:
			case 2260:
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.CancelAmendOrder, ApplicationContext.CancelAmend, HandleAlertButtonForCancelAmendOrder);
				break;
			case 2330:
				this.groceryController.SetAmendOrderModeFalse ();
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelAmendOrder, ApplicationContext.CancelAmend, HandleOkButtonPressedOfAlertForCancelAmendOrder);
				break;
			default:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelAmendOrder, ApplicationContext.CancelAmend, null);
				break;
			}
		}

		private void HandleCancelAmendOrderUpdated(ActionResponse response)
		{
			this.ShowProgress(false, string.Empty, string.Empty);
		}

		private void HandleCancelAmendOrderUpdating()
		{
			this.ShowProgress(true, string.Empty, string.Empty);
		}

		/// <summary>
		/// Button index 1 resubmits the save; any other button just dismisses the alert.
		/// </summary>
		private void HandleAlertButtonForSaveAmendOrder(object sender, UIButtonEventArgs e)
		{
			if(e.ButtonIndex == 1)
			{
				this.groceryController.SaveAmendOrder();
			}
		}
		private void HandleOkButtonPressedOfAlertForSaveAmendOrder(object sender, UIButtonEventArgs e)
		{
			//->No action required here
		}

		/// <summary>
		/// Button index 1 resubmits the cancellation; any other button just dismisses.
		/// </summary>
		private void HandleAlertButtonForCancelAmendOrder(object sender, UIButtonEventArgs e)
		{
			if(e.ButtonIndex == 1)
			{
				this.groceryController.CancelAmendOrder();
			}
		}
		private void HandleOkButtonPressedOfAlertForCancelAmendOrder(object sender, UIButtonEventArgs e)
		{
			//->No action required here
		}

		/// <summary>
		/// Positions the greyout and basket panel for the current bounds. On iOS 7 and later the
		/// panel starts 20 points down with its height reduced by the same amount. On iPad the
		/// width is forced to 724 only on the first layout; later calls keep the panel's current
		/// width. An open panel keeps its X, while a closed one is parked just past the right edge.
		/// </summary>
		protected virtual void LayoutBasketSideMenu()
		{
			float mainWindowYOffset = 0;
			nfloat width = basketNavigationController.View.Frame.Width;
			if (GaltatiaAppDelegate.Instance().IOSVersion >= 7)
			{
				mainWindowYOffset = 20;
			}
			if (iOSUtils.IsiPad && (basketSetupComplete == false))
			{
				basketSetupComplete = true;
				width = BasketWidthiPad;
			}

			var contentView = View.Bounds;
			// On iPhone with iOS 7 or later the greyout is shifted down 20 points but keeps the
			// full bounds height.
			if (AppDelegate.Instance().IOSVersion >= 7 && !iOSUtils.IsiPad) {
				contentView.Y += 20;
			}

			greyoutView.Frame = contentView;
			basketNavigationController.View.Frame = new CGRect(basketShown ? basketNavigationController.View.Frame.X : View.Bounds.Width, mainWindowYOffset, width, View.Bounds.Height - mainWindowYOffset);
		}

		/// <summary>
		/// Fades the loading screen out over 0.1 seconds. When the fade ends, the screen is
		/// detached and disposed, the splash flag is cleared and SplashScreenCompleted is raised.
		/// </summary>
		public virtual void LoadingComplete()
		{
			loadingViewController.WillMoveToParentViewController (null);

			UIView.Animate (0.1, 0, UIViewAnimationOptions.CurveLinear, () => {
				loadingViewController.View.Alpha = 0;
			}, () => {
				loadingViewController.View.RemoveFromSuperview ();
				loadingViewController.RemoveFromParentViewController ();
				loadingViewController.Dispose ();
				loadingViewController = null;

				this.splashScreenAnimation = false;
				if(this.SplashScreenCompleted != null)
				{
					this.SplashScreenCompleted();
				}
			});

			// Runs before the fade's completion block, so loadingViewController is still set here.
			// The bar is shown only if loading was never initiated.
			if(this.groceryController.IsInAmendOrderMode() == true)
			{
				ShowAmendOrderBar(!loadingViewController.loadingInitiated());
			}
		}

		/// <summary>
		/// Presents the quick guide unless the first-launch onboarding key is already set. The flag
		/// is cleared first so ViewDidAppear does not present it again.
		/// </summary>
		private void ShowQuickScreen()
		{
			showQuickGuideScreen = false;

			if (!NSUserDefaults.StandardUserDefaults.BoolForKey ("ONBOARDING_APP_LAUNCH_FIRST_TIME")) {

				QuickGuideViewController quickGuideViewController = new QuickGuideViewController (this);
				this.PresentViewController (quickGuideViewController, false, null);
			}
		}


		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			this.UpdateBasketManagerHandlers (true);

			// Startup choice on iPhone: the splash loading screen when enabled, else the language
			// picker when several languages exist and none has been chosen, else the quick guide
			// on first appearance. On iPad none of these is shown.
			if(this.splashScreenAnimation && iOSUtils.IsiPad == false)
			{
				//Add loadingview controller
				this.loadingViewController = new LoadingViewController();
				this.AddChildViewController (loadingViewController);

				this.loadingViewController.View.Frame = View.Bounds;
				this.View.AddSubview(this.loadingViewController.View);
				this.loadingViewController.DidMoveToParentViewController(this);
			}
			else
			{
				if (iOSUtils.IsiPad == false)
				{
					bool languageSelected = NSUserDefaults.StandardUserDefaults.BoolForKey ("Language_selected");

					var languageController = GroceryIOC.Resolve<ILanguageController>();
					if (languageController.MultipleLanguagesAvailable() == true && !languageSelected) {

						this.setLanguageNavController = new UINavigationController ();
						this.AddChildViewController (this.setLanguageNavController);

						this.setLanguageNavController.View.Frame = View.Bounds;
						this.View.AddSubview(this.setLanguageNavController.View);
						this.setLanguageNavController.DidMoveToParentViewController(this);

						this.setLanguageNavController.SetViewControllers (new UIViewController[]{new SetLanguageViewController (this)}, false);
					} else {
						this.showQuickGuideScreen = true;
					}

				}
			}

			this.groceryController.AmendOrderModeUpdated += this.HandleAmendOrderModeUpdated;
			this.groceryController.ProfileUpdated += HandleProfileUpdated;

			// The greyout is added before the basket panel, so the panel sits above the backdrop
			// in the subview order.
			greyoutView = new UIView (View.Bounds);
			greyoutView.BackgroundColor = UIColorExtensions.OverlayShadowColour ();
			greyoutView.Alpha = 0;
			View.AddSubview (greyoutView);

			AddPanGesture ();
			AddBasketPanGesture ();

			// Add gesture recognisers to the greyout to enable left navigation
			var gesture = new UIPanGestureRecognizer ();
			gesture.AddTarget (() => HandlePan (gesture));
			// Drags on the greyout are only accepted in the left half of the view, leaving the
			// right half to the open panel.
			gesture.ShouldReceiveTouch += (r,t) => t.LocationInView(View).X < View.Frame.Width / 2;
			greyoutView.AddGestureRecognizer (gesture);

			// Tap gesture to go back to previous screen
			var tapGreyout = new UITapGestureRecognizer ();
			tapGreyout.ShouldReceiveTouch += ShouldReccieveTouch;
			tapGreyout.AddTarget (() => OnViewTapped (tapGreyout));
			greyoutView.AddGestureRecognizer (tapGreyout);

			// Add the basket
			basketNavigationController = new UINavigationController ();
			AddChildViewController (basketNavigationController);
			sideBasketViewController = AppDelegate.Instance().BasketViewController();

			var frame = View.Bounds;
			// Starts the panel with X equal to the view width, fully off-screen to the right.
			frame.X = + frame.Width;
			if (iOSUtils.IsiPad)
			{
				frame.Width = BasketWidthiPad;
			}
			basketNavigationController.View.Frame = frame;
			View.AddSubview (basketNavigationController.View);
			basketNavigationController.DidMoveToParentViewController(this);
			basketNavigationController.SetViewControllers (new UIViewController[]{sideBasketViewController}, false);
			basketNavigationController.View.ClipsToBounds=false;

			// Runs after the views are built; it may subscribe to checkout completion or to app
			// option updates.
			this.CheckIfAppRatingIsAllowedFromLeanPlum();
		}

		private void HandleProfileUpdated()
		{
			sideMenuTableViewController.Refresh ();
		}
			
		/// <summary>
		/// Replaces the panel's root with a fresh basket controller from AppDelegate after
		/// disposing the old one. Any controllers pushed on the basket stack are dropped with it.
		/// </summary>
		public virtual void ReloadBasketViewController()
		{
			sideBasketViewController.RemoveFromParentViewController();
			sideBasketViewController.Dispose();

			sideBasketViewController = AppDelegate.Instance().BasketViewController();

			this.basketNavigationController.SetViewControllers(new UIViewController[]{sideBasketViewController},false);
		}

		public void AddBasketPanGesture()
		{
			// Add the basket swipe handler
			var basketGesture = new UIPanGestureRecognizer ();
			basketGesture.AddTarget (() => HandleRightDrag (basketGesture));
			// Only touches more than 290 points from the left of the navigation bar start a basket
			// drag.
			basketGesture.ShouldReceiveTouch += (r,t) => t.LocationInView(navController.NavigationBar).X > 290;
			this.navController.NavigationBar.AddGestureRecognizer (basketGesture);

		}

		/// <summary>
		/// Drives the basket drag only when the top screen is a GroceryViewController that shows a
		/// basket and allows side drags. Signed-out users get no drag, only a login prompt when the
		/// gesture ends. On Began the start offset is recorded, on Ended ShowBasket() settles by
		/// the last direction, and otherwise the current translation moves the panel.
		/// </summary>
		public void HandleRightDrag(UIPanGestureRecognizer recognizer)
		{
			// If top view controller is grocery and it should show the basket
			var vc = navController.TopViewController as GroceryViewController;
			if(vc != null && vc.ShowBasket && vc.ShouldAllowLHNDrag())
			{
				if(groceryController.SignedIn())
				{
					if (recognizer.State == UIGestureRecognizerState.Began)
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("Basket", "Swipe", false);
						StartBasketNavigationPan(recognizer.TranslationInView(navController.NavigationBar).X);
					}
					else if (recognizer.State == UIGestureRecognizerState.Ended)
					{
						ShowBasket();
					}
					else if ((recognizer.State != UIGestureRecognizerState.Cancelled) || (recognizer.State != UIGestureRecognizerState.Possible) || (recognizer.State != UIGestureRecognizerState.Failed))
					{
						ShowBasketForOffset (recognizer.TranslationInView (navController.NavigationBar).X);
					}
				}
				else
				{
					//ask user to login
					if (recognizer.State == UIGestureRecognizerState.Ended)
					{
						GroceryIOC.Resolve<IUserManager>().ShowLogin();
					}
				}
			}
		}

		protected virtual bool ShouldAllowLHNDrag()
		{
			return true;
		}

		protected void AddPanGesture()
		{
			// Add the navigation bar gesture handler
			var gesture = new UIPanGestureRecognizer ();
			gesture.AddTarget (() => HandleDrag (gesture));
			// Edge-swipe zone for the side menu: the left tenth of the navigation bar, e.g. the
			// first 32 points of a 320-point bar, and only while ShouldAllowLHNDrag allows it.
			gesture.ShouldReceiveTouch += (r,t) => ShouldAllowLHNDrag() && t.LocationInView(navController.NavigationBar).X < this.navController.NavigationBar.Frame.Width / 10;
			this.navController.NavigationBar.AddGestureRecognizer (gesture);

		}

		/// <summary>
		/// Ends editing first so any keyboard is dismissed before the menu slides. Drags are
		/// ignored while the basket panel is open.
		/// </summary>
		protected void HandleDrag(UIPanGestureRecognizer recognizer)
		{
			View.EndEditing (true);
			var vc = navController.TopViewController as GaltatiaViewController;
			if(vc != null && !IsBasketShown() && vc.ShouldAllowLHNDrag())
			{
				if (recognizer.State == UIGestureRecognizerState.Began)
				{
					GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Swipe", false);
					StartLeftNavigationPan (recognizer.TranslationInView (navController.NavigationBar).X);
				}
				else if (recognizer.State == UIGestureRecognizerState.Ended)
				{
					EndLeftNavigationPan (recognizer.TranslationInView (navController.NavigationBar).X);
				}
				else if ((recognizer.State != UIGestureRecognizerState.Cancelled) || (recognizer.State != UIGestureRecognizerState.Possible) || (recognizer.State != UIGestureRecognizerState.Failed))
				{
					ShowLeftNavigationForOffset (recognizer.TranslationInView (navController.NavigationBar).X);
				}
			}
		}

		/// <summary>
		/// Drags from the greyout move the open panel. The translation is clamped to 0..1024, so
		/// -30 becomes 0 and 1500 becomes 1024, and then passed to HandleBasketPanning. On Ended
		/// the panel always closes through AppDelegate.
		/// </summary>
		private void HandlePan(UIPanGestureRecognizer recognizer)
		{
			var hideGreyOut = recognizer.TranslationInView(greyoutView).X;

			nfloat lastX = 0;

			if (recognizer.State == UIGestureRecognizerState.Began)
			{
				lastX = hideGreyOut;
			}
			else if (recognizer.State == UIGestureRecognizerState.Ended)
			{
				AppDelegate.Instance ().ShowBasket (false);
			}
			else if ((recognizer.State != UIGestureRecognizerState.Cancelled) || (recognizer.State != UIGestureRecognizerState.Possible) || (recognizer.State != UIGestureRecognizerState.Failed))
			{
				if (hideGreyOut < 0)
					hideGreyOut = 0;
				if (hideGreyOut > 1024)
					hideGreyOut = 1024;

				if (hideGreyOut >= 0 && hideGreyOut <= 1024)
				{
					if (hideGreyOut != lastX)
					{
						lastX = hideGreyOut;
						HandleBasketPanning (hideGreyOut);
					}
				}
			}
		}

		protected void OnViewTapped(UIGestureRecognizer sender)
		{
			ShowBasket (false);
		}

		/// <summary>
		/// The greyout tap only closes something while the basket is open; otherwise touches pass
		/// it by.
		/// </summary>
		private bool ShouldReccieveTouch(UIGestureRecognizer gr, UITouch touch)
		{
			if (basketShown)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Layout is redone here because the view's final bounds are known at this point; the quick
		/// guide is presented afterwards when startup asked for it.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);
			LayoutBasketSideMenu ();

			if (showQuickGuideScreen) {
				ShowQuickScreen ();
			}
		}

		public override void WillAnimateRotation(UIInterfaceOrientation toInterfaceOrientation, double duration)
		{
			base.WillAnimateRotation (toInterfaceOrientation, duration);
			LayoutBasketSideMenu ();
		}

		/// <summary>
		/// Opens the panel first so the checkout flow starts inside the visible basket.
		/// </summary>
		public void InitiateCheckout()
		{
			ShowBasket(true);
			sideBasketViewController.InitiateCheckout();
		}

		/// <summary>
		/// If the FirstUpdateEventOccurred option is not set yet, subscribes to option updates and
		/// re-checks on each one. Once it is set, the rating data is updated and checkout
		/// completion is subscribed at most once, guarded by appRatingSetup.
		/// </summary>
		public void CheckIfAppRatingIsAllowedFromLeanPlum()
		{
			var appOptions = GroceryIOC.Resolve<IAppOptions>();
			if (appOptions.GetApplicationOption(ApplicationOption.FirstUpdateEventOccurred))
			{
				if(!appRatingSetup && appOptions.GetApplicationOption(ApplicationOption.AllowAppRating))
				{
					AppRatingHelper.UpdateAppRatingData ((NSBundle.MainBundle.InfoDictionary [new NSString("CFBundleShortVersionString")]).ToString ());

					var checkoutController = GroceryIOC.Resolve<ICheckoutController>();
					checkoutController.CheckoutDone+=HandleCheckoutSuccessful;
				}
				appRatingSetup = true;
			}
			else
			{
				appOptions.ApplicationOptionUpdated += HandleApplicationOptionUpdated;
			}
		}

		private void HandleApplicationOptionUpdated (ApplicationOption applicationOption)
		{
			this.CheckIfAppRatingIsAllowedFromLeanPlum ();
		}

		/// <summary>
		/// Each completed checkout adds one to the helper's count. The helper then decides against
		/// the configured number whether the rating prompt appears.
		/// </summary>
		public void HandleCheckoutSuccessful()
		{
			var appOptions = GroceryIOC.Resolve<IAppOptions>();

			int maximumCheckoutsForAppRating = appOptions.GetApplicationNumber (ApplicationNumber.CheckoutsForAppRating);

			AppRatingHelper.IncrementCheckOutsCountByOne ();

			if (AppRatingHelper.ValidateToDisplayAppRatingPopup (maximumCheckoutsForAppRating)) {
				this.ShowRateThisAppPopup ();	
			}

		}

		/// <summary>
		/// Passing null pops the main stack back to a fresh main view controller. The basket is
		/// then shown or hidden according to the one-shot request, which is cleared, and an open
		/// side menu is closed.
		/// </summary>
		public virtual void ResetToHomeScreen()
		{
			PopToViewControllerInNavgiationController(navController, null);
			AppDelegate.Instance().ShowBasket(shouldResetToBasket);
			shouldResetToBasket = false;

			if (SideMenuVisible ()) {
				ToggleSideMenu ();
			}
		}

		private void ShowRateThisAppPopup()
		{
			var alert = new UIAlertView (GroceryResources.RateTheAppTitle, GroceryResources.RateTheAppMessage, null, GroceryResources.RateTheAppOkButtonTitle, GroceryResources.RateTheAppLaterButtonTitle, GroceryResources.RateTheAppNoButtonTitle);
			alert.Clicked += HandleRateAppAlertOptionClicked;
			alert.Show ();
		}

		/// <summary>
		/// Index 0 is the first (OK) button, 1 remind-later and 2 no-thanks, following the
		/// constructor order. Both 0 and 2 store the current version and the no-thanks flag. Index
		/// 1 resets the checkout count so the prompt needs a new round of checkouts.
		/// </summary>
		private void HandleRateAppAlertOptionClicked (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 2) {
				//No Thanks
				AppRatingHelper.SetNoThanksTapped(true);
				AppRatingHelper.SetReviewedAppVersionString ((NSBundle.MainBundle.InfoDictionary [new NSString("CFBundleShortVersionString")]).ToString ());

			} else if (e.ButtonIndex == 0) {
				//Ok, Rate This Version
				AppRatingHelper.SetReviewedAppVersionString ((NSBundle.MainBundle.InfoDictionary [new NSString("CFBundleShortVersionString")]).ToString ());
				AppRatingHelper.SetNoThanksTapped(true);
				if (iOSUtils.IsiPad) {
					UIApplication.SharedApplication.OpenUrl (NSUrl.FromString ("itms-apps://itunes.apple.com/app/idIPAD_APP_ID"));
				} else {
					UIApplication.SharedApplication.OpenUrl (NSUrl.FromString ("itms-apps://itunes.apple.com/app/idIPHONE_APP_ID"));
				}

			} else if (e.ButtonIndex == 1) {
				//Remind Me Later
				AppRatingHelper.ResetCheckOutsCountToZero ();
			}
		}

		public void ResetToBasket(bool shouldResetToBasket)
		{
			this.shouldResetToBasket = shouldResetToBasket;
		}

		/// <summary>
		/// Searches the stack from the top down and picks the topmost controller whose type name,
		/// without namespace, matches. If nothing matches, vc stays null and the stack is reset to
		/// the main view controller.
		/// </summary>
		public void PopToViewControllerOfTypeInNavgiationController(UINavigationController theNavigationController, Type viewControllerType)
		{
			if (theNavigationController != null)
			{
				if(viewControllerType != null)
				{
					UIViewController vc = null;

					string className = viewControllerType.Name;
					for (int i = theNavigationController.ChildViewControllers.Count () - 1; i >= 0; i--)
					{
						if(theNavigationController.ChildViewControllers[i].GetType().Name.Equals (className))
						{
							vc = theNavigationController.ChildViewControllers[i];
							break;
						}
					}

					PopToViewControllerInNavgiationController (theNavigationController, vc);
				}
			}
		}

		/// <summary>
		/// Walks down from the controller just below the top, disposing each one until the target
		/// is found. With stack [A,B,C,D] and target B, C is disposed and then the stack pops to B;
		/// D is not disposed here. If the target is never found, the stack is replaced by the
		/// target alone, animated, or by the main view controller when the target is null.
		/// </summary>
		public void PopToViewControllerInNavgiationController(UINavigationController theNavigationController, UIViewController theViewController = null)
		{
			if (theNavigationController != null)
			{
				bool lastElementFoundNotToBeDisposed = false; 
				if(theNavigationController.ChildViewControllers.Count() > 1)
				{
					for(int i = theNavigationController.ChildViewControllers.Count() - 2 ; i >= 0 ; i--)
					{
						UIViewController childViewController = theNavigationController.ChildViewControllers[i];
						if(childViewController == theViewController)
						{
							lastElementFoundNotToBeDisposed = true;
							break;
						}
						else
						{
							childViewController.Dispose();
						}
					}
				}
				else if(theNavigationController.ChildViewControllers[0] == theViewController)//the prev window to be popped to is having same view controller as current
				{
					lastElementFoundNotToBeDisposed = true;
				}

				if(!lastElementFoundNotToBeDisposed)
				{
					if(theViewController == null)
					{
						theNavigationController.SetViewControllers(new UIViewController[]{AppDelegate.Instance().MainViewController()},false);
					}
					else
					{
						theNavigationController.SetViewControllers(new UIViewController[]{theViewController},true);
					}
				}
				else
				{
					// Popping is skipped when the target is already on top.
					if (theNavigationController.TopViewController != theViewController)
					{
						theNavigationController.PopToViewController (theViewController, true);
					}
				}
			}
		}

		/// <summary>
		/// Reuses one onboarding controller, re-initialises it and fades it in over one second as a
		/// full-screen subview. Hiding is delegated to DestroyOnboardingViewController.
		/// </summary>
		public void ShowOnboarding(bool showBasket, bool show, bool hideBackground = false)
		{
			if(show)
			{
				if(onboardingViewController == null)
				{
					onboardingViewController = new OnboardingViewController();
				}

				if (hideBackground) {
					this.onboardingViewController.Initialise (showBasket, hideBackground);
				} else {
					this.onboardingViewController.Initialise (showBasket, false);
				}

				this.onboardingViewController.View.Alpha = 0.0f;

				ShowViewFullScreen(this.onboardingViewController.View);

				UIView.Animate (1, 0, UIViewAnimationOptions.CurveEaseInOut, () => {
					this.onboardingViewController.View.Alpha = 1.0f;
				}, () => {
				});
			}
			else
			{
				DestroyOnboardingViewController();
			}
		}

		public OnboardingViewController GetOnboardingViewController
		{
			get { return this.onboardingViewController; }
		}

		/// <summary>
		/// Fades out over 0.3 seconds before disposing. The completion re-checks the field because
		/// another call may already have cleared it during the fade.
		/// </summary>
		private void DestroyOnboardingViewController()
		{
			if(onboardingViewController != null)
			{
				UIView.Animate (0.3, 0, UIViewAnimationOptions.CurveEaseInOut, () => {
					this.onboardingViewController.View.Alpha = 0;
				}, () => {
					if(this.onboardingViewController != null)
					{
						this.onboardingViewController.View.RemoveFromSuperview();
						this.onboardingViewController.Dispose();
						this.onboardingViewController = null;
					}
				});
			}
		}

		/// <summary>
		/// Showing while already shown does nothing. A new show first removes any leftover view,
		/// such as one still fading out. A hide fades out and destroys the view only if no show
		/// arrived meanwhile. For example, hide then show within 0.3 seconds: the show replaces the
		/// fading view, and the old completion sees showingProgress true and leaves the new view
		/// alone.
		/// </summary>
		public void ShowProgress(bool show, string title, string message)
		{
			if (show) {
				if(!showingProgress)
				{
					DestroyProgress ();
					progressView = (GroceryProgressView)UIViewExtensions.LoadViewFromNib ("GroceryProgressView", null);
					progressView.SetAccessibilityId ("progress_view");
					progressView.Alpha = 0;
					progressView.Frame = View.Bounds;
					View.AddSubview (progressView);
					progressView.Initialise (title, message, false);
					progressView.ShowProgress (true);
					UIView.Animate (0.3, () => {
						progressView.Alpha = 1;
					});
				}
			} else {
				if(showingProgress)
				{
					UIView.Animate (0.3, () => {
						progressView.Alpha = 0;
					}, () => {
						if(!showingProgress)
						{
							DestroyProgress ();
						}
					});
				}
			}
			showingProgress = show;
		}

		private void DestroyProgress()
		{
			if (progressView != null) {
				progressView.ShowProgress (false);
				progressView.RemoveFromSuperview ();
				progressView.Dispose ();
				progressView = null;
			}
		}

		protected virtual void CheckAmendBarBasket()
		{

		}

		/// <summary>
		/// basketShown is set before the animation, so IsBasketShown and the greyout tap react at
		/// once. Closing moves the panel to the view width and fades it and the greyout out.
		/// Opening moves it to 300 on iPad or 0 on iPhone and fades both in.
		/// </summary>
		public void ShowBasket(bool show)
		{
			basketShown = show;

			nfloat newX = 0;

			CheckAmendBarBasket();

			if (!show)
			{
				newX = View.Bounds.Width;
				GroceryIOC.Resolve<IAnalyticsController>().TrackBasketPreviousPageName();
			}
			else
			{
				// Opening the basket counts as visiting it, which stops
				// ValidateForShowingOnboarding from showing the basket hint later.
				NSUserDefaults.StandardUserDefaults.SetBool (true,"ONBOARDING_BASKET_VIEW_VISITED");
				AppDelegate.Instance().ShowOnboarding(false, false);

				if (iOSUtils.IsiPad)
					newX = BasketOffsetiPad;
				else
				{
					// On iPhone the basket stack is popped back to any controller whose type name
					// is BasketViewController before the panel slides in.
					foreach (UIViewController viewController in basketNavigationController.ViewControllers) {
						var name = viewController.GetType().Name;
						if(viewController.GetType().Name.Equals(typeof(BasketViewController).Name)){
							basketNavigationController.PopToViewController (viewController, true);
						}
					}
				}
				sideBasketViewController.ShowBasketPrerequisites ();
			}

			UIView.Animate(0.3, 0, UIViewAnimationOptions.CurveEaseInOut, () => {
				basketNavigationController.View.Frame = new CGRect(newX, basketNavigationController.View.Frame.Y, basketNavigationController.View.Frame.Width, basketNavigationController.View.Frame.Height);
				basketNavigationController.View.Alpha = !show ? 0 : 1;
				greyoutView.Alpha = !show ? 0 : 1;
			}, () =>{
				// After closing, progress is hidden and the basket stack is trimmed back to the
				// side basket controller, so the next open starts at the basket.
				if (!show)
				{
					sideBasketViewController.ShowProgress(false);
					PopToViewControllerInNavgiationController (basketNavigationController, sideBasketViewController);
				}
			});
		}
		public bool IsBasketShown()
		{
			return basketShown;
		}

		/// <summary>
		/// Used at the end of a drag: opens if the last movement went left, closes otherwise.
		/// </summary>
		public void ShowBasket()
		{
			ShowBasket(lastBasketPanOffsetLesser);
		}

		/// <summary>
		/// Sends any onboarding overlay behind the panel and seeds the last offset, so the first
		/// direction comparison is made against the drag's starting point.
		/// </summary>
		public void StartBasketNavigationPan(nfloat basketNavigationPanOffset)
		{
			if(this.onboardingViewController != null)
			{
				View.SendSubviewToBack (onboardingViewController.View);
			}

			lastBasketDragOffset = basketNavigationPanOffset;
			ShowBasketForOffset(basketNavigationPanOffset);
		}

		/// <summary>
		/// Translation is negative for a leftward drag. Frame X is width plus offset, clamped on
		/// iPad so it never goes left of 300. Alpha grows linearly and reaches 1 after a seventh of
		/// the usable width. For example, iPhone width 320 and offset -20 give X 300 and alpha 20 /
		/// 45.7 ≈ 0.44.
		/// </summary>
		public void ShowBasketForOffset(nfloat offset)
		{
			nfloat newWindowOffset = View.Bounds.Width + offset;
			nfloat basketOffset = 0f;
			if (iOSUtils.IsiPad)
			{
				basketOffset = BasketOffsetiPad;
				if (newWindowOffset < BasketOffsetiPad)
				{
					newWindowOffset = BasketOffsetiPad;
				}
			}
			
			var newAlpha = offset / (-(View.Bounds.Width - basketOffset) / 7);

			basketNavigationController.View.Frame = new CGRect(newWindowOffset, basketNavigationController.View.Frame.Y, basketNavigationController.View.Frame.Width, basketNavigationController.View.Frame.Height);
			basketNavigationController.View.Alpha = newAlpha;

			greyoutView.Alpha = newAlpha;


			// The direction only updates on an actual change, so repeated equal offsets keep the
			// previous direction.
			if (lastBasketDragOffset != offset)
			{
				lastBasketPanOffsetLesser = offset < lastBasketDragOffset;
				lastBasketDragOffset = offset;
			}
		}


		/// <summary>
		/// Takes a non-negative offset from the open position, measured rightward. X is offset plus
		/// the iPad base. Alpha is the remaining distance over a seventh of the usable width, e.g.
		/// iPhone width 320 and offset 300 give 20 / 45.7 ≈ 0.44.
		/// </summary>
		public void HandleBasketPanning(nfloat offset)
		{
			nfloat basketOffset = 0f;
			if (iOSUtils.IsiPad)
			{
				basketOffset = BasketOffsetiPad;
			}
			var newAlpha = (View.Bounds.Width - basketOffset - offset) / ((View.Bounds.Width - basketOffset) / 7);

			this.basketNavigationController.View.Frame = new CGRect(offset+basketOffset, this.basketNavigationController.View.Frame.Y, this.basketNavigationController.View.Frame.Width, this.basketNavigationController.View.Frame.Height);
			this.greyoutView.Alpha = newAlpha;
			this.basketNavigationController.View.Alpha = newAlpha;
		}


		/// <summary>
		/// Adds the view on top of all current subviews, sized to the container's bounds.
		/// </summary>
		public void ShowViewFullScreen(UIView view)
		{
			view.Frame = View.Bounds;
			View.AddSubview (view);
		}

		/// <summary>
		/// Any onboarding overlay is hidden whenever the menu is pulled. On iPad, for a signed-in
		/// user who has not yet seen the OK hint and whose LHN onboarding has been shown, the hint
		/// is scheduled 0.8 seconds later (800 * 0.001 seconds).
		/// </summary>
		protected override void SideMenuPulledOpen()
		{
			GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Swipe", false);
			bool onBoardingIPad_OK_VISITED = NSUserDefaults.StandardUserDefaults.BoolForKey ("OK_ONBOARDING_VISITED");
			bool onBoardingIPad_SHOW = NSUserDefaults.StandardUserDefaults.BoolForKey ("LHN_ONBOARDING_SHOWN");
			ShowOnboarding(false, false);
			if (iOSUtils.IsiPad && groceryController.SignedIn () && !onBoardingIPad_OK_VISITED) {

				if (onBoardingIPad_SHOW == true) {
					this.PerformSelector (new Selector ("OKOnboardingScreen"), null, 800 * 0.001);
				}
			}
		}

		/// <summary>
		/// Same iPad hint condition as when the menu is pulled open, with an extra analytics event
		/// before scheduling.
		/// </summary>
		protected override void SideMenuOpened()
		{
			bool onBoardingIPad_OK_VISITED = NSUserDefaults.StandardUserDefaults.BoolForKey ("OK_ONBOARDING_VISITED");
			bool onBoardingIPad_SHOW = NSUserDefaults.StandardUserDefaults.BoolForKey ("LHN_ONBOARDING_SHOWN");

			if (iOSUtils.IsiPad && groceryController.SignedIn () && !onBoardingIPad_OK_VISITED) {
				if (onBoardingIPad_SHOW == true) {

					GroceryIOC.Resolve<IAnalyticsController>().TrackTapLHNFromHomePage();

					this.PerformSelector (new Selector ("OKOnboardingScreen"), null, 800 * 0.001);
				}
			}

		}

		protected override void SideMenuClosed()
		{

		}

		/// <summary>
		/// Exported under this selector name so PerformSelector can call it after a delay. Shows
		/// the overlay with its background hidden and places the blue image, the tick button at the
		/// same origin and a label to the right of the tick. A TaskTimer also calls the dismiss
		/// handler. The visited key is set so the hint appears once.
		/// </summary>
		[Export("OKOnboardingScreen")]
		private void OKOnboardingScreen()
		{
			ShowOnboarding(false, true, true);

			var imageLHN = new UIImage ("Images/iPad/OnBoarding/LHN2_bg_blue.png");
			var okImage = new UIImage ("Images/iPad/OnBoarding/LHN2_tick_icon.png");

			var lhnImageframe = new CGRect (305, 70, imageLHN.Size.Width, imageLHN.Size.Height);

			var okImageframe = new CGRect (lhnImageframe.X, lhnImageframe.Y, okImage.Size.Width, okImage.Size.Height);

			AppDelegate.Instance ().GroceryContainerViewController.onboardingViewController.InsertImageView ("Images/iPad/OnBoarding/LHN2_bg_blue.png", lhnImageframe, true);

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertButton ("Images/iPad/OnBoarding/LHN2_tick_icon.png", okImageframe, null, "button_ok", OKOnboardingPressed);

			var fontAttributes = new CTStringAttributes();
			fontAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(14.0f).Name, 14);

			var regularFontAttributes = new NSMutableAttributedString("The main menu helps   you get to all other sections nice and quickly.", fontAttributes);

			regularFontAttributes.AddAttributes(new UIStringAttributes() { ParagraphStyle = new NSMutableParagraphStyle() { LineSpacing = 2 } }, new NSRange(0, regularFontAttributes.Length));

			var contentFrame = new CGRect(lhnImageframe.X + okImage.Size.Width, lhnImageframe.Y + 7, lhnImageframe.Size.Width - 55, lhnImageframe.Size.Height - 20);

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertLabelWithAttributedString (regularFontAttributes, contentFrame);

			var timer = new TaskTimer (3000);
			timer.TimerEvent += OKOnboardingPressed;
			timer.Start ();

			NSUserDefaults.StandardUserDefaults.SetBool (true,"OK_ONBOARDING_VISITED");
		}

		public void OKOnboardingPressed (object sender, EventArgs e)
		{
			AppDelegate.Instance ().ShowOnboarding(false, false);
		}

		/// <summary>
		/// The choice is flushed to disk at once so the picker is not shown again on the next
		/// launch.
		/// </summary>
		public void SetLanguageViewDone()
		{
			RemoveSelectLanguageScreen ();
			NSUserDefaults.StandardUserDefaults.SetBool (true, "Language_selected");
			NSUserDefaults.StandardUserDefaults.Synchronize ();
		}

		/// <summary>
		/// The quick guide check runs before the 0.1-second fade starts, and the language
		/// navigation controller is disposed and cleared once the fade ends. With several languages
		/// available the main screen is then reset.
		/// </summary>
		public void RemoveSelectLanguageScreen()
		{
			this.setLanguageNavController.WillMoveToParentViewController (null);


			ShowQuickScreen ();

			UIView.Animate (0.1, 0, UIViewAnimationOptions.CurveLinear, () => {
				this.setLanguageNavController.View.Alpha = 0;
			}, () => {
				this.setLanguageNavController.View.RemoveFromSuperview ();
				this.setLanguageNavController.RemoveFromParentViewController ();
				this.setLanguageNavController.Dispose ();
				this.setLanguageNavController = null;
			});

			var languageController = GroceryIOC.Resolve<ILanguageController>();
			if (languageController.MultipleLanguagesAvailable() == true)
			{
				ResetToHomeScreen ();
			}

		}

		/// <summary>
		/// Removes the overlay added by AddOverlay once the long process is complete
		/// </summary>
		public void RemoveOverlay()
		{
			if (overlayForSearch != null) {
				overlayForSearch.RemoveFromSuperview ();
				overlayForSearch.Dispose ();
				overlayForSearch = null;
			}
		}
		/// <summary>
		/// This method can be called from child view controller in case a long process is going to happen as result of users input
		/// and we want to grey out the users input until the process is complete
		/// </summary>
		public void AddOverlay()
		{
			// Adding again while an overlay exists does nothing, so one RemoveOverlay always
			// clears it. The view is black at 10 percent alpha over the full bounds.
			if (overlayForSearch == null) {
				overlayForSearch = new UIView(View.Bounds);
				overlayForSearch.Alpha = 0.1f;
				overlayForSearch.BackgroundColor = UIColor.Black;
				View.AddSubview (overlayForSearch);
			}
		}

		/// <summary>
		/// The search overlay is removed only on an explicit dispose, then the base cleanup runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {

				RemoveOverlay ();
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Dismisses the modally presented quick guide.
		/// </summary>
		public void QuickGuideViewDone()
		{
			DismissViewController (true, null);
		}

		/// <summary>
		/// Builds the side-menu hint: background image, a burger button that opens the menu, a
		/// finger image, an OK button and a label made of regular and bold runs. The LHN identifier
		/// set here is checked by OnboardingBackgroundTapped and OnboardingViewDismissed to arm the
		/// basket hint next.
		/// </summary>
		public void SetUpOnBoardingLHNUI()
		{
			AppDelegate.Instance ().ShowOnboarding (true, true);

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.sourceDelegate = this;
			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.SetOnboardingIdentifier ("LHN_ONBOARDING_IDENTIFIER");

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertImageView ("Images/ONBOARDING/LHN_bg_blue.png", new CGRect ((nfloat)2.0, (nfloat)21.0, (nfloat)178.00, (nfloat)172.00), true);

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertButton ("Images/ONBOARDING/burger_icon.png", new CGRect ((nfloat)2.0, (nfloat)21.0, (nfloat)45.00, (nfloat)42.0), null, "action_bar_up_navigation", OnBoardingLHNButtonTapped);

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertImageView ("Images/ONBOARDING/LHN_finger_icon.png", new CGRect ((nfloat)44.0, (nfloat)23.0, (nfloat)88.0, (nfloat)64.00), false);

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertButton ("Images/ONBOARDING/button_ok_LHN.png", new CGRect ((nfloat)100.0, (nfloat)159.00, (nfloat)74.00, (nfloat)28.0), "Ok, got it", "ok_gotit_btn", OkButtonTapped);

			var fontAttributes = new CTStringAttributes();
			fontAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(14.0f).Name, 14);

			var boldFontAttributes = new CTStringAttributes();
			boldFontAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueBoldFont(14.0f).Name, 14);



			var regularFontAttributes = new NSMutableAttributedString("To open the ", fontAttributes);

			var boldFontAttributes1 = new NSMutableAttributedString("main menu,", boldFontAttributes);

			var regularFontAttributes1 = new NSMutableAttributedString(" just ", fontAttributes);
			var boldFontAttributes2 = new NSMutableAttributedString("tap ", boldFontAttributes);
			var regularFontAttributes2 = new NSMutableAttributedString("this button or ", fontAttributes);
			var boldFontAttributes3 = new NSMutableAttributedString("swipe ", boldFontAttributes);
			var regularFontAttributes3 = new NSMutableAttributedString("from the left.", fontAttributes);


			regularFontAttributes.Append(boldFontAttributes1);

			regularFontAttributes.Append(regularFontAttributes1);
			regularFontAttributes.Append(boldFontAttributes2);
			regularFontAttributes.Append(regularFontAttributes2);
			regularFontAttributes.Append(boldFontAttributes3);
			regularFontAttributes.Append(regularFontAttributes3);

			// Line spacing is applied over the whole appended string, so every run gets the same
			// spacing.
			regularFontAttributes.AddAttributes(new UIStringAttributes() { ParagraphStyle = new NSMutableParagraphStyle() { LineSpacing = 2 } }, new NSRange(0, regularFontAttributes.Length));

			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertLabelWithAttributedString (regularFontAttributes, new CGRect ((nfloat)52.0, (nfloat)80.00, (nfloat)120.0, (nfloat)100));

			AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.AllowLHNDrag(true);
		}

		public void OnBoardingLHNButtonTapped(object sender, EventArgs e)
		{
			AppDelegate.Instance ().ShowOnboarding (false, false);
			var vc = this.NavController.TopViewController as GroceryViewController;
			vc.OpenSideMenu ();
		}

		/// <summary>
		/// Hides the overlay and then follows the background-tap path, so the basket hint may
		/// follow.
		/// </summary>
		private void OkButtonTapped(object sender, EventArgs e)
		{
			AppDelegate.Instance ().ShowOnboarding (false, false);
			this.OnboardingBackgroundTapped ();
		}

		/// <summary>
		/// After the side-menu hint, the basket hint is armed and a check runs 0.5 seconds later
		/// through the exported selector.
		/// </summary>
		public void OnboardingBackgroundTapped()
		{
			if (AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.OnboardingIdentifier() == "LHN_ONBOARDING_IDENTIFIER") {
				NSUserDefaults.StandardUserDefaults.SetBool(true, "ONBOARDING_BASKET_SHOW");
			}
			this.PerformSelector (new Selector("ValidateForShowingOnboarding"), null, 500 * 0.001);
		}

		public void OnboardingViewDismissed() 
		{
			if (AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.OnboardingIdentifier() == "LHN_ONBOARDING_IDENTIFIER") {
				NSUserDefaults.StandardUserDefaults.SetBool(true, "ONBOARDING_BASKET_SHOW");
			}
		}

		/// <summary>
		/// Same toggle pattern as the amend handlers: the flag makes repeated adds or removes do
		/// nothing.
		/// </summary>
		protected void UpdateBasketManagerHandlers(bool add)
		{
			if (this.basketHandlersAdded != add)
			{
				if (add)
				{
					GroceryIOC.Resolve<IBasketController>().BasketUpdated+=HandleBasketUpdated;
				}
				else
				{
					GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
				}
				this.basketHandlersAdded = add;
			}
		}

		/// <summary>
		/// The show flag is cleared first so the hint is not queued again. The image is
		/// right-aligned, 191 points wide, e.g. X 129 in a 320-point view. On iPad the finger moves
		/// 2 points left, the label widens to 150 and the font is 14 instead of 13. The label frame
		/// is given zero height.
		/// </summary>
		public virtual void showBasketOnboarding()
		{
			NSUserDefaults.StandardUserDefaults.SetBool(false, "ONBOARDING_BASKET_SHOW");
			AppDelegate.Instance().ShowOnboarding(true,true);
			AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.AllowLHNDrag(true);

			CGRect imageFrame = new CGRect((View.Bounds.Width - 191), (nfloat)22.0, 191, 156);

			AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertImageView("Images/ONBOARDING/Basket_bg_blue.png", imageFrame, true);

			nfloat xValue = imageFrame.X;
			nfloat minimWidth = 140;
			CTStringAttributes fontAttributes = new CTStringAttributes();
			CTStringAttributes boldFontAttributes = new CTStringAttributes();

			if (iOSUtils.IsiPad)
			{
				xValue = imageFrame.X-2;
				minimWidth = 150;
				fontAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(14.0f).Name, 14);
				boldFontAttributes.Font = new CTFont(UIFontExtensions.HelveticaBoldFont(14.0f).Name, 14);
			}
			else
			{
				fontAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(13.0f).Name, 13);
				boldFontAttributes.Font = new CTFont(UIFontExtensions.HelveticaBoldFont(13.0f).Name, 13);
			}

			CGRect fingerFrame = new CGRect(xValue,imageFrame.Y,(nfloat)116.00,(nfloat)65);
			AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertImageView("Images/ONBOARDING/Basket_finger_icon.png",fingerFrame,false);

			NSMutableAttributedString nsmAttrString1 = new NSMutableAttributedString("To open your ", fontAttributes);
			NSMutableAttributedString nsmAttrString2 = new NSMutableAttributedString("basket, ", boldFontAttributes);
			NSMutableAttributedString nsmAttrString3 = new NSMutableAttributedString("just ", fontAttributes);
			NSMutableAttributedString nsmAttrString4 = new NSMutableAttributedString("tap ", boldFontAttributes);
			NSMutableAttributedString nsmAttrString5 = new NSMutableAttributedString("this button or ", fontAttributes);
			NSMutableAttributedString nsmAttrString6 = new NSMutableAttributedString("swipe ", boldFontAttributes);
			NSMutableAttributedString nsmAttrString7 = new NSMutableAttributedString("from the right.", fontAttributes);

			nsmAttrString1.Append(nsmAttrString2);
			nsmAttrString1.Append(nsmAttrString3);
			nsmAttrString1.Append(nsmAttrString4);
			nsmAttrString1.Append(nsmAttrString5);
			nsmAttrString1.Append(nsmAttrString6);
			nsmAttrString1.Append(nsmAttrString7);

			nsmAttrString1.AddAttributes(new UIStringAttributes() { ParagraphStyle = new NSMutableParagraphStyle() { LineSpacing = 2 } }, new NSRange(0, nsmAttrString1.Length));

			nfloat yValue = fingerFrame.Bottom- 2;

			if (iOSUtils.IsiPad)
			{
				yValue = fingerFrame.Bottom - 3;
			}

			CGRect contentFrame = new CGRect (imageFrame.X+10,yValue,minimWidth,0);

			AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertLabelWithAttributedString(nsmAttrString1, contentFrame);

			CGRect buttonFrame = new CGRect(imageFrame.Left + 71, imageFrame.Bottom - 34, (nfloat)74.00, (nfloat)28);

			AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertButton("Images/ONBOARDING/button_ok_LHN.png", buttonFrame, "Ok, got it", "ok_gotit_btn", null);

			CGRect arrowButtonFrame = new CGRect(imageFrame.Right - 45, imageFrame.Top, (nfloat)45.00, (nfloat)42.0);

			// Transparent basket button over the real basket icon; it opens the basket only for
			// signed-in users.
			AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertButton("Images/ONBOARDING/Basket_icon.png", arrowButtonFrame, string.Empty, "actionbar_right_linearlayout", BasketButtonPressed);
		}

		private void BasketButtonPressed(object sender, EventArgs e)
		{

			if (groceryController.SignedIn()) 
			{
				AppDelegate.Instance ().ShowBasket (true);
			}

		}

		public virtual void BringOnBoardingToFront()
		{
			View.BringSubviewToFront(AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.View);
		}

		/// <summary>
		/// The hint check runs only for the two accepted status codes. Any exception, such as a
		/// missing response, is logged and swallowed.
		/// </summary>
		public void HandleBasketUpdated(ActionResponse response)
		{
            try
            {
                if (response.ResponseVO.StatusCode == 0 || response.ResponseVO.StatusCode == 2395)//No error or offline
                {
                    ValidateForShowingOnboarding();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception in HandleBasketUpdated GroceryContainerViewController : {0}", ex.Message);
            }

		}

		/// <summary>
		/// Exported so the delayed PerformSelector can reach it. The body runs through
		/// InvokeOnMainThread so the UI work happens on the main thread whichever thread calls it.
		/// </summary>
		[Export("ValidateForShowingOnboarding")]
		private void ValidateForShowingOnboarding()
		{		
			InvokeOnMainThread (() =>
				{
					bool onBoardingBasketShow = NSUserDefaults.StandardUserDefaults.BoolForKey ("ONBOARDING_BASKET_SHOW");
					bool onboardingBasketViewVisited = NSUserDefaults.StandardUserDefaults.BoolForKey ("ONBOARDING_BASKET_VIEW_VISITED");

					var vc = NavController.TopViewController as GroceryViewController;

					// Shown only with at least one basket item, the basket never visited, the hint
					// armed, and a GroceryViewController on top that shows the basket. After it is
					// shown, basket updates are unsubscribed so this check stops running.
					if (GroceryIOC.Resolve<IBasketController>().BasketItems().Count() > 0 && !onboardingBasketViewVisited) {

						if (onBoardingBasketShow == true && vc != null && vc.ShowBasket) {
							showBasketOnboarding ();
							UpdateBasketManagerHandlers (false);
						}
					}
				});

		}

	}
}
