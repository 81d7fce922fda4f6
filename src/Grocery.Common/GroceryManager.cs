/*
 * Holds the app-wide state in one lazily created instance: the signed-in customer, the order
 * number being amended, the save and cancel commands in flight, the shared providers and the
 * Clubcard data. Sign-in and sign-out replies set or clear the customer. AmendOrder starts a
 * provider whose answer sets the order number, and the replies to SaveAmendOrder or
 * CancelAmendOrder clear it. Each change of amend mode refreshes the basket lines and the chosen
 * slot before AmendOrderModeUpdated is raised. Event handlers that throw are logged rather than
 * passed on, and a count of commands in flight drives the status bar's activity indicator.
 */
using System;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Controller;
using NorleVio.Core.Logger;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using UIKit;

namespace Grocery.Common
{
	/// <summary>
	/// The app's own state: who is signed in, whether an order is being amended (and the commands that amend it), the
	/// providers the screens share, the Clubcard, and the delegate that acts on the app's screens.
	/// </summary>
	public class GroceryManager : IGroceryController
	{
		#region Constants

		/// <summary>
		/// Action names sent with the save and cancel commands.
		/// </summary>
		const string SaveAmendOrderActionName = "GroceryManagerSaveAmendOrder";
		const string CancelAmendOrderActionName = "GroceryManagerCancelAmendOrder";

		#endregion

		#region Fields

		/// <summary>
		/// Volatile so that the unlocked read in Instance sees a fully built object on other
		/// threads.
		/// </summary>
		static volatile GroceryManager instance;
		static object syncRoot = new Object();

		/// <summary>
		/// Null until Initialise is called; ExecuteControlAction does nothing while it is null.
		/// </summary>
		IGroceryControlDelegate controlDelegate;
		GroceryUser currentUser;
		bool registrationInProgress;
		/// <summary>
		/// Commands started but not yet answered; ShowNetworkActivityInProgress never lets it go
		/// below zero.
		/// </summary>
		int networkActivityCount;

		/// <summary>
		/// Null means the app is not in amend mode; any other value, even an empty string, means it
		/// is.
		/// </summary>
		string amendOrderNumber;
		AmendOrderProvider amendOrderProvider;
		/// <summary>
		/// -1 means no save is awaiting its reply; otherwise it holds the id returned by
		/// ExecuteCommand, and further saves are ignored until the reply resets it.
		/// </summary>
		int saveAmendOrderRequestId = -1;
		int cancelAmendOrderRequestId = -1;

		ProductCategoriesProvider categoriesProvider;
		FavouritesProvider favouritesProvider;
		UsualsProvider usualsProvider;
		ClubcardPointProvider clubcardPointProvider;
		/// <summary>
		/// Created with the manager and never replaced, so Clubcard() always returns the same
		/// object.
		/// </summary>
		ClubcardData clubcardData = new ClubcardData();

		#endregion

		#region Events

		public event GroceryHandler UserSignedIn;
		public event GroceryHandler UserSignedOut;
		public event GroceryHandler ProfileUpdated;
		public event GroceryHandler AmendOrderModeUpdated;
		public event GroceryUpdateHandler AmendOrderUpdateError;
		public event GroceryHandler SaveAmendOrderUpdating;
		public event GroceryUpdateHandler SaveAmendOrderUpdated;
		public event GroceryUpdateHandler SaveAmendOrderUpdateError;
		public event GroceryHandler CancelAmendOrderUpdating;
		public event GroceryUpdateHandler CancelAmendOrderUpdated;
		public event GroceryUpdateHandler CancelAmendOrderUpdateError;

		#endregion

		#region Singleton

		/// <summary>
		/// Protected so that callers get the single instance through Instance.
		/// </summary>
		protected GroceryManager()
		{
		}

