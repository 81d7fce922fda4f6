/*
 * Builds the iPhone home dashboard as a vertical stack of child view controllers inside one scroll
 * view, with a search header above it that auto-hides while scrolling. UpdateSignedInState decides
 * which children exist for the signed-in or signed-out state and stacks them top to bottom. It
 * keeps a running y offset and sets the scroll view's content height from the bottom of the last
 * child placed. UpdateContainerSubViewFrames re-stacks whichever children currently exist in the
 * same order. Each child has a lazy Create step and a Destroy step that detaches it and nulls its
 * field, so a null field means that child is not on screen. The class also routes dashboard
 * actions and child delegate callbacks to pushed screens, and after the splash screen may show a
 * modal on iPad devices, re-arming it seven days later through user defaults.
 */
using System;
using UIKit;
using NorleVio.Common.Analytics;
using Grocery.Common;
using NorleVio.Core.Dashboard;
using Foundation;
using NorleVio.IOS.Core;
using Galtatia.iOS.UI;
using Grocery.Resources;
using CoreGraphics;
using Galtatia.iOS.Settings;
using Galtatia.iOS.Utils;
using Leanplum;
using System.Linq;
using NorleVio.Grocery.Entity.Booking;
using NorleVio.Core.Orders;


namespace Grocery.iOS
{
	[Register("DashboardiPhoneContainerViewController")]
	public class DashboardiPhoneContainerViewController : DashBoardBaseContainerViewController, IMoveiPadUsersDelegate , IDashboardiPhoneDelegate, IDashboardDelegate
	{
		/// <summary>
		/// Welcome child used only in the signed-out layout; it comes from the view controller
		/// factory and is null while signed in.
		/// </summary>
		private UIViewController signInViewController;
		private DashboardiPhoneUserDetailViewController userDetailViewController;
		private DashboardStoreFinderViewController storeFinderViewController;
		private UIViewController specialOffersListViewController;
		private DashboardiPhoneFavouriteViewController favouriteViewController;
		/// <summary>
		/// Same type as favouriteViewController but constructed with false, and used as the offers
		/// carousel whenever the favourites and offers-list pair is not shown.
		/// </summary>
		private DashboardiPhoneFavouriteViewController specialOfferCarouselViewController;
		/// <summary>
		/// Bottom strip of the stack; every layout path gives it a fixed height of 90 points.
		/// </summary>
		private DashboardiPhoneSeasonalBuylistViewController seasonalBuyListController;

		private bool eventSubscribed;
		private AutoHideScrollHelper scrollHelper;
		/// <summary>
		/// Set by ShouldShowAlert once the saved re-show date has passed, which lets the iPad modal
		/// appear again even after it was shown before.
		/// </summary>
		private bool alertShownAWeekBefore = false;
		/// <summary>
		/// Records whether the favourites and offers-list pair is currently laid out, so switching
		/// to the carousel layout knows it must tear that pair down first.
		/// </summary>
		private bool isShowingFavourite = false;

		public DashboardiPhoneContainerViewController ()
			:base("DashboardiPhoneContainerViewController", null, new GroceryNavBar(), false, true, true, true, false)
		{
		}

		/// <summary>
		/// Outlets are only usable after base.ViewDidLoad, so the buy list, search header, splash
		/// subscription and scroll helper are all set up after it.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			SetUpBuyListController();
			setupSearchHeader ();


			// The iPad check waits for the splash screen to finish instead of running at load
			// time.
			AppDelegate.Instance().GroceryContainerViewController.SplashScreenCompleted += SplashScreenLoaded;

			// The helper is given the scroll view and the header container; it is fed vertical
			// offsets from HandleDashBoardScrolled.
			scrollHelper = new AutoHideScrollHelper (dashboardScrollView, searchFieldContainerView);

			dashboardScrollView.Scrolled += HandleDashBoardScrolled;
		}

		/// <summary>
		/// Onboarding runs once, only when the first-launch key is still unset and the user is
		/// signed in. Setting the key stops later appearances from repeating it, and three further
		/// onboarding flags are set true at the same moment.
		/// </summary>
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
		
