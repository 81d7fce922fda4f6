/*
 * Launch first registers the factory's classes, the app-wide controllers and the sign-in and
 * registration hooks, then initialises the options, basket and slot managers and finally the
 * factory's classes. Only after that does it run the base initialisation and show the dashboard
 * container. Most calls after launch are forwarded to the grocery container view controller. Error
 * alerts hide the progress view, log the failure and choose a message from the response. The
 * screen a slot booking starts from is kept in a field between StartBookingSlot and
 * ContinueAfterSlotBooking.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
using TinyIoC;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Controller;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.Logger;
using NorleVio.Core.SystemProfile;
using NorleVio.Core.Common.CoreContext;
using Galtatia.Common.Managers;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
	/// <summary>
	/// The application's delegate: registers and starts the managers, builds the container with the side menu and the
	/// basket, shows the home screen, and gives the screens the app-wide calls (alerts, progress, basket, slot booking, sign out).
	/// </summary>
	[Register("AppDelegate")]
	public class AppDelegate : GaltatiaAppDelegate, IGroceryControlDelegate
	{
		#region Constants

		/// <summary>
		/// The same id is passed to the buy-list controller's constructor and used as the key of
		/// its registration, so resolving IBuyListController needs this id as the name.
		/// </summary>
		private const string BuyListId = "G00004704";
		private const string LogOutActionName = "AppDelegateLogOut";
		/// <summary>
		/// User-defaults keys for the visitor id and its expiry. The expiry is stored as a
		/// round-trip ("o") UTC string that lasts VisitorIdDays days.
		/// </summary>
		private const string VisitorIdKey = "UVI";
		private const string VisitorIdExpiryKey = "UVI_EXPIRY";
		private const int VisitorIdDays = 30;

		/// <summary>
		/// Back-end status codes that ReTryNeededForResponseStatusCode treats as retryable,
		/// alongside the network statuses of ActionResponse.
		/// </summary>
		private const int APIException = 2250;
		private const int GroceryWebException = 2255;
		private const int APIDBException = 2260;

		#endregion

		#region Members

		private GrocerySideMenuTableViewSource sideMenuSource;
		/// <summary>
		/// Set by StartBookingSlot and cleared at the start of ContinueAfterSlotBooking, so a
		/// second continue without a new start goes to the home screen.
		/// </summary>
		private UIViewController bookingSlotStartedFrom;

		#endregion

		#region Launching

		public override bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
		{
			// Registration and manager initialisation come before the base Initialise and before
			// the first screen is selected.
			RegisterClasses();

			Initialise(LogTypes.AppDiagnostics, LogLevels.Debug, new SystemProfileInfo());

			SelectViewController(MainViewController());
			window.MakeKeyAndVisible();

			return true;
		}

		private void RegisterClasses()
		{
			var factory = new GHSGroceryFactory();
			factory.RegisterClasses();

			var container = TinyIoCContainer.Current;
			var applicationOptions = new ApplicationOptions();
			// The instance registered here is the one initialised at the end of RegisterClasses,
			// so anything that resolves IAppOptions gets the initialised object.
			container.Register<IAppOptions, ApplicationOptions>(applicationOptions);
			container.Register<IShoppingListsController, ShoppingListsController>(new ShoppingListsController());
			// A keyed registration: the buy-list controller resolves only by giving BuyListId as
			// the name.
			container.Register<IBuyListController, BuyListController>(new BuyListController(BuyListId), BuyListId);

			// The identity manager's action and tracking objects are set before the factory's
			// InitialiseClasses runs.
			var identityManager = UserIdentityManager.Instance();
			identityManager.SigninActions = new GrocerySigninActions();
			identityManager.RegistrationCheckActions = new GroceryRegistrationCheckActions();
			identityManager.RegisterActions = new GroceryRegistrationActions();
			identityManager.SigninTracking = new GrocerySigninTracking();
			identityManager.RegistrationTracking = new GroceryRegistrationTracking();

			applicationOptions.Initialise();
			BasketManager.Instance.Initialise();
			SlotManager.Instance.Initialise();
			// Runs last, once the container and the basket and slot managers are ready, and
			// receives this delegate as its control delegate.
			factory.InitialiseClasses(this);
		}

		#endregion

		#region GaltatiaAppDelegate

		/// <summary>
		/// Hides the base Instance. Returns null when the shared application's delegate is not this
		/// type.
		/// </summary>
		public static new AppDelegate Instance()
		{
			return UIApplication.SharedApplication.Delegate as AppDelegate;
		}

		public override UIViewController MainViewController()
		{
			return new DashboardiPhoneContainerViewController();
		}

		protected override GaltatiaContainerViewController CreateContainerViewController()
		{
			return new GroceryContainerViewController();
		}

		public override IUserManager UserManager()
		{
			return LoginUIManager.Instance;
		}

		/// <summary>
		/// Created lazily and then reused, so the side menu keeps one table source;
		/// HandleLogOutResponse casts this same object back.
		/// </summary>
		public override UITableViewSource SideMenuSource()
		{
			if (sideMenuSource == null)
			{
				sideMenuSource = new GrocerySideMenuTableViewSource();
			}
			return sideMenuSource;
		}

		/// <summary>
		/// An 'as' cast: when the container is not a GroceryContainerViewController this is null,
		/// and every forward through it throws NullReferenceException.
		/// </summary>
		public GroceryContainerViewController GroceryContainerViewController
		{
			get { return containerViewController as GroceryContainerViewController; }
		}

		public BasketBaseViewController BasketViewController()
		{
			return new Grocery.iOS.BasketViewController();
		}

		#endregion

		#region Alerts

		/// <summary>
		/// Worked case: RequestTimeOut or APIException returns true. Any status not listed, success
		/// included, returns false.
		/// </summary>
		public bool ReTryNeededForResponseStatusCode(int statusCode)
		{
			switch (statusCode)
			{
			case ActionResponse.NoNetworkConnectivity:
			case ActionResponse.NetworkConnectionLost:
			case ActionResponse.RequestTimeOut:
			case ActionResponse.ServiceCurrentlyUnavailable:
			case APIException:
			case GroceryWebException:
			case APIDBException:
				return true;
			default:
				return false;
			}
		}

		public void ShowOkAlert(ActionResponse response, ApiErrorContext apiErrorContext, ApplicationContext applicationContext)
		{
			ShowErrorAlert(response, apiErrorContext, applicationContext, GroceryResources.OK, null, null);
		}

		public void ShowOkAlert(ActionResponse response, ApiErrorContext apiErrorContext, ApplicationContext applicationContext, EventHandler<UIButtonEventArgs> handler)
		{
			ShowErrorAlert(response, apiErrorContext, applicationContext, GroceryResources.OK, null, handler);
		}

		public void ShowOkRetryAlert(ActionResponse response, ApiErrorContext apiErrorContext, ApplicationContext applicationContext, EventHandler<UIButtonEventArgs> handler)
		{
			ShowErrorAlert(response, apiErrorContext, applicationContext, GroceryResources.OK, new string[] { GroceryResources.Try_Again }, handler);
		}

		/// <summary>
		/// Hides any progress view first. The logged status is 0 when the response or its VO is
		/// null, and null extra button titles become an empty array. The handler is attached only
		/// when one is given.
		/// </summary>
		public void ShowErrorAlert(ActionResponse response, ApiErrorContext apiErrorContext, ApplicationContext applicationContext, string cancelButtonTitle, string[] otherButtonTitles, EventHandler<UIButtonEventArgs> handler)
		{
			ShowProgress(false);

			CoreContextManager.Logger.LogMessage(LogTypes.Error, LogLevels.Error, String.Format("{0} failed on {1}: {2}", apiErrorContext, applicationContext, response != null && response.ResponseVO != null ? response.ResponseVO.StatusCode : 0));

			var alert = new UIAlertView(GroceryResources.SORRY, ErrorMessage(response), null, cancelButtonTitle, otherButtonTitles ?? new string[0]);
			if (handler != null)
			{
				alert.Clicked += handler;
			}
			alert.Show();
		}

		/// <summary>
		/// Order of choice: no response or no VO gives the generic message. A status between
		/// NoNetworkConnectivity and ServiceCurrentlyUnavailable inclusive gives
		/// NETWORK_UNAVAILABLE, even when the server sent a Message. After that come Message, then
		/// StatusInfo, then the generic message.
		/// </summary>
		private string ErrorMessage(ActionResponse response)
		{
			if (response == null || response.ResponseVO == null)
			{
				return GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
			}
			if (response.ResponseVO.StatusCode >= ActionResponse.NoNetworkConnectivity && response.ResponseVO.StatusCode <= ActionResponse.ServiceCurrentlyUnavailable)
			{
				return GroceryResources.NETWORK_UNAVAILABLE;
			}
			if (!String.IsNullOrEmpty(response.ResponseVO.Message))
			{
				return response.ResponseVO.Message;
			}
			if (!String.IsNullOrEmpty(response.ResponseVO.StatusInfo))
			{
				return response.ResponseVO.StatusInfo;
			}
			return GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
		}

		/// <summary>
		/// Shows or hides with an empty title and message.
		/// </summary>
		public void ShowProgress(bool show)
		{
			ShowProgress(show, String.Empty, String.Empty);
		}

		public void ShowProgress(bool show, string title, string message)
		{
			GroceryContainerViewController.ShowProgress(show, title, message);
		}

		public void ShowActivityIndicatorInStatusBar(bool show)
		{
			UIApplication.SharedApplication.NetworkActivityIndicatorVisible = show;
		}

		public void ShowViewFullScreen(UIView view)
		{
			GroceryContainerViewController.ShowViewFullScreen(view);
		}

		#endregion

		#region Side menu, basket and amend bar

		public void ToggleSideMenu()
		{
			SideMenuContainerViewController.ToggleSideMenu();
		}

		public void ShowBasket()
		{
			GroceryContainerViewController.ShowBasket();
		}

		public void ShowBasket(bool show)
		{
			GroceryContainerViewController.ShowBasket(show);
		}

		public bool IsBasketShown()
		{
			return GroceryContainerViewController.IsBasketShown();
		}

		public void ShowBasketForOffset(nfloat offset)
		{
			GroceryContainerViewController.ShowBasketForOffset(offset);
		}

		public void StartBasketNavigationPan(nfloat offset)
		{
			GroceryContainerViewController.StartBasketNavigationPan(offset);
		}

		public void HandleBasketPanning(nfloat offset)
		{
			GroceryContainerViewController.HandleBasketPanning(offset);
		}

		public void ShowOnboarding(bool showBasket, bool show)
		{
			GroceryContainerViewController.ShowOnboarding(showBasket, show);
		}

		public void ShowAmendOrderBar(bool show)
		{
			GroceryContainerViewController.ShowAmendOrderBar(show);
		}

		public void UpdateAmendOrderMessage()
		{
			GroceryContainerViewController.UpdateAmendOrderMessage();
		}

		public void SetSaveAmendState()
		{
			GroceryContainerViewController.SetSaveAmendState();
		}

		#endregion

		#region Navigation

		public void ResetToHomeScreen()
		{
			GroceryContainerViewController.ResetToHomeScreen();
		}

		public void InitiateCheckout()
		{
			GroceryContainerViewController.InitiateCheckout();
		}

		public void PopToViewControllerInNavgiationController(UINavigationController navigationController, UIViewController viewController = null)
		{
			GroceryContainerViewController.PopToViewControllerInNavgiationController(navigationController, viewController);
		}

		public void PopToViewControllerOfTypeInNavgiationController(UINavigationController navigationController, Type viewControllerType)
		{
			GroceryContainerViewController.PopToViewControllerOfTypeInNavgiationController(navigationController, viewControllerType);
		}

		/// <summary>
		/// Remembers the screen the slot booking started from, so that ContinueAfterSlotBooking goes back to it.
		/// </summary>
		public void StartBookingSlot(UIViewController viewController)
		{
			bookingSlotStartedFrom = viewController;
		}

		/// <summary>
		/// Back to the screen the booking started from: a basket or just-checking screen goes on itself (to the
		/// checkout it was waiting for), any other is popped to; without one, the home screen.
		/// </summary>
		public void ContinueAfterSlotBooking()
		{
			// The field is read and cleared before acting, so each start is used by at most one
			// continue.
			UIViewController startedFrom = bookingSlotStartedFrom;
			bookingSlotStartedFrom = null;

			IBookingSlotContinueDelegate continueDelegate = startedFrom as IBookingSlotContinueDelegate;
			// The screen is used only while it is still in a navigation stack. A delegate screen
			// that has left its stack fails both tests and ends on the home screen.
			if (continueDelegate != null && startedFrom.NavigationController != null)
			{
				continueDelegate.SlotBookedContinue();
			}
			else if (startedFrom != null && startedFrom.NavigationController != null)
			{
				PopToViewControllerInNavgiationController(startedFrom.NavigationController, startedFrom);
			}
			else
			{
				ResetToHomeScreen();
			}
		}

		public void AddressChanged()
		{
			GroceryIOC.Resolve<IAddressController>().ResetAppStateOnChangeAddress();
		}

		#endregion

		#region Signing in and out

		public void SignInRegisterCancelled()
		{
			ShowActivityIndicatorInStatusBar(false);
			ShowProgress(false);
		}

		/// <summary>
		/// Progress is shown only when asked, but HandleLogOutResponse hides it either way.
		/// </summary>
		public void LogOut(bool showProgress)
		{
			if (showProgress)
			{
				ShowProgress(true);
			}
			Controller.Instance().ExecuteCommand(new ActionRequest(LogOutActionName, new DataCmdParamVO(), HandleLogOutResponse, true));
		}

		/// <summary>
		/// Runs for success and failure alike: progress is hidden, cookies are cleared and the side
		/// menu source decides what to do with the response.
		/// </summary>
		private void HandleLogOutResponse(ActionResponse response)
		{
			ShowProgress(false);
			ClearCookies();
			((GrocerySideMenuTableViewSource)SideMenuSource()).HandleLogoutResponse(response);
		}

		/// <summary>
		/// The app keeps no credentials of its own: the sign-in session lives in the back end's cookie.
		/// </summary>
		public void ClearKeychain()
		{
		}

		/// <summary>
		/// Forgets the web views' cookies; the app's session with the back end ends only on sign-out.
		/// </summary>
		public void ClearCookies()
		{
			NSHttpCookieStorage cookieStorage = NSHttpCookieStorage.SharedStorage;
			// ToArray copies the cookies before any is deleted, so the loop does not enumerate a
			// collection that is changing.
			foreach (NSHttpCookie cookie in cookieStorage.Cookies.ToArray())
			{
				cookieStorage.DeleteCookie(cookie);
			}
		}

		/// <summary>
		/// The unique visitor id sent to analytics and checkout: kept while it has not expired, else made anew.
		/// </summary>
		public string VerifyExpiryAndSendUVI()
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			string visitorId = defaults.StringForKey(VisitorIdKey);
			DateTime expiry;
			// Parsed with RoundtripKind to match the "o" string written below. A missing,
			// unparsable or past expiry counts as invalid, so an id stored 31 days ago is
			// replaced.
			bool valid = DateTime.TryParse(defaults.StringForKey(VisitorIdExpiryKey), null, System.Globalization.DateTimeStyles.RoundtripKind, out expiry) && expiry > DateTime.UtcNow;

			if (String.IsNullOrEmpty(visitorId) || !valid)
			{
				// The "N" format gives 32 hex digits without hyphens. The new expiry is counted
				// from now, not from the old expiry.
				visitorId = Guid.NewGuid().ToString("N");
				defaults.SetString(visitorId, VisitorIdKey);
				defaults.SetString(DateTime.UtcNow.AddDays(VisitorIdDays).ToString("o"), VisitorIdExpiryKey);
				defaults.Synchronize();
			}
			return visitorId;
		}

		#endregion
	}
}
