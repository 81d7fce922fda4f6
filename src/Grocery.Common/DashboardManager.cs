/*
 * Works out what the dashboard's context card shows for the single shared instance. Initialise
 * must run first: it resolves the grocery and slot controllers and subscribes to sign-in,
 * sign-out, amend-mode and chosen-slot changes. RefreshDashboardState either clears everything for
 * a signed-out customer or sends one DashboardManagerDashboard command at a time. Its response and
 * the slot controller together decide the context state. Each outcome raises DashboardUpdated,
 * DashboardUpdating or DashboardUpdateError.
 */
using System;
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
	/// The home dashboard's state: from the slot held, the amend mode and the customer's orders (read with the
	/// DashboardManagerDashboard command) it tells what the context card shows.
	/// </summary>
	public class DashboardManager : IDashboardController
	{
		#region Constants

		const string DashboardActionName = "DashboardManagerDashboard";

		#endregion

		#region Fields

		/// <summary>
		/// Same double-checked lazy singleton as CheckoutManager: volatile plus a second null test
		/// under the lock.
		/// </summary>
		static volatile DashboardManager instance;
		static object syncRoot = new Object();

		IGroceryController groceryController;
		ISlotController slotController;
		/// <summary>
		/// -1 means no dashboard request is in flight.
		/// </summary>
		int dashboardRequestId = -1;
		/// <summary>
		/// Null while signed out and before the first successful response; PendingOrder, DueOrder
		/// and UserHasFavouritesAvailable read it through null checks.
		/// </summary>
		DashboardCmdResponse dashboardResponse;
		DashboardContextState contextState = Grocery.Common.DashboardContextState.NONE;
		IListPendingOrdersProvider listPendingOrdersProvider;

		#endregion

		#region Events

		public event DashboardHandler DashboardUpdating;
		public event DashboardHandler DashboardUpdated;
		public event DashboardHandler DashboardUpdateError;

		#endregion

		#region Singleton

		protected DashboardManager()
		{
		}

		public static DashboardManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new DashboardManager();
						}
					}
				}
				return instance;
			}
		}

		#endregion

		#region Initialise

		public void Initialise()
		{
			// These fields are null until Initialise runs, and every other method uses them.
			groceryController = GroceryIOC.Resolve<IGroceryController>();
			slotController = GroceryIOC.Resolve<ISlotController>();

			groceryController.UserSignedIn += RefreshDashboardState;
			groceryController.UserSignedOut += RefreshDashboardState;
			groceryController.AmendOrderModeUpdated += RefreshDashboardState;
			// A slot change does not call the back end; HandleChosenSlotUpdated only recomputes
			// the state from the last response.
			slotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
		}

		#endregion

		#region IDashboardController

		/// <summary>
		/// Signed out the dashboard has no context (NONE) at once; signed in its orders are read again.
		/// </summary>
		public void RefreshDashboardState()
		{
			if (!groceryController.SignedIn())
			{
				// Signing out cancels any request in flight and resets the state to NONE.
				// DashboardUpdated is raised even though nothing was fetched.
				CancelDashboardRequest();
				dashboardResponse = null;
				contextState = Grocery.Common.DashboardContextState.NONE;
				OnDashboardEvent(DashboardUpdated, "DashboardUpdated");
				return;
			}

			// With a request already in flight, a second refresh does nothing and raises no
			// DashboardUpdating.
			if (dashboardRequestId == -1)
			{
				groceryController.ShowNetworkActivityInProgress(true);
				dashboardRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(DashboardActionName,
					new DashboardCmdParamVO(), HandleDashboardResponse, true));
				OnDashboardEvent(DashboardUpdating, "DashboardUpdating");
			}
		}

		public DashboardContextState DashboardContextState()
		{
			return contextState;
		}

		public PendingOrderEntity PendingOrder()
		{
			return dashboardResponse == null ? null : dashboardResponse.PendingOrder;
		}

		public DueOrderEntity DueOrder()
		{
			return dashboardResponse == null ? null : dashboardResponse.DueOrder;
		}

		public SlotLineData LineData()
		{
			// The line data exists only while the slot controller reports a booked slot.
			if (!slotController.IsSlotBooked())
			{
				return null;
			}
			return new SlotLineData(slotController.ChosenSlotDetails(), slotController.NicknameWithoutCollectPrefix());
		}

		public bool UserHasFavouritesAvailable()
		{
			return dashboardResponse != null && dashboardResponse.HasFavourites;
		}

		/// <summary>
		/// The one provider of the customer's orders: the screens keep it and ask it to update again (after a cancel).
		/// </summary>
		public IListPendingOrdersProvider GetPendingOrders()
		{
			// The provider is resolved once and then kept, so every caller gets the same instance.
			if (listPendingOrdersProvider == null)
			{
				listPendingOrdersProvider = GroceryIOC.Resolve<IListPendingOrdersProvider>();
			}
			return listPendingOrdersProvider;
		}

		#endregion

		#region Responses

		void HandleDashboardResponse(ActionResponse response)
		{
			dashboardRequestId = -1;
			groceryController.ShowNetworkActivityInProgress(false);

			DashboardCmdResponse responseVO = response.ResponseVO as DashboardCmdResponse;
			// On an error response the previous dashboardResponse and contextState are kept, and
			// only DashboardUpdateError is raised.
			if (response.ResponseVO.StatusCode == 0 && responseVO != null)
			{
				dashboardResponse = responseVO;
				contextState = ContextStateForSignedInCustomer();
				OnDashboardEvent(DashboardUpdated, "DashboardUpdated");
			}
			else
			{
				OnDashboardEvent(DashboardUpdateError, "DashboardUpdateError");
			}
		}

		void HandleChosenSlotUpdated(ActionResponse response)
		{
			// Before the first successful response the state is not recomputed here; it waits for
			// HandleDashboardResponse.
			if (groceryController.SignedIn() && dashboardResponse != null)
			{
				contextState = ContextStateForSignedInCustomer();
				OnDashboardEvent(DashboardUpdated, "DashboardUpdated");
			}
		}

		/// <summary>
		/// An order being amended: change its slot; a slot held: check out; an order that can still be changed: amend
		/// it; an order due: show it; else book a slot.
		/// </summary>
		DashboardContextState ContextStateForSignedInCustomer()
		{
			// The tests run in priority order. For example, a booked slot with a pending order
			// gives Checkout, and amend mode gives AmendSlot whatever else holds.
			if (groceryController.IsInAmendOrderMode())
			{
				return Grocery.Common.DashboardContextState.AmendSlot;
			}
			if (slotController.IsSlotBooked())
			{
				return Grocery.Common.DashboardContextState.Checkout;
			}
			if (PendingOrder() != null)
			{
				return Grocery.Common.DashboardContextState.AmendOrder;
			}
			if (DueOrder() != null)
			{
				return Grocery.Common.DashboardContextState.ImminentOrder;
			}
			return Grocery.Common.DashboardContextState.BookSlot;
		}

		void CancelDashboardRequest()
		{
			if (dashboardRequestId != -1)
			{
				// The id is reset after the cancel, so the next signed-in refresh can send a new
				// request.
				Controller.Instance().CancelCommand(dashboardRequestId);
				groceryController.ShowNetworkActivityInProgress(false);
				dashboardRequestId = -1;
			}
		}

		/// <summary>
		/// Same guarded raising as in CheckoutManager: a throwing subscriber is logged, and the
		/// subscribers after it are skipped.
		/// </summary>
		void OnDashboardEvent(DashboardHandler handler, string eventName)
		{
			if (handler != null)
			{
				try
				{
					handler();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in DashboardManager {0} event :{1}", eventName, ex.Message));
				}
			}
		}

		#endregion
	}
}