			//added to show onBoarding first time during App First Launch
		if(!NSUserDefaults.StandardUserDefaults.BoolForKey("ONBOARDING_APP_LAUNCH_FIRST_TIME") && groceryController.SignedIn()){
			AppDelegate.Instance().GroceryContainerViewController.SetUpOnBoardingLHNUI();
			NSUserDefaults.StandardUserDefaults.SetBool(true,"ONBOARDING_APP_LAUNCH_FIRST_TIME");

			NSUserDefaults.StandardUserDefaults.SetBool(true,"SHOW_PICK_ONBOARDING");
			NSUserDefaults.StandardUserDefaults.SetBool(true,"SHOW_SUB_ONBOARDING");
			NSUserDefaults.StandardUserDefaults.SetBool(true,"LHN_ONBOARDING_SHOWN");
		}

		}

		private void SplashScreenLoaded ()
		{
			// Must run before the check below, because it is what sets alertShownAWeekBefore.
			ShouldShowAlert ();

			// The modal is shown when the banner key was never set, or when the stored re-show
			// date has already passed.
			if (!NSUserDefaults.StandardUserDefaults.BoolForKey ("iPad_Banner_Shown_Already") || alertShownAWeekBefore) {
				AlertToMoveiPadUsersToiPadApp ();
			}
		}

		/// <summary>
		/// Replaces any existing buy list with a fresh 90-point strip over the bottom of the
		/// current content; for example, a content height of 600 puts it at y = 510.
		/// </summary>
		private void SetUpBuyListController(){
			DestroySeasonalBuyListController ();
			CreateSeasonalBuyListViewController ();
			seasonalBuyListController.View.Frame = new CoreGraphics.CGRect (0,
				dashboardScrollView.ContentSize.Height - 90, seasonalBuyListController.View.Frame.Width, 90);
		}

		protected override void Dispose (bool disposing)
		{
			// Teardown order is the scroll helper first, then every child controller, then the
			// event handlers, before the base class disposes.
			if (disposing)
			{
				if (scrollHelper != null)
				{
					scrollHelper.Dispose ();
					scrollHelper = null;
				}

				DestroySignInViewController ();
				DestroyStoreFinderViewController ();
				DestroyUserDetailViewController ();
				DestroyFavouriteViewController ();
				DestroySpecialOfferCarouselViewController ();
				DestroySpecialOffersListViewController ();
				DestroySeasonalBuyListController ();
				AddEventHandlers (false);
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Acts only when the device model string contains "iPad". It presents the modal with this
		/// controller as its delegate, which receives CrossButtonPressed and
		/// DownloadNowButtonPressed. It then stores the next date on which the modal may show
		/// again.
		/// </summary>
		public void AlertToMoveiPadUsersToiPadApp()
		{	
			if (UIDevice.CurrentDevice.Model.Contains("iPad"))
			{
				MoveiPadUsersToiPadAppViewController moveiPadUsersToiPadAppViewController = new MoveiPadUsersToiPadAppViewController (this);
				AppDelegate.Instance().ShowModalViewController(moveiPadUsersToiPadAppViewController, true, true);
				moveiPadUsersToiPadAppViewController.NavigationController.NavigationBarHidden = true;
				moveiPadUsersToiPadAppViewController.View.BackgroundColor = UIColor.Clear;
				SetDateToShowTheAlert ();
			}				
		}

		protected override UIScrollView DashBoardScrollView ()
		{
			return dashboardScrollView;
		}

		protected override void HandleDashBoardScrolled (object sender, EventArgs e)
		{
			// Null check needed because Dispose clears the helper while scroll events may still
			// arrive.
			if (scrollHelper != null)
			{
				scrollHelper.ViewScrolled (dashboardScrollView.ContentOffset.Y);
			}
		}

		protected override string AnalyticsPageName ()
		{
			return "Home";
		}	

		/// <summary>
		/// usedHeight is the y at which the next child goes, and contentHeight is the bottom of the
		/// last child placed. Signed-in order is user detail, context card, then favourites plus
		/// offers list or the carousel, then the buy list. Signed-out order is welcome, carousel,
		/// store finder, then buy list. Example: user detail 200 tall and context 150 tall put
		/// favourites at y = 350.
		/// </summary>
		protected override void UpdateSignedInState(bool showSignedIn)
		{
			AddAmendOrderEventHandlers (showSignedIn);
			nfloat usedHeight = 0f;
			nfloat contentHeight = 0f;

			if (showSignedIn)
			{		
				// Signed-out-only children are removed before the signed-in stack is built.
				DestroySignInViewController ();
				DestroyStoreFinderViewController ();

				// Created only once, at y = 0. Later calls keep its existing frame and only add
				// its height to the offset.
				if (userDetailViewController == null)
				{
					userDetailViewController = new DashboardiPhoneUserDetailViewController (this);
					userDetailViewController.View.BackgroundColor = UIColor.White;
					AddChildViewController (userDetailViewController);

					userDetailViewController.View.Frame = new CoreGraphics.CGRect (0, usedHeight, userDetailViewController.View.Frame.Width, userDetailViewController.View.Frame.Height);
					dashboardScrollView.AddSubview (userDetailViewController.View);

					userDetailViewController.DidMoveToParentViewController (this);
				}

				usedHeight += userDetailViewController.View.Frame.Height;
				contentHeight = userDetailViewController.View.Frame.Bottom;

				// The context card lives on the base class; it is created lazily, but its state is
				// pushed on every call, not only on creation.
				if (ContextViewController == null) 
				{
					ContextViewController = new DashboardContextCardViewController (this);
					AddChildViewController (ContextViewController);

					ContextViewController.View.Frame = new CoreGraphics.CGRect (0, usedHeight, ContextViewController.View.Frame.Width, ContextViewController.View.Frame.Height);
					dashboardScrollView.AddSubview (ContextViewController.View);

					ContextViewController.DidMoveToParentViewController (this);
				}
					
				ContextViewController.UpdateState (DashboardController.DashboardContextState ());

				usedHeight += ContextViewController.View.Frame.Height;
				contentHeight = ContextViewController.View.Frame.Bottom;

				if (DashboardController.UserHasFavouritesAvailable ())
				{	
					// Removes the carousel left over from a previous non-favourites layout,
					// because this branch shows favourites in its place.
					if (!isShowingFavourite)
						DestroySpecialOfferCarouselViewController ();

					if(favouriteViewController == null)
					{
						favouriteViewController = new DashboardiPhoneFavouriteViewController (this, true);
						favouriteViewController.View.BackgroundColor = UIColor.Clear;
						AddChildViewController (favouriteViewController);

						dashboardScrollView.AddSubview (favouriteViewController.View);
						favouriteViewController.DidMoveToParentViewController (this);
					}

					isShowingFavourite = true;
					// Repositioned on every pass, since its slot depends on the heights above it;
					// favourite-type views sit at x = -1.
					favouriteViewController.View.Frame = new CoreGraphics.CGRect(-1, usedHeight, favouriteViewController.View.Frame.Width, favouriteViewController.View.Frame.Height);
					usedHeight += favouriteViewController.View.Frame.Height;
					contentHeight = favouriteViewController.View.Frame.Bottom;

					// The offers list is only built when missing; the carousel is destroyed again
					// here so the carousel and the list are never shown together.
					if (specialOffersListViewController == null)
					{
						DestroySpecialOfferCarouselViewController ();

						IGroceryViewControllerFactory factory = GroceryIOC.Resolve<IGroceryViewControllerFactory>();
						specialOffersListViewController = factory.SpecialOfferSignedInDashboardViewController(this);

						AddChildViewController(specialOffersListViewController);

						dashboardScrollView.AddSubview (specialOffersListViewController.View);
						specialOffersListViewController.DidMoveToParentViewController(this);
					}

					specialOffersListViewController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, specialOffersListViewController.View.Frame.Width, specialOffersListViewController.View.Frame.Height);
					usedHeight += specialOffersListViewController.View.Frame.Height;
					contentHeight = specialOffersListViewController.View.Frame.Bottom;
				}
				else
				{
					// Switching from the favourites layout to the carousel layout removes both
					// members of the pair.
					if (isShowingFavourite)
					{
						DestroyFavouriteViewController ();
						DestroySpecialOffersListViewController ();
					}

					isShowingFavourite = false;
					// Besides creating the carousel when it is missing, this call also destroys
					// the offers list.
					CreateSpecialOfferCarouselController ();
					specialOfferCarouselViewController.View.Frame = new CoreGraphics.CGRect(-1, usedHeight, specialOfferCarouselViewController.View.Frame.Width, specialOfferCarouselViewController.View.Frame.Height);
					usedHeight += specialOfferCarouselViewController.View.Frame.Height;
					contentHeight = specialOfferCarouselViewController.View.Frame.Bottom;
				}

				// The buy list is rebuilt rather than moved, and always ends up 90 points tall at
				// the current offset.
				DestroySeasonalBuyListController ();
				CreateSeasonalBuyListViewController ();
				seasonalBuyListController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, seasonalBuyListController.View.Frame.Width, 90);
				usedHeight += seasonalBuyListController.View.Frame.Height;
				contentHeight = seasonalBuyListController.View.Frame.Bottom;

				// Runs after layout so it can compare the final frames of the favourites and
				// offers views.
				CheckSignedInDashboardOrder ();
			}
			else
			{
				DestroyUserDetailViewController ();
				DestroyContextViewController ();

				if (signInViewController == null)
				{
					// The welcome controller comes from the factory; its frame is set only on
					// creation, and later calls just count its height.
					signInViewController = GroceryIOC.Resolve<IGroceryViewControllerFactory> ().DashboardWelcomeViewController(this);
					dashboardScrollView.AddSubview (signInViewController.View);
					AddChildViewController (signInViewController);

					signInViewController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, signInViewController.View.Frame.Width, signInViewController.View.Frame.Height);
					signInViewController.DidMoveToParentViewController (this);
				}

				usedHeight += signInViewController.View.Frame.Height;
				contentHeight = signInViewController.View.Frame.Bottom;

				if (isShowingFavourite)
				{
					DestroyFavouriteViewController ();
					DestroySpecialOffersListViewController ();
				}

				isShowingFavourite = false;
				CreateSpecialOfferCarouselController ();
				// Adds a 5-point gap above the carousel. The store finder then moves up 5 points,
				// overlapping the carousel's bottom edge. Example: welcome bottom 300 gives
				// carousel y = 305; with a carousel height of 200, the offset becomes 505 and the
				// store finder goes at y = 500.
				usedHeight += 5;
				specialOfferCarouselViewController.View.Frame = new CoreGraphics.CGRect(-1, usedHeight, specialOfferCarouselViewController.View.Frame.Width, specialOfferCarouselViewController.View.Frame.Height);
				usedHeight += specialOfferCarouselViewController.View.Frame.Height;
				contentHeight = specialOfferCarouselViewController.View.Frame.Bottom;

				// Created only if the app option does not hide it. The separate null check below
				// also lays out a store finder that already exists from an earlier call.
				if (storeFinderViewController == null && !GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.HideStoreLocator))
				{
					storeFinderViewController = new DashboardStoreFinderViewController (this);
					dashboardScrollView.AddSubview (storeFinderViewController.View);
					AddChildViewController (storeFinderViewController);

					storeFinderViewController.DidMoveToParentViewController (this);
				}

				if (storeFinderViewController != null)
				{
					usedHeight -= 5;
					storeFinderViewController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, storeFinderViewController.View.Frame.Width, storeFinderViewController.View.Frame.Height);

					usedHeight += storeFinderViewController.View.Frame.Height;
					contentHeight = storeFinderViewController.View.Frame.Bottom;
				}

				DestroySeasonalBuyListController ();
				CreateSeasonalBuyListViewController ();
				seasonalBuyListController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, seasonalBuyListController.View.Frame.Width, 90);
				usedHeight += seasonalBuyListController.View.Frame.Height;
				contentHeight = seasonalBuyListController.View.Frame.Bottom;
			}

			// Each placement overwrites contentHeight, so the last child placed, normally the buy
			// list, sets the scrollable height; the width follows the scroll view.
			dashboardScrollView.ContentSize = new CGSize (dashboardScrollView.Frame.Width, contentHeight);
		}

		/// <summary>
		/// Re-stacks the existing children in the same order as UpdateSignedInState. The user
		/// detail and context views are not moved; only their heights are counted. Children with a
		/// null controller or view are skipped.
		/// </summary>
		protected override void UpdateContainerSubViewFrames ()
		{
			nfloat usedHeight = 0f;
			nfloat contentHeight = 0f;

			if (userDetailViewController != null  && userDetailViewController.View != null)
			{
				usedHeight += userDetailViewController.View.Frame.Height;
				contentHeight = userDetailViewController.View.Frame.Bottom;
			}

			if (ContextViewController != null  && ContextViewController.View != null)
			{
				usedHeight += ContextViewController.View.Frame.Height;
				contentHeight = ContextViewController.View.Frame.Bottom;
			}

			if (signInViewController != null && signInViewController.View != null)
			{
				signInViewController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, signInViewController.View.Frame.Width, signInViewController.View.Frame.Height);
				usedHeight += signInViewController.View.Frame.Height;
				contentHeight = signInViewController.View.Frame.Bottom;
			}

			if (favouriteViewController != null && favouriteViewController.View != null)
			{
				favouriteViewController.View.Frame = new CoreGraphics.CGRect(-1, usedHeight, favouriteViewController.View.Frame.Width, favouriteViewController.View.Frame.Height);
				usedHeight += favouriteViewController.View.Frame.Height;
				contentHeight = favouriteViewController.View.Frame.Bottom;
			}

			if (specialOffersListViewController != null && specialOffersListViewController.View !=null)
			{
				specialOffersListViewController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, specialOffersListViewController.View.Frame.Width, specialOffersListViewController.View.Frame.Height);
				usedHeight += specialOffersListViewController.View.Frame.Height;
				contentHeight = specialOffersListViewController.View.Frame.Bottom;
			}

			if (specialOfferCarouselViewController != null && specialOfferCarouselViewController.View != null)
			{
				// A missing user detail view means the signed-out layout, so the same 5-point gap
				// and store-finder pull-up as in UpdateSignedInState are reproduced here.
				if (userDetailViewController == null)
					usedHeight += 5;
				specialOfferCarouselViewController.View.Frame = new CoreGraphics.CGRect(-1, usedHeight, specialOfferCarouselViewController.View.Frame.Width, specialOfferCarouselViewController.View.Frame.Height);
				usedHeight += specialOfferCarouselViewController.View.Frame.Height;
				contentHeight = specialOfferCarouselViewController.View.Frame.Bottom;
			}

			if (storeFinderViewController != null && storeFinderViewController.View != null)
			{
				usedHeight -= 5;
				storeFinderViewController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, storeFinderViewController.View.Frame.Width, storeFinderViewController.View.Frame.Height);
				usedHeight += storeFinderViewController.View.Frame.Height;
				contentHeight = storeFinderViewController.View.Frame.Bottom;
			}

			if (seasonalBuyListController  !=  null && seasonalBuyListController.View != null)
			{
				seasonalBuyListController.View.Frame = new CoreGraphics.CGRect(0, usedHeight, seasonalBuyListController.View.Frame.Width, 90);
			
				usedHeight += seasonalBuyListController.View.Frame.Height;
				contentHeight = seasonalBuyListController.View.Frame.Bottom;
			}

			dashboardScrollView.ContentSize = new CGSize (dashboardScrollView.Frame.Width, contentHeight);
		}

		/// <summary>
		/// Acts only when the favourites and offers-list controllers both exist. If favourites are
		/// no longer available and favourites sits above the list, the two frames are swapped in
		/// local copies (CGRect is a struct, so no view moves). Both controllers are then destroyed
		/// and the buy list takes the favourites' swapped rect. Example: favourites at y 350 and
		/// height 300, list at y 650 and height 200, so the list copy moves to 350 and the
		/// favourites copy to 550.
		/// </summary>
		protected override void CheckSignedInDashboardOrder()
		{
			if (favouriteViewController != null && specialOffersListViewController != null)
			{
				if (!DashboardController.UserHasFavouritesAvailable ())
				{
					if (favouriteViewController.View.Frame.Top < specialOffersListViewController.View.Frame.Top)
					{
						CGRect favouriteRect = favouriteViewController.View.Frame;
						CGRect specialOffersRect = specialOffersListViewController.View.Frame;

						specialOffersRect.Y = favouriteRect.Top;
						favouriteRect.Y = specialOffersRect.Bottom;

						DestroyFavouriteViewController ();
						DestroySpecialOffersListViewController ();

						seasonalBuyListController.View.Frame = favouriteRect;
					}
					
				}
				else
				{
					// When favourites are available, only the carousel is removed.
					DestroySpecialOfferCarouselViewController ();
				}
			}
		}

		/// <summary>
		/// Maps each dashboard action to a navigation step; any action not listed does nothing.
		/// </summary>
		public override void ExectuteDashboardAction (DashboardAction action)
		{
			switch (action)
			{
			case DashboardAction.BookASlot:
				GoToBookaSlot();
                break;

			case DashboardAction.Checkout:
				AppDelegate.Instance().InitiateCheckout();
				break;

			case DashboardAction.AmendOrder:
				AmendOrder();
				break;

			case DashboardAction.Signin:
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
				break;

			case DashboardAction.Register:
				GroceryIOC.Resolve<IUserManager>().ShowRegistration();
				break;

			case DashboardAction.ShopNow:
				ShowAllGroceryContainerbaseViewController viewController = new ShowAllGroceryContainerbaseViewController();
				GaltatiaAppDelegate.Instance().NavController.PushViewController (viewController, true);
				break;

			case DashboardAction.StoreFinder:
				// Pushes a web view with a fixed store-locator address and the title "Store
				// locator".
				GroceryWebViewController groceryWebViewController = new GroceryWebViewController("http://www.stores.example/store-locator/uk/apps/iphone/","Store locator",false,false,false,false);
				GaltatiaAppDelegate.Instance().NavController.PushViewController (groceryWebViewController, true);
				break;

			}
		}

		/// <summary>
		/// The header is a tappable container, not a text field: a tap opens search, while the scan
		/// button opens search with scanning. The scan button and its divider are hidden when no
		/// camera is available.
		/// </summary>
		public void setupSearchHeader()
		{
      		var tapRecogniserForImageView = new UITapGestureRecognizer ();
			tapRecogniserForImageView.AddTarget (() => OnViewTapped (tapRecogniserForImageView));
			searchFieldContainerView.AddGestureRecognizer  (tapRecogniserForImageView);


			var scanAvailable = DeviceUtility.IsCameraAvailable();
			scanButton.SetTitle(GroceryResources.ScanButtonTitle, UIControlState.Normal);
			scanButton.Hidden = !scanAvailable;
			scanDividerImageView.Hidden = !scanAvailable;
			scanButton.TouchUpInside += HandleScanButtonPressed;
      

      		searchFieldLabel.Text = GroceryResources.SEARCH;
			searchFieldLabel.Font = UIFontExtensions.HelveticaNeueFont (14);
			this.searchFieldContainerView.SetAccessibilityId ("search_action_bar");
			this.scanButton.SetAccessibilityId ("scan_action_bar");
			this.searchFieldLabel.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_SEARCH_FIELD;
          
		}

		void HandleScanButtonPressed (object sender, EventArgs e)
        {
			ShowSearchWithScan(true);
        }


		void OnViewTapped (UIGestureRecognizer sender)
		{
			ShowSearchWithScan(false);
		}

		void ShowSearchWithScan(bool showScan)
        {
			// Looks for a SearchViewController already on the navigation stack by exact type name,
			// so a subclass would not match. Its last term is carried into the new search screen,
			// which is pushed without animation; the existing one stays on the stack.
			var lastSearchFound = false;
			string lastSearchTerm = String.Empty;

			foreach (UIViewController viewController in this.NavigationController.ViewControllers)
			{
				if (viewController.GetType().Name.Equals(typeof(SearchViewController).Name))
				{
					lastSearchTerm = (viewController as SearchViewController).LastSearchTerm();
					lastSearchFound = true;
					break;
				}
			}

			this.NavigationController.PushViewController(new SearchViewController(lastSearchFound, lastSearchTerm, showScan), false);
		}


		void CreateSpecialOfferCarouselController()
		{
			// The offers list is destroyed before the carousel is made, so after this call the
			// list is absent and the carousel exists.
			DestroySpecialOffersListViewController ();

			if (specialOfferCarouselViewController == null)
			{
				specialOfferCarouselViewController = new DashboardiPhoneFavouriteViewController (this, false);
				specialOfferCarouselViewController.View.BackgroundColor = UIColor.Clear;
				AddChildViewController (specialOfferCarouselViewController);

				dashboardScrollView.AddSubview (specialOfferCarouselViewController.View);
				specialOfferCarouselViewController.DidMoveToParentViewController (this);
			}
		}

		/// <summary>
		/// Creates only when the field is null; callers that need a fresh instance call
		/// DestroySeasonalBuyListController first.
		/// </summary>
		private void CreateSeasonalBuyListViewController()
		{
			if (seasonalBuyListController == null)
			{
				seasonalBuyListController = new DashboardiPhoneSeasonalBuylistViewController ();
				seasonalBuyListController.View.BackgroundColor = UIColor.Clear;
				AddChildViewController (seasonalBuyListController);

				dashboardScrollView.AddSubview (seasonalBuyListController.View);
				seasonalBuyListController.DidMoveToParentViewController (this);
			}
			 
		}

		/// <summary>
		/// Detach order follows UIKit containment: announce removal with
		/// WillMoveToParentViewController(null), remove the view, remove the controller, then
		/// dispose and clear the field.
		/// </summary>
		private void DestroySignInViewController()
		{
			if (signInViewController != null)
			{
				signInViewController.WillMoveToParentViewController (null);
				signInViewController.View.RemoveFromSuperview ();
				signInViewController.RemoveFromParentViewController ();
				signInViewController.Dispose ();
				signInViewController = null;
			}
		}

		private void DestroyUserDetailViewController()
		{
			if (userDetailViewController != null)
			{
				userDetailViewController.WillMoveToParentViewController (null);
				userDetailViewController.View.RemoveFromSuperview ();
				userDetailViewController.RemoveFromParentViewController ();
				userDetailViewController.Dispose ();
				userDetailViewController = null;
			}
		}

		private void DestroyStoreFinderViewController()
		{
			if (storeFinderViewController != null)
			{
				storeFinderViewController.WillMoveToParentViewController (null);
				storeFinderViewController.View.RemoveFromSuperview ();
				storeFinderViewController.RemoveFromParentViewController ();
				storeFinderViewController.Dispose ();
				storeFinderViewController = null;
			}
		}

		private void DestroyFavouriteViewController()
		{
			if (favouriteViewController != null)
			{
				favouriteViewController.WillMoveToParentViewController (null);
				favouriteViewController.View.RemoveFromSuperview ();
				favouriteViewController.RemoveFromParentViewController ();
				favouriteViewController = null;
			}
		}

		private void DestroySpecialOfferCarouselViewController()
		{
			if (specialOfferCarouselViewController != null)
			{
				specialOfferCarouselViewController.WillMoveToParentViewController (null);
				specialOfferCarouselViewController.View.RemoveFromSuperview ();
				specialOfferCarouselViewController.RemoveFromParentViewController ();
				specialOfferCarouselViewController = null;
			}
		}

		private void DestroySpecialOffersListViewController()
		{
			if (specialOffersListViewController != null)
			{
				specialOffersListViewController.WillMoveToParentViewController (null);
				specialOffersListViewController.View.RemoveFromSuperview ();
				specialOffersListViewController.RemoveFromParentViewController ();
				specialOffersListViewController.Dispose ();
				specialOffersListViewController = null;
			}
		}

		private void DestroySeasonalBuyListController()
		{
			if (seasonalBuyListController != null)
			{
				seasonalBuyListController.WillMoveToParentViewController (null);
				seasonalBuyListController.View.RemoveFromSuperview ();
				seasonalBuyListController.RemoveFromParentViewController ();
				seasonalBuyListController.Dispose ();
				seasonalBuyListController = null;
			}
		}

		/// <summary>
		/// Delegate callback from the iPad modal that just closes it.
		/// </summary>
		public void CrossButtonPressed()
		{
			AppDelegate.Instance ().CloseModalViewController (true);
		}

		/// <summary>
		/// Launches the companion iPad app through the launcher, then closes the modal.
		/// </summary>
		public void DownloadNowButtonPressed()
		{
			GaltatiaAppLauncher.LaunchApp (EGaltatiaApps.eTescoiPadGroceries);
			AppDelegate.Instance ().CloseModalViewController (true);
		}

		/// <summary>
		/// Ignored unless both title and id are non-empty; the analytics label is "Special offers -
		/// " followed by the title.
		/// </summary>
		public void ShowSpecialOffersWithTitleAndId(string title, string id)
		{
			if(!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(id)){
			GroceryIOC.Resolve<IAnalyticsController> ().TrackHomePageClick ("Special offers - " + title);
			var provider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider> ();
			provider.InitialiseWithOfferId (id);

			var controller = new ProductsForOfferViewController(provider, title);
			NavigationController.PushViewController(controller, true);
			}
		}

		public void ShowAllSpecialOffers()
		{
	
			var controller = new SpecialOffersContainerViewController(null);
			NavigationController.PushViewController(controller, true);
		}

		/// <summary>
		/// A null product is ignored. The tapped index is handed to the detail screen for
		/// onboarding.
		/// </summary>
		public void FavouritesCarouselProductSelected(NorleVio.Grocery.Entity.Tactical.ProductEntity product, int index)
		{
			if(product != null){
			GroceryIOC.Resolve<IAnalyticsController> ().TrackHomePageClick ("Carousel - Product");

			var productProvider = new ProductDetailProvider(product);
			var controller = new ProductDetailsViewController(productProvider, true, true, false);
			//For On-boarding
				controller.selectedProductIndex = index;	
			NavigationController.PushViewController(controller, true);
			}
		}

		public void FavouritesCarouselOfferSelected(NorleVio.Grocery.Entity.Tactical.ProductEntity product)
		{
			var offersViewController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().OffersViewControllerFromProduct(product, true, false, false);
			NavigationController.PushViewController (offersViewController, true);
		}

		public void ShowFavourites()
		{
			GroceryIOC.Resolve<IAnalyticsController> ().TrackHomePageClick ("Shop favorites");

			var provider = new FavouritesProvider ();
			var controller = new FavouritesViewController(provider);
			NavigationController.PushViewController(controller, true);
		}

      


		/// <summary>
		/// Signed-in users start a booking. In amend mode they go straight to the slot picker for
		/// the already chosen slot type; otherwise they go to the delivery type choice. Signed-out
		/// users get the login screen.
		/// </summary>
		private void GoToBookaSlot()
		{       
			if (groceryController.SignedIn())
			{
				AppDelegate.Instance().StartBookingSlot(null);

				if (groceryController.IsInAmendOrderMode())
				{
					var chooseDeliverySlotViewController = new ChooseDeliverySlotViewController(BookingSlotHelper.ChosenSlotDetails().SlotType, 0);
					AppDelegate.Instance().SelectViewController(chooseDeliverySlotViewController);
				}
				else 
				{
					var choosedelivery = new ChoseDeliveryTypeViewController();
					AppDelegate.Instance().SelectViewController(choosedelivery);
				}
			}
			else {
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}
      
		/// <summary>
		/// Stores now plus seven days as a culture-formatted string, so a modal shown on day N is
		/// allowed again after day N + 7.
		/// </summary>
		private void SetDateToShowTheAlert(){
			DateTime dateToSave = DateTime.Now;
			dateToSave = dateToSave.AddDays (7);
			var stringDate = dateToSave.ToString ();
			NSUserDefaults.StandardUserDefaults.SetString (stringDate, "dateToShowAlert");
		}

		/// <summary>
		/// The stored date is parsed back with TryParse; a missing or unparsable value leaves the
		/// flag unchanged. The flag is set only when the current time is strictly later than the
		/// stored date.
		/// </summary>
		private void ShouldShowAlert(){
			DateTime currentDate = DateTime.Now;	
			var savedDate = NSUserDefaults.StandardUserDefaults.StringForKey ("dateToShowAlert");

			if (!string.IsNullOrEmpty (savedDate)) {
				DateTime dateToShowAlert;
				if (DateTime.TryParse (savedDate, out dateToShowAlert) && DateTime.Compare (currentDate, dateToShowAlert) > 0) {
					alertShownAWeekBefore = true;
				}
			}
		}

		/// <summary>
		/// If an onboarding view exists, it is brought back in front after an amend-order update.
		/// </summary>
		protected override void HandleAmendOrderUpdated()
		{
			if (AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController != null) {
				AppDelegate.Instance ().GroceryContainerViewController.BringOnBoardingToFront ();    
			}
		}

		/// <summary>
		/// Connected from the nib under the registered class name.
		/// </summary>
		[Outlet]
		UIScrollView dashboardScrollView { get; set; }

		[Outlet]
		UIButton scanButton { get; set; }

		[Outlet]
		UIImageView scanDividerImageView { get; set; }

		[Outlet]
		UIView searchFieldContainerView { get; set; }

		[Outlet]
		UIImageView searchFieldImageView { get; set; }

		[Outlet]
		UILabel searchFieldLabel { get; set; }

		/// <summary>
		/// Disposes each outlet and clears its property, so later null checks see it as gone.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (searchFieldContainerView != null) {
				searchFieldContainerView.Dispose ();
				searchFieldContainerView = null;
			}

			if (dashboardScrollView != null) {
				dashboardScrollView.Dispose ();
				dashboardScrollView = null;
			}

			if (scanButton != null) {
				scanButton.Dispose ();
				scanButton = null;
			}

			if (searchFieldImageView != null) {
				searchFieldImageView.Dispose ();
				searchFieldImageView = null;
			}

			if (searchFieldLabel != null) {
				searchFieldLabel.Dispose ();
				searchFieldLabel = null;
			}

			if (scanDividerImageView != null) {
				scanDividerImageView.Dispose ();
				scanDividerImageView = null;
			}
		}
			
	}
}