		public static GroceryManager Instance
		{
			get
			{
				// The first check skips the lock once the instance exists; the second, inside the
				// lock, stops two threads that both saw null from each building one.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new GroceryManager();
						}
					}
				}
				return instance;
			}
		}

		#endregion

		#region Initialise and control delegate

		public void Initialise(IGroceryControlDelegate controlDelegate)
		{
			this.controlDelegate = controlDelegate;
		}

		public IGroceryControlDelegate GroceryControlDelegate()
		{
			return controlDelegate;
		}

		public void ExecuteControlAction(GroceryControlAction controlAction)
		{
			if (controlDelegate == null)
			{
				return;
			}
			// Only InitiateCheckout is acted on; any other action is ignored.
			switch (controlAction)
			{
			case GroceryControlAction.InitiateCheckout:
				controlDelegate.InitiateCheckout();
				break;
			}
		}

		#endregion

		#region Signed-in state

		public bool SignedIn()
		{
			return currentUser != null;
		}

		/// <summary>
		/// The customer signed in (the DoLogin reply): keep who they are and tell the managers and screens.
		/// </summary>
		public void UpdateSignedInResponse(ActionResponse response, string emailAddress)
		{
			// When the reply is not a token response, the user keeps only the email address and
			// the id and names stay null.
			TokenCmdResponse tokenResponse = response.ResponseVO as TokenCmdResponse;
			GroceryUser user = new GroceryUser();
			user.UserEmail = emailAddress;
			if (tokenResponse != null)
			{
				user.UserId = tokenResponse.CustomerId;
				user.FirstName = tokenResponse.FirstName;
				// Trim removes the space left by an empty name; for example, "Sam" with an empty
				// last name gives "Sam" and not "Sam ".
				user.UserName = String.Format("{0} {1}", tokenResponse.FirstName, tokenResponse.LastName).Trim();
			}
			currentUser = user;

			// UserSignedIn is raised before ProfileUpdated.
			OnGroceryEvent(UserSignedIn, "UserSignedIn");
			OnGroceryEvent(ProfileUpdated, "ProfileUpdated");
		}

		/// <summary>
		/// The customer signed out: forget them, their session and what was read for them.
		/// </summary>
		public void SetUserSignedOut(ActionResponse response)
		{
			// A second sign-out returns here, so the events are raised only once.
			if (!SignedIn())
			{
				return;
			}
			currentUser = null;
			// Signing out also leaves amend mode, but without refreshing the basket or slot and
			// without raising AmendOrderModeUpdated.
			amendOrderNumber = null;
			if (favouritesProvider != null)
			{
				// Favourites and usuals providers are kept and reset, so screens holding them keep
				// valid references.
				favouritesProvider.Reset();
			}
			if (usualsProvider != null)
			{
				usualsProvider.Reset();
			}
			// The points provider is dropped; ClubcardPointsProvider rebuilds it from the stored
			// card data when next called.
			clubcardPointProvider = null;
			Controller.Instance().ClearCookies();

			OnGroceryEvent(UserSignedOut, "UserSignedOut");
			OnGroceryEvent(ProfileUpdated, "ProfileUpdated");
		}

		public GroceryUser CurrentUser()
		{
			return currentUser;
		}

		public string CustomerName()
		{
			if (currentUser == null || currentUser.FirstName == null)
			{
				return String.Empty;
			}
			return currentUser.FirstName;
		}

		public string UserId()
		{
			return currentUser == null ? null : currentUser.UserId;
		}

		public void SetRegistrationFlag(bool inProgress)
		{
			registrationInProgress = inProgress;
		}

		#endregion

		#region Amend order mode

		public bool IsInAmendOrderMode()
		{
			return amendOrderNumber != null;
		}

		public void AmendOrder(string orderNumber)
		{
			// A lookup that is still running is detached first, so its late answer cannot set the
			// order number or stop the indicator.
			if (amendOrderProvider != null)
			{
				AddAmendOrderProviderHandlers(false);
				amendOrderProvider.Cancel();
			}
			amendOrderProvider = new AmendOrderProvider(orderNumber);
			AddAmendOrderProviderHandlers(true);
			// Balanced by the false call in HandleAmendOrderUpdated or
			// HandleAmendOrderUpdateError.
			ShowNetworkActivityInProgress(true);
			amendOrderProvider.Update(true);
		}

		/// <summary>
		/// The back end tells the order asked for is already being amended: the app is in amend mode for it.
		/// </summary>
		public void SetAmendOrderChanged()
		{
			// Without a provider the number becomes an empty string, which still counts as amend
			// mode.
			amendOrderNumber = amendOrderProvider != null ? amendOrderProvider.OrderNumber : String.Empty;
			AmendOrderModeChanged();
		}

		public void SetAmendOrderModeFalse()
		{
			amendOrderNumber = null;
			AmendOrderModeChanged();
		}

		public void SaveAmendOrder()
		{
			// Ignored when not amending, or while an earlier save is still awaiting its reply.
			if (!IsInAmendOrderMode() || saveAmendOrderRequestId != -1)
			{
				return;
			}
			ShowNetworkActivityInProgress(true);
			// The returned id is kept, so repeated calls are ignored until
			// HandleSaveAmendOrderResponse sets it back to -1.
			saveAmendOrderRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(SaveAmendOrderActionName,
				new SaveAmendOrderCmdParamVO(amendOrderNumber), HandleSaveAmendOrderResponse, true));
			OnGroceryEvent(SaveAmendOrderUpdating, "SaveAmendOrderUpdating");
		}

		public void CancelAmendOrder()
		{
			if (!IsInAmendOrderMode() || cancelAmendOrderRequestId != -1)
			{
				return;
			}
			ShowNetworkActivityInProgress(true);
			// The id blocks further cancels until HandleCancelAmendOrderResponse sets it back to
			// -1.
			cancelAmendOrderRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(CancelAmendOrderActionName,
				new CancelAmendOrderCmdParamVO(amendOrderNumber), HandleCancelAmendOrderResponse, true));
			OnGroceryEvent(CancelAmendOrderUpdating, "CancelAmendOrderUpdating");
		}

		void AddAmendOrderProviderHandlers(bool addHandlers)
		{
			if (addHandlers)
			{
				amendOrderProvider.ProviderUpdated += HandleAmendOrderUpdated;
				amendOrderProvider.ProviderUpdateError += HandleAmendOrderUpdateError;
			}
			else
			{
				amendOrderProvider.ProviderUpdated -= HandleAmendOrderUpdated;
				amendOrderProvider.ProviderUpdateError -= HandleAmendOrderUpdateError;
			}
		}

		void HandleAmendOrderUpdated(ActionResponse response)
		{
			ShowNetworkActivityInProgress(false);
			// The number is taken from the provider's answer, not from the argument passed to
			// AmendOrder.
			amendOrderNumber = amendOrderProvider.OrderNumber;
			AmendOrderModeChanged();
		}

		void HandleAmendOrderUpdateError(ActionResponse response)
		{
			ShowNetworkActivityInProgress(false);
			OnGroceryUpdateEvent(AmendOrderUpdateError, response, "AmendOrderUpdateError");
		}

		void HandleSaveAmendOrderResponse(ActionResponse response)
		{
			// The id is cleared before the status check, so a save can be tried again after a
			// failure.
			saveAmendOrderRequestId = -1;
			ShowNetworkActivityInProgress(false);
			// Status 0 means success: amend mode ends, SaveAmendOrderUpdated is raised, then the
			// basket and slot are refreshed. Any other status keeps amend mode and raises only the
			// error event.
			if (response.ResponseVO.StatusCode == 0)
			{
				amendOrderNumber = null;
				OnGroceryUpdateEvent(SaveAmendOrderUpdated, response, "SaveAmendOrderUpdated");
				AmendOrderModeChanged();
			}
			else
			{
				OnGroceryUpdateEvent(SaveAmendOrderUpdateError, response, "SaveAmendOrderUpdateError");
			}
		}

		void HandleCancelAmendOrderResponse(ActionResponse response)
		{
			cancelAmendOrderRequestId = -1;
			ShowNetworkActivityInProgress(false);
			// As for save: status 0 ends amend mode and refreshes the basket and slot, and any
			// other status raises only the error event.
			if (response.ResponseVO.StatusCode == 0)
			{
				amendOrderNumber = null;
				OnGroceryUpdateEvent(CancelAmendOrderUpdated, response, "CancelAmendOrderUpdated");
				AmendOrderModeChanged();
			}
			else
			{
				OnGroceryUpdateEvent(CancelAmendOrderUpdateError, response, "CancelAmendOrderUpdateError");
			}
		}

		/// <summary>
		/// Entering or leaving amend mode changes the basket and the slot held: read them again, then tell the screens.
		/// </summary>
		void AmendOrderModeChanged()
		{
			// The controllers are resolved from the container on each call, so they must be
			// registered before amend mode can change.
			GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
			GroceryIOC.Resolve<ISlotController>().RefreshChosenSlot();
			OnGroceryEvent(AmendOrderModeUpdated, "AmendOrderModeUpdated");
		}

		#endregion

		#region Shared providers and Clubcard

		public ProductCategoriesProvider CatergoriesProvider()
		{
			// Created on first use and then shared; it is kept across sign-out.
			if (categoriesProvider == null)
			{
				categoriesProvider = new ProductCategoriesProvider();
			}
			return categoriesProvider;
		}

		public FavouritesProvider FavouritesProvider()
		{
			if (favouritesProvider == null)
			{
				favouritesProvider = new FavouritesProvider();
			}
			return favouritesProvider;
		}

		public UsualsProvider UsualsProvider()
		{
			if (usualsProvider == null)
			{
				usualsProvider = new UsualsProvider();
			}
			return usualsProvider;
		}

		public void InitialiseClubcardPointsProvider(string postcode, string clubcardNumber)
		{
			// Replaces any existing points provider with one for the card given.
			clubcardPointProvider = new ClubcardPointProvider(postcode, clubcardNumber);
		}

		/// <summary>
		/// The points provider of the card last given, else of the card kept in the settings.
		/// </summary>
		public ClubcardPointProvider ClubcardPointsProvider()
		{
			// For example, after sign-out this rebuilds the provider from the postcode and number
			// in clubcardData.
			if (clubcardPointProvider == null)
			{
				InitialiseClubcardPointsProvider(clubcardData.ClubcardPostcode, clubcardData.ClubcardNumber);
			}
			return clubcardPointProvider;
		}

		public ClubcardData Clubcard()
		{
			return clubcardData;
		}

		#endregion

		#region Application state

		/// <summary>
		/// Read again what the app shows of the signed-in customer: the basket totals and the slot held.
		/// </summary>
		public void UpdateApplicationState()
		{
			// Does nothing when signed out; the basket totals, not the line items, are refreshed
			// here.
			if (SignedIn())
			{
				GroceryIOC.Resolve<IBasketController>().RefreshBasket();
				GroceryIOC.Resolve<ISlotController>().RefreshChosenSlot();
			}
		}

		public void SwitchApplicationLanaguage(string culture)
		{
			GroceryIOC.Resolve<ILanguageController>().SetSelectedLanguage(culture);
		}

		/// <summary>
		/// Counts the commands in flight; the status bar's activity indicator shows while there are any.
		/// </summary>
		public void ShowNetworkActivityInProgress(bool inProgress)
		{
			// Worked example: two starts bring the count to 2, and three ends bring it to 0, not
			// -1. The indicator shows only while the count is above zero.
			networkActivityCount = Math.Max(0, networkActivityCount + (inProgress ? 1 : -1));
			UIApplication.SharedApplication.NetworkActivityIndicatorVisible = networkActivityCount > 0;
		}

		#endregion

		#region Raising events

		/// <summary>
		/// The handler is null when nothing subscribes. If one subscriber throws, the rest of the
		/// invocation list is skipped and the exception is logged instead of being rethrown.
		/// </summary>
		void OnGroceryEvent(GroceryHandler handler, string eventName)
		{
			if (handler != null)
			{
				try
				{
					handler();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in GroceryManager {0} event :{1}", eventName, ex.Message));
				}
			}
		}

		void OnGroceryUpdateEvent(GroceryUpdateHandler handler, ActionResponse response, string eventName)
		{
			if (handler != null)
			{
				try
				{
					// Same handling as OnGroceryEvent, with the command reply passed to each
					// subscriber.
					handler(response);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in GroceryManager {0} event :{1}", eventName, ex.Message));
				}
			}
		}

		#endregion
	}
}
