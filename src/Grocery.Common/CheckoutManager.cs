/*
 * Tracks the two pre-checkout checks and the checkout completion for the single shared instance.
 * StartReadyForCheckout and StartJustChecking each send one back-end command and keep its request
 * id until the response handler clears it, so a second start while a check is in flight is
 * ignored. Each handler turns the response into a state the screens read through the accessor
 * methods, then raises an event. CheckoutComplete sends the amend-coupons flag to the back end,
 * and on success it clears the flag, refreshes the other controllers and returns to the home
 * screen.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Controller;
using NorleVio.Core.Logger;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The steps before and after the checkout page: is the basket ready (CheckoutManagerReadyForCheckout), what are its
	/// issues (CheckoutManagerJustChecking), and the checkout done (CheckoutManagerCheckoutComplete).
	/// </summary>
	public class CheckoutManager : ICheckoutController
	{
		#region Constants

		/// <summary>
		/// These action names are passed to Controller.Instance().ExecuteCommand to pick the
		/// back-end command, so each must match the command registered under that name.
		/// </summary>
		const string ReadyForCheckoutActionName = "CheckoutManagerReadyForCheckout";
		const string JustCheckingActionName = "CheckoutManagerJustChecking";
		const string CheckoutCompleteActionName = "CheckoutManagerCheckoutComplete";

		#endregion

		#region Fields

		/// <summary>
		/// volatile lets a thread that skips the lock in Instance see the fully constructed object,
		/// not a half-published reference.
		/// </summary>
		static volatile CheckoutManager instance;
		static object syncRoot = new Object();

		ReadyForCheckoutState readyForCheckoutState = ReadyForCheckoutState.Idle;
		ActionResponse readyForCheckoutResponse;
		/// <summary>
		/// -1 means no ready-for-checkout request is in flight, and StartReadyForCheckout only
		/// sends a command while it holds -1.
		/// </summary>
		int readyForCheckoutRequestId = -1;

		JustCheckingState justCheckingState = JustCheckingState.Idle;
		ActionResponse justCheckingResponse;
		int justCheckingRequestId = -1;
		/// <summary>
		/// Both lists start empty and are replaced, never set to null, so the Has… checks can
		/// always read Count.
		/// </summary>
		List<JustCheckingProductEntity> unavailableItems = new List<JustCheckingProductEntity>();
		List<JustCheckingProductEntity> missedPromotionItems = new List<JustCheckingProductEntity>();
		string deliverySaverMessage = String.Empty;
		string deliverySaverDetail = String.Empty;

		bool amendCoupons;

		#endregion

		#region Events

		public event CheckoutHandler ReadyForCheckoutUpdated;
		public event CheckoutHandler JustCheckingUpdated;
		public event CheckoutHandler CheckoutDone;

		#endregion

		#region Singleton

		/// <summary>
		/// The constructor is protected, so outside code gets the object only through Instance.
		/// </summary>
		protected CheckoutManager()
		{
		}

		/// <summary>
		/// Double-checked locking: the lock is taken only while no instance exists, and the second
		/// null test stops two threads that both passed the first test from creating two objects.
		/// </summary>
		public static CheckoutManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new CheckoutManager();
						}
					}
				}
				return instance;
			}
		}

		#endregion

		#region Ready for checkout

		public void StartReadyForCheckout()
		{
			// A request is already in flight, so this call does nothing and fires no event; the
			// pending handler will report the result.
			if (readyForCheckoutRequestId != -1)
			{
				return;
			}
			// The state becomes Updating and the activity indicator is shown before sending;
			// HandleReadyForCheckoutResponse undoes both.
			readyForCheckoutState = ReadyForCheckoutState.Updating;
			GroceryIOC.Resolve<IGroceryController>().ShowNetworkActivityInProgress(true);
			readyForCheckoutRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(ReadyForCheckoutActionName,
				new ReadyForCheckoutCmdParamVO(), HandleReadyForCheckoutResponse, true));
		}

		public ReadyForCheckoutState CurrentReadyForCheckoutState()
		{
			return readyForCheckoutState;
		}

		public ActionResponse ReadyForCheckoutResponse()
		{
			return readyForCheckoutResponse;
		}

		void HandleReadyForCheckoutResponse(ActionResponse response)
		{
			// The request id is cleared first, so a listener of ReadyForCheckoutUpdated can start
			// a new check at once.
			readyForCheckoutRequestId = -1;
			readyForCheckoutResponse = response;
			GroceryIOC.Resolve<IGroceryController>().ShowNetworkActivityInProgress(false);

			ReadyForCheckoutCmdResponse responseVO = response.ResponseVO as ReadyForCheckoutCmdResponse;
			// The order of the tests picks one state. For example, an empty basket with no slot
			// booked gives NoSlotBooked, because the slot test comes before the basket test. A
			// non-zero status code, or a response of another type, gives Error.
			if (response.ResponseVO.StatusCode != 0 || responseVO == null)
			{
				readyForCheckoutState = ReadyForCheckoutState.Error;
			}
			else if (!responseVO.IsSlotBooked)
			{
				readyForCheckoutState = ReadyForCheckoutState.NoSlotBooked;
			}
			else if (responseVO.IsBasketEmpty)
			{
				readyForCheckoutState = ReadyForCheckoutState.BasketEmpty;
			}
			else
			{
				readyForCheckoutState = ReadyForCheckoutState.OK;
			}
			OnCheckoutEvent(ReadyForCheckoutUpdated, "ReadyForCheckoutUpdated");
		}

		#endregion

		#region Just checking

		public void StartJustChecking()
		{
			if (justCheckingRequestId != -1)
			{
				return;
			}
			justCheckingState = JustCheckingState.Updating;
			GroceryIOC.Resolve<IGroceryController>().ShowNetworkActivityInProgress(true);
			justCheckingRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(JustCheckingActionName,
				new JustCheckingCmdParamVO(), HandleJustCheckingResponse, true));
		}

		public JustCheckingState CurrentJustCheckingState()
		{
			return justCheckingState;
		}

		public ActionResponse JustCheckingResponse()
		{
			return justCheckingResponse;
		}

		public bool HasUnavailableItems()
		{
			return unavailableItems.Count > 0;
		}

		public List<JustCheckingProductEntity> UnavailableItems()
		{
			return unavailableItems;
		}

		public bool HasMissedPromotionItems()
		{
			return missedPromotionItems.Count > 0;
		}

		public List<JustCheckingProductEntity> MissedPromotionItems()
		{
			return missedPromotionItems;
		}

		public bool HasDeliverySaverSection()
		{
			return !String.IsNullOrEmpty(deliverySaverMessage);
		}

		public string DeliverySaverMessage()
		{
			return deliverySaverMessage;
		}

		public string DeliverySaverDetail()
		{
			return deliverySaverDetail;
		}

		void HandleJustCheckingResponse(ActionResponse response)
		{
			justCheckingRequestId = -1;
			justCheckingResponse = response;
			GroceryIOC.Resolve<IGroceryController>().ShowNetworkActivityInProgress(false);

			JustCheckingCmdResponse responseVO = response.ResponseVO as JustCheckingCmdResponse;
			if (response.ResponseVO.StatusCode != 0 || responseVO == null)
			{
				justCheckingState = JustCheckingState.Error;
			}
			else
			{
				// Null lists and strings from the back end become empty ones. On an error response
				// these fields are left as the last successful check set them.
				unavailableItems = responseVO.UnavailableItems ?? new List<JustCheckingProductEntity>();
				missedPromotionItems = responseVO.MissedPromotionItems ?? new List<JustCheckingProductEntity>();
				deliverySaverMessage = responseVO.DeliverySaverMessage ?? String.Empty;
				deliverySaverDetail = responseVO.DeliverySaverDetail ?? String.Empty;

				// Any one of the three sections is enough for Issues. For example, no unavailable
				// or missed-promotion items but a delivery-saver message gives Issues. A
				// delivery-saver detail without a message does not count, because
				// HasDeliverySaverSection tests only the message.
				if (HasUnavailableItems() || HasMissedPromotionItems() || HasDeliverySaverSection())
				{
					justCheckingState = JustCheckingState.Issues;
				}
				else
				{
					justCheckingState = JustCheckingState.OK;
				}
			}
			OnCheckoutEvent(JustCheckingUpdated, "JustCheckingUpdated");
		}

		#endregion

		#region Amend coupons

		public bool ShouldAmendCoupons()
		{
			return amendCoupons;
		}

		/// <summary>
		/// The flag stays set until a successful CheckoutComplete clears it, and it is sent in the
		/// CheckoutComplete command.
		/// </summary>
		public void SetAmendCoupons(bool amendCoupons)
		{
			this.amendCoupons = amendCoupons;
		}

		#endregion

		#region Checkout complete

		/// <summary>
		/// The checkout page reached its confirmation: the back end makes the order; the app then reads the basket,
		/// the slot and the dashboard again, leaves amend mode and goes back to the home screen.
		/// </summary>
		public void CheckoutComplete()
		{
			GroceryIOC.Resolve<IGroceryController>().ShowNetworkActivityInProgress(true);
			// No request id is kept here, so each call sends its own command.
			Controller.Instance().ExecuteCommand(new ActionRequest(CheckoutCompleteActionName,
				new CheckoutCompleteCmdParamVO(amendCoupons), HandleCheckoutCompleteResponse, true));
		}

		void HandleCheckoutCompleteResponse(ActionResponse response)
		{
			IGroceryController groceryController = GroceryIOC.Resolve<IGroceryController>();
			groceryController.ShowNetworkActivityInProgress(false);
			// On failure the code only logs the status code and returns. CheckoutDone is not
			// raised, and the amend-coupons flag and the amend mode stay as they were.
			if (response.ResponseVO.StatusCode != 0)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error, String.Format("CheckoutComplete failed: {0}", response.ResponseVO.StatusCode));
				return;
			}

			amendCoupons = false;
			// In amend mode the code only leaves that mode. The basket and chosen slot are
			// refreshed only for a new order.
			if (groceryController.IsInAmendOrderMode())
			{
				groceryController.SetAmendOrderModeFalse();
			}
			else
			{
				GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
				GroceryIOC.Resolve<ISlotController>().RefreshChosenSlot();
			}
			// The dashboard refresh and the return to the home screen come before CheckoutDone, so
			// listeners of that event already see the home screen being shown.
			GroceryIOC.Resolve<IDashboardController>().RefreshDashboardState();
			groceryController.GroceryControlDelegate().ResetToHomeScreen();
			OnCheckoutEvent(CheckoutDone, "CheckoutDone");
		}

		#endregion

		#region Raising events

		/// <summary>
		/// A handler's exception is logged and not rethrown. Because a multicast delegate stops at
		/// the first subscriber that throws, the subscribers after it do not run for that event.
		/// </summary>
		void OnCheckoutEvent(CheckoutHandler handler, string eventName)
		{
			if (handler != null)
			{
				try
				{
					handler();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in CheckoutManager {0} event :{1}", eventName, ex.Message));
				}
			}
		}

		#endregion
	}
}
