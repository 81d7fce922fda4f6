/*
 * Keeps one in-memory copy of the shopping basket and its line items in step with the server. It
 * sends basket commands through Controller.Instance(), applies their responses to the local
 * fields, and raises events so the UI can redraw. Quantity changes made through ChangeBasket are
 * not sent at once: they are queued as SingleBasketUpdateItem entries, merged per product while
 * unsent, and flushed as one multi-item change after the sendTimer fires or as soon as ten unsent
 * entries pile up. A list-basket refresh and a flush of queued changes are kept apart: when either
 * finds the other busy it sets a waiting flag, and the other's response handler checks that flag
 * when it finishes. Initialise must run before the other members, and after that sign-in loads the
 * basket and sign-out clears it through ResetBasket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NorleVio.Core.Controller;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Core.Common;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.Logger;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using Galtatia.iOS.UI;

// Grocery Manager Namespace
namespace Grocery.Common {
    /// <summary>
    /// The constructor is protected and several handlers are protected virtual, but Instance only
    /// ever constructs a plain BasketManager. Only the creation of the shared instance is locked;
    /// every basket field below is read and written without any lock.
    /// </summary>
    public class BasketManager :  IBasketController, IDisposable
	{
        #region Publically Visible Ctor, Properties etc

		// Send Timeout of 2 Seconds
		private const int sendTimeout = 2000;

 		/// <summary>
 		/// Compared in ChangeBasket with the number of queued requests not yet sent; reaching 10
 		/// sends them straight away instead of restarting the send timer.
 		/// </summary>
 		private const int MaxBasketUpdateCount = 10;

        /// <summary>
        /// Marked volatile for the double-checked creation in Instance, so a thread that sees a
        /// non-null value without taking the lock gets a fully constructed object.
        /// </summary>
        protected static volatile BasketManager instance;
	    protected static object syncRoot = new Object();

        /// <summary>
        /// Null until the first successful basket response. The response handlers test it for null
        /// before overwriting it, and that result (isInitialBasket) decides whether an ItemsRemoved
        /// status is reported as an update or as an expiry.
        /// </summary>
        protected BasketEntity basketEntity;
        /// <summary>
        /// Local line items shown to the UI. The handlers sometimes replace this list with a new
        /// one and sometimes edit it in place, so a caller holding the old reference from
        /// BasketItems() may stop seeing changes.
        /// </summary>
        protected List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity> basketItems = new List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>();
        protected int totalClubcardPoints;
        protected float multiBuySavings;
        /// <summary>
        /// Tracks only the basket-guide request sent by RefreshBasket; list refreshes use
        /// basketItemsStatus instead.
        /// </summary>
        protected BasketUpdateStatus basketStatus = BasketUpdateStatus.Idle;
        /// <summary>
        /// Holds the command id of the guide request in flight; the cancel and response paths set
        /// it to -1 once no request is outstanding.
        /// </summary>
        protected int basketRefreshRequestId = 0;

        /// <summary>
        /// Set to Updating only by RefreshBasketItems. While it is Updating,
        /// HandleSendRequestTimeout holds back the queued changes instead of sending them.
        /// </summary>
        protected BasketUpdateStatus basketItemsStatus = BasketUpdateStatus.Idle;
        protected int basketItemsRequestId = 0;

        /// <summary>
        /// Created in Initialise and replaced in ResetBasket. Each tick runs
        /// HandleSendRequestTimeout, which flushes the queued changes.
        /// </summary>
        protected TaskTimer sendTimer = null;

        /// <summary>
        /// Null until Initialise. Holds one entry per pending change, both unsent and sent; a
        /// product can have one unsent entry plus any number already in flight, because
        /// ChangeBasket merges only into an unsent one.
        /// </summary>
        protected List<SingleBasketUpdateItem> singleUpdateRequests = null;

        /// <summary>
        /// Set when a list refresh was asked for while changes were queued.
        /// CheckWaitingToSendRefreshBasketItemsRequest clears it and issues the refresh.
        /// </summary>
        protected bool waitingToSendRefreshBasketItemsRequest = false;
        /// <summary>
        /// Set when the send timer fired during a list refresh. HandleListBasketResponse clears it
        /// through CheckWaitingToSendChangeBasketRequest and then flushes the queue.
        /// </summary>
        protected bool waitingToSendChangeBasketRequest = false;

        protected IGroceryController groceryController;
        private ISurchargeController surchargeController;

        protected BasketManager()
        {
        }

        // Perform any Manager related setup after the controllers have been setup.
        public void Initialise()
        {
            // Must run once before any basket call: the controller fields, the queue and the timer
            // used by the other methods are all null until this point. A second call would
            // subscribe the sign-in and timer handlers a second time.
            groceryController = GroceryIOC.Resolve<IGroceryController>();
            surchargeController = GroceryIOC.Resolve<ISurchargeController>();
            singleUpdateRequests = new List<SingleBasketUpdateItem>();
            sendTimer = new TaskTimer(sendTimeout);
            sendTimer.TimerEvent += HandleSendRequestTimeout;

            // Only the sign-in handler is attached at first; HandleUserSignedIn swaps it for the
            // sign-out handler, so only one of the two is attached at any time.
            groceryController.UserSignedIn += HandleUserSignedIn;
        }

        /// <summary>
        /// Runs when the user signs out. It re-arms the sign-in subscription, so the next sign-in
        /// reloads the basket, and then throws away all local basket state.
        /// </summary>
        void HandleUserSignedOut()
        {
            groceryController.UserSignedOut -= HandleUserSignedOut;

            groceryController.UserSignedIn += HandleUserSignedIn;

            //clear basket info
            ResetBasket();
        }

        /// <summary>
        /// Brings the manager back to its empty state: it cancels both refresh commands and every
        /// sent change, drops the queue and the timer, clears the cached basket and totals, and
        /// raises BasketReset last so subscribers see the cleared state.
        /// </summary>
        public void ResetBasket()
        {
            CancelRefreshBasket();
            CancelRefreshBasketItems();
            if (singleUpdateRequests != null && singleUpdateRequests.Count > 0)
            {
                // Only entries already sent have a command to cancel. Entries from one batch share
                // a request id, so the same id can be cancelled several times, and the activity
                // indicator is switched off once per entry.
                for (int i = 0; i < singleUpdateRequests.Count(); i++)
                {
                    SingleBasketUpdateItem item = singleUpdateRequests[i];
                    if (item.IsUpdating() && item.RequestId != -1)
                    {
                        groceryController.ShowNetworkActivityInProgress(false);
                        Controller.Instance().CancelCommand(item.RequestId);
                    }
                }
                singleUpdateRequests.Clear();
                singleUpdateRequests = new List<SingleBasketUpdateItem>();
            }

            // Detaching the handler before replacing the timer stops a tick still pending on the
            // old timer from flushing the queue that was just cleared.
            if (sendTimer != null)
            {
                sendTimer.TimerEvent -= HandleSendRequestTimeout;
                sendTimer = new TaskTimer(sendTimeout);
                sendTimer.TimerEvent += HandleSendRequestTimeout;
            }

            if (basketItems != null && basketItems.Count() > 0)
            {
                basketItems.Clear();
            }
            basketItems = new List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>();

            basketEntity = null;
            totalClubcardPoints = 0;
            multiBuySavings = 0;
            // Both waiting flags are cleared so that no deferred refresh or flush fires later
            // against the emptied basket.
            waitingToSendChangeBasketRequest = false;
            waitingToSendRefreshBasketItemsRequest = false;


            OnBasketReset();
        }

        /// <summary>
        /// Runs on sign-in. It swaps the subscription over to sign-out and starts a list refresh,
        /// which fills basketEntity and basketItems through HandleListBasketResponse.
        /// </summary>
        void HandleUserSignedIn()
        {
            groceryController.UserSignedIn -= HandleUserSignedIn;

            groceryController.UserSignedOut += HandleUserSignedOut;

            RefreshBasketItems();
        }

        #region Singleton implementation
        /// <summary>
        /// Creates the shared instance lazily with double-checked locking: the outer null check
        /// skips the lock once the instance exists, and the inner check stops two threads that both
        /// saw null from each building one.
        /// </summary>
        public static BasketManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BasketManager();
                    }
                }

                return instance;
            }
        }
        #endregion

        #endregion

		#region Events

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when a basket is initially created
		 */
		public event BasketHandler		BasketInitialised;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when the basket has been reset
		 * (this will occur when signed out is completed)
		 */
		public event BasketHandler		BasketReset;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when a basket has started to be refreshed
		 */
		public event BasketHandler		BasketUpdating;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when a basket has started to be refreshed
		 */
		public event BasketHandler		BasketItemsUpdating;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when the basket has been refreshed, 
		 * electing to subscribe to the generic event instead of the more 
		 * distinct successful or failed event will mean that you are responsible 
		 * for interpreting the response and checking for errors
		 */
		public event BasketUpdateHandler BasketUpdated;

        /// <summary>
        /// Raised instead of BasketUpdated when a response carries ItemsRemoved after a basket had
        /// already been loaded, so subscribers can tell the user that the basket changed on the
        /// server.
        /// </summary>
        public event BasketUpdateHandler BasketExpired;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when the basket has been refreshed, 
		 * electing to subscribe to the generic event instead of the more 
		 * distinct successful or failed event will mean that you are responsible 
		 * for interpreting the response and checking for errors
		 */
		public event BasketUpdateHandler BasketItemsUpdated;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when an individual basket item 
		 * update request has been sent
		 */
		public event BasketItemUpdatedHandler BasketItemUpdating;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when an individual basket item 
		 * update request has been sent
		 */
		public event BasketItemUpdatedHandler BasketItemUpdated;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when an individual basket item 
		 * update request has been sent
		 */
		public event BasketUpdateHandler BasketItemUpdatedError;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when an individual basket item 
		 * update request has been sent
		 */
		public event BasketItemUpdateHandler BasketItemUpdatingWithIndex;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when an individual basket item 
		 * update request has been sent
		 */
		public event BasketItemUpdateHandler BasketItemUpdatedWithIndex;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when an individual basket item 
		 * update request has been sent
		 */
		public event BasketItemUpdateHandler BasketItemAddedWithIndex;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when an individual basket item 
		 * update request has been sent
		 */
		public event BasketItemUpdateHandler BasketItemRemovedWithIndex;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when a user attempts to add a product to the basket, but has been prevented
		 */
		public event ChangeBasketItemFailedHandler ChangeBasketItemFailed;

		/*
		 * BasketManager Client Events
		 * 
		 * A subscriber will be notified when a user attempts to add multiple products to the basket, but has been prevented for one or more of them
		 */
		public event ChangeBasketMultipleFailedHandler ChangeBasketMultipleFailed;
		#endregion

		#region Public Accessors

		public BasketEntity Basket()
		{
			return basketEntity;
		}

		/// <summary>
		/// Returns the live list itself, not a snapshot, so it changes under the caller as
		/// responses are applied.
		/// </summary>
		public IEnumerable<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity> BasketItems()
		{
			return basketItems;
		}

		public int TotalClubcardPoints()
		{
			return totalClubcardPoints;
		}

		public float MultiBuySavings()
		{
			return multiBuySavings;
		}

		public BasketUpdateStatus BasketStatus()
		{
			return basketStatus;
		}

		public BasketUpdateStatus BasketItemsStatus()
		{
			return basketItemsStatus;
		}

		/// <summary>
		/// True only between RefreshBasketItems sending its list request and the response arriving.
		/// HandleSendRequestTimeout uses it to decide whether to defer a flush.
		/// </summary>
		public bool BasketItemsRefreshInProgress()
		{
			return basketItemsStatus == BasketUpdateStatus.Updating;
		}
		#endregion

		#region Event Notifications

		/// <summary>
		/// Each On... method follows this pattern: it raises the event only when it has
		/// subscribers, and it catches and logs any exception a handler throws so the manager
		/// carries on. A throwing handler still stops the later handlers on that same event,
		/// because a multicast delegate stops at the first exception.
		/// </summary>
		private void OnBasketInitialised()
		{
			if (BasketInitialised != null)
			{
				try
				{
					BasketInitialised();
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketInitialised event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketReset()
		{
			if (BasketReset != null)
			{
				try
				{
					BasketReset();
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketReset event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketUpdating()
		{
			if (BasketUpdating != null)
			{
				try
				{
					BasketUpdating();
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketUpdating event :{0}",
																		 e.Message));
				}
			}
		}

        /// <summary>
        /// Raised after successes and also after failed guide, list, empty or substitution
        /// requests, so subscribers have to check the response status themselves.
        /// </summary>
        protected void OnBasketUpdated(ActionResponse response)
		{
			if (BasketUpdated != null)
			{
				try
				{
					BasketUpdated(response);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketUpdated event :{0}",
																		 e.Message));
				}
			}
		}

        protected void OnBasketExpired(ActionResponse response)
        {
            if (BasketExpired != null)
            {
                try
                {
                    BasketExpired(response);
                }
                catch (Exception e)
                {
                    CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
                                                                     String.Format(
                                                                         "*** Exception in BasketExpired event :{0}",
                                                                         e.Message));
                }
            }
        }

		private void OnBasketItemsUpdating()
		{
			if (BasketItemsUpdating != null)
			{
				try
				{
					BasketItemsUpdating();
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemsUpdating event :{0}",
																		 e.Message));
				}
			}
		}

        /// <summary>
        /// Like BasketUpdated, this also fires with failed responses; the list and batch-change
        /// handlers raise it at the end of both their success and their error paths.
        /// </summary>
        protected void OnBasketItemsUpdated(ActionResponse response)
		{
			if (BasketItemsUpdated != null)
			{
				try
				{
					BasketItemsUpdated(response);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemsUpdated event :{0}",
																		 e.Message));
				}
			}
		}

		/// <summary>
		/// Raised from ChangeBasket right after a change is queued, before anything is sent to the
		/// server.
		/// </summary>
		private void OnBasketItemUpdating(String productId)
		{
			if (BasketItemUpdating != null)
			{
				try
				{
					BasketItemUpdating(productId);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemUpdating event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketItemUpdated(String productId)
		{
			if (BasketItemUpdated != null)
			{
				try
				{
					BasketItemUpdated(productId);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemUpdated event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketItemUpdatedError(ActionResponse response)
		{
			if (BasketItemUpdatedError != null)
			{
				try
				{
					BasketItemUpdatedError(response);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemUpdatedError event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketItemUpdatingWithIndex(int index)
		{
			if (BasketItemUpdatingWithIndex != null)
			{
				try
				{
					BasketItemUpdatingWithIndex(index);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemUpdatingWithIndex event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketItemUpdatedWithIndex(int index)
		{
			if (BasketItemUpdatedWithIndex != null)
			{
				try
				{
					BasketItemUpdatedWithIndex(index);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemUpdatedWithIndex event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketItemAddedWithIndex(int index)
		{
			if (BasketItemAddedWithIndex != null)
			{
				try
				{
					BasketItemAddedWithIndex(index);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemAddedWithIndex event :{0}",
																		 e.Message));
				}
			}
		}

		private void OnBasketItemRemovedWithIndex(int index)
		{
			if (BasketItemRemovedWithIndex != null)
			{
				try
				{
					BasketItemRemovedWithIndex(index);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in BasketItemRemovedWithIndex event :{0}",
																		 e.Message));
				}
			}
		}

		/// <summary>
		/// productName is the item's name, quantityFailed is the change that was asked for (for
		/// example +3), and currentQuantity is the quantity the server holds afterwards.
		/// </summary>
		private void OnChangeBasketItemFailed(String productName, int quantityFailed, int currentQuantity)
		{
			if (ChangeBasketItemFailed != null)
			{
				try
				{
					ChangeBasketItemFailed(productName, quantityFailed, currentQuantity);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in ChangeBasketItemFailed event :{0}",
																		 e.Message));

				}
			}
		}

        /// <summary>
        /// Carries only the number of products whose server quantity did not match what was asked
        /// for; the per-product details are reported only when exactly one product mismatched.
        /// </summary>
        protected void OnChangeBasketMultipleFailed(int failedItemCount)
		{
			if (ChangeBasketMultipleFailed != null)
			{
				try
				{
					ChangeBasketMultipleFailed(failedItemCount);
				}
				catch (Exception e)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 String.Format(
																		 "*** Exception in ChangeBasketMultipleFailed event :{0}",
																		 e.Message));
				}
			}
		}
		#endregion

		#region Basket Methods

		/// <summary>
		/// Sends a basket-guide request unless one is already running. In that case no new request
		/// is sent and the caller gets the id stored for the earlier request, so repeated calls
		/// share one request. The response arrives in HandleBasketGuideResponse.
		/// </summary>
		public int RefreshBasket()
		{
			CoreContext.CoreContextManager.Logger.LogTrace("Begin --- BasketManager::RefreshBasket");

			if (basketStatus != BasketUpdateStatus.Updating)
			{
				CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug, "Updating BasketGuide");
				BasketGuideCmdParamVO paramVO = new BasketGuideCmdParamVO();
                paramVO.IsSurchargeMessageRequired = true;

                groceryController.ShowNetworkActivityInProgress(true);
				basketRefreshRequestId = Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerBasketGuide", paramVO, HandleBasketGuideResponse, true));			
				// The status is set after ExecuteCommand returns, so a response delivered before
				// that point would be overwritten back to Updating.
				basketStatus = BasketUpdateStatus.Updating;
				OnBasketUpdating();
			}
			else
			{
				CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug, "Basket already updating pass back current requestId");
			}
			CoreContext.CoreContextManager.Logger.LogTrace("End --- BasketManager::RefreshBasket");
			return basketRefreshRequestId;
		}

        /// <summary>
        /// Cancels the outstanding guide request, if any, and puts the guide status back to Idle;
        /// the -1 check prevents cancelling a request that has already completed.
        /// </summary>
        void CancelRefreshBasket()
        {
            if (basketRefreshRequestId != -1)
            {
                groceryController.ShowNetworkActivityInProgress(false);
                Controller.Instance().CancelCommand(basketRefreshRequestId);
                basketStatus = BasketUpdateStatus.Idle;
                basketRefreshRequestId = -1;
            }
        }

		/// <summary>
		/// Starts a full list-basket request unless one is already running. While changes are
		/// queued it defers instead: it only sets waitingToSendRefreshBasketItemsRequest, and the
		/// batch-change response sends the refresh later, so the list does not arrive in the middle
		/// of a change.
		/// </summary>
		public int RefreshBasketItems()
		{
			CoreContext.CoreContextManager.Logger.LogTrace("Begin --- BasketManager::RefreshBasketItems");

			if (basketItemsStatus != BasketUpdateStatus.Updating)
			{
				if (BasketItemsAreUpdating())
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug, "Changebasket is due to run - delay list basket call");
					// No request id is issued on this path, so the value returned is whatever id
					// is stored from before (-1 after a completed or cancelled request).
					waitingToSendRefreshBasketItemsRequest = true;
				}
				else
				{
					waitingToSendRefreshBasketItemsRequest = false;
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug, "Updating BasketItems");
					ListBasketCmdParamVO paramVO = new ListBasketCmdParamVO();
                    paramVO.IsSurchargeMessageRequired = true;

					groceryController.ShowNetworkActivityInProgress(true);
		            basketItemsRequestId = Controller.Instance().ExecuteCommand(
		                                                    new ActionRequest("BasketManagerListBasket", paramVO,  HandleListBasketResponse, true));
					basketItemsStatus = BasketUpdateStatus.Updating;
					// Both BasketUpdating and BasketItemsUpdating are raised, but only
					// basketItemsStatus is changed; basketStatus stays as it was.
					OnBasketUpdating();
					OnBasketItemsUpdating();
				}
		    }
			else
			{
				CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug, "Basket items already updating pass back current requestId");
			}
			CoreContext.CoreContextManager.Logger.LogTrace("End --- BasketManager::RefreshBasketItems");
			return basketItemsRequestId;
		}

        /// <summary>
        /// Counterpart of CancelRefreshBasket for the list request; it also lets a deferred flush
        /// run, because BasketItemsRefreshInProgress then returns false.
        /// </summary>
        void CancelRefreshBasketItems()
        {
            if (basketItemsRequestId != -1)
            {
                groceryController.ShowNetworkActivityInProgress(false);
                Controller.Instance().CancelCommand(basketItemsRequestId);
                basketItemsStatus = BasketUpdateStatus.Idle;
                basketItemsRequestId = -1;
            }
        }
        
        /// <summary>
        /// Sends a list request without recording its id or touching basketItemsStatus. It
        /// therefore neither blocks nor is blocked by RefreshBasketItems, and the cancel methods
        /// cannot stop it.
        /// </summary>
        void InternalRefreshBasketItems()
		{
			ListBasketCmdParamVO paramVO = new ListBasketCmdParamVO();
            paramVO.IsSurchargeMessageRequired = true;

			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerListBasket", paramVO, HandleInternalListBasketResponse, true));		   
		}

		/// <summary>
		/// On success it applies the list in two steps: it first merges the server lines into the
		/// current list to raise per-line events, then replaces the list wholesale with the server
		/// lines, so a local line missing from the response disappears without a removed event. It
		/// raises BasketUpdated but not BasketItemsUpdated. On failure only the activity indicator
		/// is switched off.
		/// </summary>
		void HandleInternalListBasketResponse(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);

			if (response.ResponseVO.StatusCode == (int)GaltatiaStatus.Success)
			{
				var internalResponse = response.ResponseVO as ListBasketCmdResponse;
                basketEntity = internalResponse.BasketEntity;
                surchargeController.UpdateSurchargeManager(basketEntity.BasketSurchargeMsg, basketEntity.BasketSurchargeHelpMsg);
				ParseInternalItemsRefresh(internalResponse.BasketLineItems);
				basketItems = new List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>(internalResponse.BasketLineItems);
				multiBuySavings = internalResponse.BasketGuideMultiBuySavings;
                totalClubcardPoints = internalResponse.BasketTotalClubcardPoints;

				OnBasketUpdated(response);
			}
		}

		/// <summary>
		/// For each server line, an existing local line with the same ProductId is updated, and the
		/// updated events are raised only if some compared field changed. A line with no local
		/// match is inserted at index 0 with an added event.
		/// </summary>
		void ParseInternalItemsRefresh(IEnumerable<BasketLineItemEntity> refreshItems)
		{
			if (basketItems != null && refreshItems != null)
			{
				for (int i = 0; i < refreshItems.Count(); i++)
				{
					var updatedBasketItem = refreshItems.ElementAt(i);
					int index = basketItems.FindIndex(x => x.ProductId.Equals(updatedBasketItem.ProductId));
					if (index != -1)
					{
						var originalItem = basketItems[index];
						if(UpdateBasketLineItemWithItem(originalItem, updatedBasketItem, false))
						{
							OnBasketItemUpdatedWithIndex(index);
							OnBasketItemUpdated(updatedBasketItem.ProductId);
						}
					}
					else
					{
						// Inserting at 0 shifts every later local line up by one. The loop finds
						// each index again with FindIndex, so indices reported later in the loop
						// refer to the shifted list.
						basketItems.Insert(0, updatedBasketItem);
						OnBasketItemAddedWithIndex(0);
						OnBasketItemUpdated(updatedBasketItem.ProductId);
					}
				}
			}
		}



        /// <summary>
        /// Method to get the count of products that can be Added to the basket
        /// </summary>
        /// <param name="ProductList">List of products matching 'Search Results' / 'Product Suggestions'</param>
        public static int CountOfProductsCanBeAddedToBasket(List<ProductEntity> ProductList)
        {   
            // Counts the products a multi-add would send, using the same test as
            // PrepareStringForMultiAdd. A product already in the basket is judged by its basket
            // line's IsAddEnabled, any other by its own; all must also be available and not
            // flagged IsWhyNotTry. A null list gives 0.
            int count = 0;
            if (ProductList != null)
            {
                var products = ProductList;
                for (int i = 0; i < products.Count();i++)
                {
                    var productEntity = products.ElementAt(i);
                    
                    // Reads the shared instance's line list, so this static helper depends on the
                    // basket the singleton currently holds.
                    var index = Instance.basketItems.FindIndex(x => x.ProductId.Equals(productEntity.ProductId));
                    var addEnabled = false;
                    if (index != -1)
                    {
                        var originalItem = Instance.basketItems[index];
                        addEnabled = originalItem.IsAddEnabled;
                    }
                    else
                    {
                        addEnabled = productEntity.IsAddEnabled;
                    }
                    if(productEntity.IsAvailable && !productEntity.IsWhyNotTry)
                    { 
                        if (addEnabled)
                        {
                            count++;
                        }
                    }
                }
            }
            return count;    
        }


        /// <summary>
        /// Method to prepare the strings to be passed for multi add, 
        /// covering every available product that can be added to the basket,
        /// with at most 100 products in each string.
        /// </summary>
        /// <param name="ProductList">The product list.</param>
        /// <returns> consolidated strings of product ids and quantities seperated by '~' and items seperated by '|'.</returns>
        public static List<string> PrepareStringForMultiAdd(List<ProductEntity> ProductList)
        {
            // Builds the ProductIdsWithQuantities strings for ChangeBasketWithMultiAdd. Eligible
            // products, chosen by the same test as CountOfProductsCanBeAddedToBasket, become
            // "id~qty" entries joined by '|', and a new string is started after every 100 entries.
            // A null list, or one with no eligible product, gives an empty list.
            string addStr = string.Empty;
            List<string> returnStr = new List<string>();
            if (ProductList != null)
            {
                var products = ProductList;
                var count = 0;
                for (int i = 0; i < products.Count(); i++)
                {
                    var productEntity = products.ElementAt(i);

                    var index = Instance.basketItems.FindIndex(x => x.ProductId.Equals(productEntity.ProductId));
                    var addEnabled = false;
                    if (index != -1)
                    {
                        var originalItem = Instance.basketItems[index];
                        addEnabled = originalItem.IsAddEnabled;
                    }
                    else
                    {
                        addEnabled = productEntity.IsAddEnabled;
                    }
                    if (productEntity.IsAvailable && !productEntity.IsWhyNotTry)
                    {
                        if (addEnabled)
                        {

                            string quantity = string.Format("{0}", productEntity.Quantity);
                            // A requested quantity below 1 is sent as 1. For example, Quantity 0
                            // becomes "1" and Quantity 3 stays "3".
                            if (int.Parse(quantity)  < 1)
                            {
                                quantity = "1";
                            }

                            // count is the number of entries in the string being built, and it is
                            // compared with the total number of products passed in, not with the
                            // number of eligible ones. Trace with three eligible products A (qty
                            // 0), B (2) and C (1): A gives "A~1|", B gives "B~2|" because count 1
                            // is not 2, and C gives "C~1" because count 2 equals 3-1. The result
                            // is "A~1|B~2|C~1".
                            if (count == 0)
                            {
                                addStr = string.Format("{0}~{1}|", productEntity.ProductId, quantity);
                                count++;
                            }
                            else
                            {
                                {
                                    string tmp = string.Empty;
                                    if (count == products.Count() - 1)
                                    {
                                        tmp = string.Format("{0}~{1}", productEntity.ProductId, quantity);
                                        count++;
                                    }
                                    else
                                    {
                                        tmp = string.Format("{0}~{1}|", productEntity.ProductId, quantity);
                                        count++;
                                    }
                                    addStr += tmp;
                                }
                            }
                            // When a string reaches 100 entries it is stored and count restarts at
                            // 0, so the next eligible product is written in the first-entry form.
                            if (count >= 100)
                            {
                                count = 0;
                                returnStr.Add(addStr);
                                addStr = string.Empty;

                            }
                        }
                    }
                }
                // Stores the last partly filled string. When the last eligible product completes
                // an exact block of 100, count is already back at 0 and nothing more is added.
                if (count > 0 && count < 100)
                {
                    returnStr.Add(addStr);
                }
            }
            return returnStr;
        }


        /// <summary>
        /// determine Can Add Enable
        /// </summary>
        /// <param name="ProductList">The product list.</param>
        public static bool CanAddProducts(List<ProductEntity> ProductList)
        {
            // Returns true at the first product that is add-enabled, available and not
            // IsWhyNotTry. Unlike the two helpers above, it never looks at basket lines, only at
            // each product's own IsAddEnabled.
            var IsAddEnabled = false;
            if (ProductList != null)
            {
                var products = ProductList;
                for (int i = 0; i < products.Count(); i++)
                {
                    var productEntity = products.ElementAt(i);
                    if (productEntity.IsAddEnabled && productEntity.IsAvailable && !productEntity.IsWhyNotTry)
                    {
                        IsAddEnabled = true;
                        break;
                    }
                }
            }
            return IsAddEnabled;
        }
       
        /// <summary>
        /// Copies fields from newItem into originalItem in place and returns true if any compared
        /// field actually changed, so callers raise item events only for real changes. Returns
        /// false when either argument is null. The note and substitution fields are copied only
        /// when fullUpdate is true, and the last five fields are always copied without counting as
        /// a change.
        /// </summary>
        static bool UpdateBasketLineItemWithItem(BasketLineItemEntity originalItem,
                                                        BasketLineItemEntity newItem, bool fullUpdate = false)
        {
            bool updateRequired = false;
            if (originalItem != null && newItem != null)
            {
                if (originalItem.AddEnabled != newItem.AddEnabled)
                {
                    originalItem.AddEnabled = newItem.AddEnabled;
                    updateRequired = true;
                }
                if (originalItem.BaseProductId != newItem.BaseProductId)
                {
                    originalItem.BaseProductId = newItem.BaseProductId;
                    updateRequired = true;
                }
                if (originalItem.BasketLineErrorMessage != newItem.BasketLineErrorMessage)
                {
                    originalItem.BasketLineErrorMessage = newItem.BasketLineErrorMessage;
                    updateRequired = true;
                }
                if (originalItem.BasketLineGuidePrice != newItem.BasketLineGuidePrice)
                {
                    originalItem.BasketLineGuidePrice = newItem.BasketLineGuidePrice;
                    updateRequired = true;
                }
                if (originalItem.BasketLinePromoMessage != newItem.BasketLinePromoMessage)
                {
                    originalItem.BasketLinePromoMessage = newItem.BasketLinePromoMessage;
                    updateRequired = true;
                }
                if (originalItem.BasketLineQuantity != newItem.BasketLineQuantity)
                {
                    originalItem.BasketLineQuantity = newItem.BasketLineQuantity;
                    updateRequired = true;
                }
                if (originalItem.CatchWeight != newItem.CatchWeight)
                {
                    originalItem.CatchWeight = newItem.CatchWeight;
                    updateRequired = true;
                }
                if (originalItem.DeleteEnabled != newItem.DeleteEnabled)
                {
                    originalItem.DeleteEnabled = newItem.DeleteEnabled;
                    updateRequired = true;
                }
                if (originalItem.EANBarcode != newItem.EANBarcode)
                {
                    originalItem.EANBarcode = newItem.EANBarcode;
                    updateRequired = true;
                }
                if (originalItem.MaximumPurchaseQuantity != newItem.MaximumPurchaseQuantity)
                {
                    originalItem.MaximumPurchaseQuantity = newItem.MaximumPurchaseQuantity;
                    updateRequired = true;
                }
                if (originalItem.Message != newItem.Message)
                {
                    originalItem.Message = newItem.Message;
                    updateRequired = true;
                }
                if (originalItem.Name != newItem.Name)
                {
                    originalItem.Name = newItem.Name;
                    updateRequired = true;
                }
                if (originalItem.Price != newItem.Price)
                {
                    originalItem.Price = newItem.Price;
                    updateRequired = true;
                }
                if (originalItem.PriceDescription != newItem.PriceDescription)
                {
                    // A changed price description is taken only when the old or the new line is
                    // available; between two unavailable lines the old text is kept and no change
                    // is reported.
                    if ((originalItem.IsAvailable == true) || (newItem.IsAvailable == true))
                    {
                        originalItem.PriceDescription = newItem.PriceDescription;
                        updateRequired = true;
                        
                    }
                    
                }
                if (originalItem.ProductType != newItem.ProductType)
                {
                    originalItem.ProductType = newItem.ProductType;
                    updateRequired = true;
                }
                // Only ProcessListBasketItems passes true. The change and internal-refresh paths
                // leave these fields alone, so the shopper notes and substitution choices held
                // locally survive those responses.
                if (fullUpdate)
                {
                    if (originalItem.NoteForPersonalShopper != newItem.NoteForPersonalShopper)
                    {
                        originalItem.NoteForPersonalShopper = newItem.NoteForPersonalShopper;
                        updateRequired = true;
                    }
                    if (originalItem.SubstitutionNote != newItem.SubstitutionNote)
                    {
                        originalItem.SubstitutionNote = newItem.SubstitutionNote;
                        updateRequired = true;
                    }
                    if (originalItem.SubstitutionOption != newItem.SubstitutionOption)
                    {
                        originalItem.SubstitutionOption = newItem.SubstitutionOption;
                        updateRequired = true;
                    }
                }
                if (originalItem.ToolTip != newItem.ToolTip)
                {
                    originalItem.ToolTip = newItem.ToolTip;
                    updateRequired = true;
                }
                if (originalItem.UnitPrice != newItem.UnitPrice)
                {
                    originalItem.UnitPrice = newItem.UnitPrice;
                    updateRequired = true;
                }
                // Compared without regard to case, so a change that only alters letter case is
                // neither copied nor reported.
                if (originalItem.UnitType.ToLower() != newItem.UnitType.ToLower())
                {
                    originalItem.UnitType = newItem.UnitType;
                    updateRequired = true;
                }
				if(originalItem.IsAvailable != newItem.IsAvailable)
				{
					originalItem.IsAvailable = newItem.IsAvailable;
					updateRequired = true;
				}
                // These five are overwritten every time and never affect the return value, so a
                // change to them alone raises no item event.
                originalItem.StorageInfo = newItem.StorageInfo;
                originalItem.OfferID = newItem.OfferID;
                originalItem.ImagePath = newItem.ImagePath;
                originalItem.OfferPromotion = newItem.OfferPromotion;
                originalItem.OfferValidity = newItem.OfferValidity;

            }
            return updateRequired;
        }

        /// <summary>
        /// Applies a basket-guide response. Success or ItemsRemoved stores the new basket and its
        /// surcharge messages and sets the status back to Idle. Any other status sets Error and
        /// still raises BasketUpdated with the failing response.
        /// </summary>
        private void HandleBasketGuideResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			CoreContext.CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleBasketGuideResponse");
            GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;
            // Cleared first so that CancelRefreshBasket and ResetBasket do not try to cancel a
            // request that has already answered.
            basketRefreshRequestId = -1;
            if (status == GaltatiaStatus.Success || status == GaltatiaStatus.ItemsRemoved)
            {
                BasketGuideCmdResponse responseVo = actionResponse.ResponseVO as BasketGuideCmdResponse;
                var isInitialBasket = basketEntity == null;
                basketEntity = responseVo.BasketEntity;
                GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg, basketEntity.BasketSurchargeHelpMsg);
                basketStatus = BasketUpdateStatus.Idle;
                // ItemsRemoved counts as a plain update on the very first load, because there was
                // no earlier basket to compare with; after that it raises BasketExpired instead.
                if (status == GaltatiaStatus.Success || isInitialBasket)
                {
                    OnBasketUpdated(actionResponse);
                }
                else
                {
                    OnBasketExpired(actionResponse);
                }
            }
            else
            {
                basketStatus = BasketUpdateStatus.Error;
                OnBasketUpdated(actionResponse);
            }
            CoreContext.CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleBasketGuideResponse");
		}

        /// <summary>
        /// Applies a list-basket response and, on every path, ends by sending any change flush that
        /// was held back while this refresh ran. On success it sets the totals and surcharge from
        /// the response and raises BasketUpdated and BasketItemsUpdated, or BasketExpired for
        /// ItemsRemoved on a basket that was already loaded.
        /// </summary>
        protected virtual void HandleListBasketResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
						
			CoreContext.CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleListBasketResponse");

		    GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;
            basketItemsRequestId = -1;

            if (status == GaltatiaStatus.Success || status == GaltatiaStatus.ItemsRemoved)
            {
				var responseVo = actionResponse.ResponseVO as ListBasketCmdResponse;

		        var isInitialBasket = basketEntity == null;

				basketEntity = responseVo.BasketEntity;

				// The local list is replaced outright when nothing is queued, when this is the
				// first basket, or when the local list is empty. Otherwise ProcessListBasketItems
				// merges into it so that products with queued changes keep the quantities shown
				// locally.
				if (singleUpdateRequests.Count() == 0 || isInitialBasket == true || (basketItems.Count() == 0))
				{
					basketItems = new List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>(responseVo.BasketLineItems);
				}
				else
				{
					ProcessListBasketItems(responseVo.BasketLineItems);
				}
                // Runs on whichever list is now current. The base version does nothing; subclasses
                // override it to adjust lines before subscribers are told.
                TransformBasketItems(basketItems);
                multiBuySavings = responseVo.BasketGuideMultiBuySavings;
                totalClubcardPoints = responseVo.BasketTotalClubcardPoints;
                GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg, basketEntity.BasketSurchargeHelpMsg);

                basketItemsStatus = BasketUpdateStatus.Idle;
                if (status == GaltatiaStatus.Success || isInitialBasket)
                {
                    OnBasketUpdated(actionResponse);
                    OnBasketItemsUpdated(actionResponse);
                }
                else
                {
                    OnBasketExpired(actionResponse);
                }
            }
            else
            {
                basketItemsStatus = BasketUpdateStatus.Error;
                OnBasketItemsUpdated(actionResponse);
            }
            // Also runs after a failed refresh, so queued changes are never left stranded because
            // of a list error.
            CheckWaitingToSendChangeBasketRequest();
			CoreContext.CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleListBasketResponse");
		}

		/// <summary>
		/// Extension point called on each new set of lines from list and batch-change responses,
		/// before totals are set and events are raised.
		/// </summary>
		protected virtual void TransformBasketItems(List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity> basketItemsToTransform)
		{
			//Intentionally empty
		}

		protected void CheckWaitingToSendChangeBasketRequest()
		{
			if (waitingToSendChangeBasketRequest)
			{
				waitingToSendChangeBasketRequest = false;
				// Runs the flush straight away instead of waiting for the timer; the sender
				// argument is unused by that handler.
				HandleSendRequestTimeout(null, new EventArgs());
			}
		}

        /// <summary>
        /// Sends the list refresh that RefreshBasketItems deferred while changes were queued. It
        /// runs after a batch response and when a flush finds nothing to send.
        /// </summary>
        protected void CheckWaitingToSendRefreshBasketItemsRequest()
        {
            if (waitingToSendRefreshBasketItemsRequest)
            {
                waitingToSendRefreshBasketItemsRequest = false;
                RefreshBasketItems();
            }
        }

		/// <summary>
		/// Merges server lines into the current list only for products with no queued change, doing
		/// a full update that includes notes. Server lines with no local match are not added, and
		/// local lines missing from the server are not removed here.
		/// </summary>
		void ProcessListBasketItems(IEnumerable<BasketLineItemEntity> listBasketItems)
		{
			//Get all updating items so we can keep their quantity
			IEnumerable<string> updatingItemIds = singleUpdateRequests.Select(updatingItem => updatingItem.ProductId);

			//Get all non updating items to process
			List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity> processBasketItems = listBasketItems.Where(basketItem => 
				!updatingItemIds.Contains(basketItem.ProductId)).ToList();

			//Process items
			foreach(var basketItem in processBasketItems)
			{
				// Matches on ProductId with ==, so the first local line with that id is the one
				// updated.
				var currentItem = basketItems.Find(i => i.ProductId == basketItem.ProductId);
			    if (currentItem != null)
			    {
			        UpdateBasketLineItemWithItem(currentItem, basketItem, true);
			    }
			}
		}

		/// <summary>
		/// Applies an empty-basket response. On success it clears the surcharge manager, empties
		/// the list and zeroes the totals. On failure it sets the guide status to Error and raises
		/// both update events with the failing response.
		/// </summary>
		protected virtual void HandleEmptyBasketResponse(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			var errStatusCode = (GaltatiaStatus)response.ResponseVO.StatusCode;

			if (errStatusCode == GaltatiaStatus.Success || errStatusCode == GaltatiaStatus.ItemsRemoved)
			{
                GroceryIOC.Resolve<ISurchargeController>().ResetSurchargeManager();
				var responseVo = response.ResponseVO as EmptyBasketCmdResponse;
                var isInitialBasket = basketEntity == null;
				basketEntity = responseVo.BasketEntity;

			    multiBuySavings = 0;

                // A response with no basket entity still leaves a non-null empty BasketEntity, so
                // the null test used for isInitialBasket sees a basket from now on.
                if (basketEntity == null)
                {
                    basketEntity = new BasketEntity();
                }

                totalClubcardPoints = 0;
                
			    basketItems = new List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>();

                if (errStatusCode == GaltatiaStatus.Success || isInitialBasket)
                {
                    OnBasketUpdated(response);
                }
                else
                {
                    this.OnBasketExpired(response);
                }

				// Raised on success whatever the status, unlike BasketUpdated, which is swapped
				// for BasketExpired when items were removed from a basket that was already loaded.
				OnBasketItemsUpdated(response);
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(response);
				
				OnBasketItemsUpdated(response);
			}
		}

		/// <summary>
		/// Sends every queued entry given in one multi-add change command and returns its command
		/// id, or -1 when the list is null or empty, in which case nothing is sent. Each entry
		/// becomes "id~qty", or "id~qty~weight" for catch-weight items, and entries are joined with
		/// '|'.
		/// </summary>
		protected virtual int ChangeMultipleItems(List<SingleBasketUpdateItem> updateItems)
		{
			if (updateItems == null || updateItems.Count == 0)
			{
				return -1;
			}

			var listOfItems = String.Empty;

			for (int i = 0; i < updateItems.Count; i++)
			{
				SingleBasketUpdateItem updateItem = updateItems[i];
				if (i != 0)
				{
					listOfItems += "|";
				}
				if (updateItem.IsCatchWeight)
				{
                    // The weight carries the same sign as the quantity. For example, product 123
                    // with quantity -1 and weight 0.5 is sent as "123~-1~-0.5", and with quantity
                    // 2 as "123~2~0.5".
                    var sign = updateItem.Quantity >= 0 ? String.Empty : "-";

				    listOfItems += String.Format("{0}~{1}~{2}{3}", updateItem.ProductId, updateItem.Quantity, sign, updateItem.CatchWeight);
                }
				else
				{
					listOfItems += String.Format("{0}~{1}", updateItem.ProductId, updateItem.Quantity);
				}
			}

			// GetLineItemsOption "Y" is set here but not in ChangeBasketWithMultiAdd;
			// HandleChangeBasketMultipleResponse reads BasketLineItems from the response to
			// reconcile every line.
			var changeBasketParams = new ChangeBasketCmdParamVO
				{
					MultiAdd = true,
					GetLineItemsOption = "Y",
					ProductIdsWithQuantities = listOfItems,
					IsSurchargeMessageRequired = true
				};

			groceryController.ShowNetworkActivityInProgress(true);
			return Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", changeBasketParams,
															  HandleChangeBasketMultipleResponse, false));			
		}

		/// <summary>
		/// Reconciles the local lines with a batch-change response. It removes the entries of this
		/// batch from the queue, applies the server lines, reports quantities that differ from what
		/// was asked, raises BasketItemsUpdated, checks the product cache for every removed line,
		/// and finally sends any deferred list refresh.
		/// </summary>
		protected virtual void HandleChangeBasketMultipleResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			try
			{
				CoreContext.CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleChangeBasketMultipleResponse");

				var errStatusCode = (GaltatiaStatus) actionResponse.ResponseVO.StatusCode;
				var removeLineItems = new List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>();

				//Get Updates items from response
				List<SingleBasketUpdateItem> processedItems =
					singleUpdateRequests.FindAll(i => i.RequestId == actionResponse.RequestId);
				
				List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity> response_basketitems = null;

				// A response whose request id matches no queued entry, for example one arriving
				// after ResetBasket cleared the queue, is logged and ignored with no events
				// raised.
				if (processedItems == null || processedItems.Count == 0)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error,
																	 "Basket multiadd error - no update items found");
					return;
				}

				//Remove processed items from update list
				foreach (SingleBasketUpdateItem processedItem in processedItems)
				{
					// Removed before any quantity checks, so in the loops below
					// IsBasketItemUpdatingWithId and BasketItemUpdateQuantityWithId see only
					// entries from other batches and unsent entries.
					singleUpdateRequests.Remove(processedItem);
				}

				// ItemsRemoved stores the basket, totals and server lines but skips the per-item
				// reconciliation and raises BasketExpired; the server lines are still merged by
				// the final sync further down.
				if (errStatusCode == GaltatiaStatus.Success || errStatusCode == GaltatiaStatus.ItemsRemoved)
				{
					ChangeBasketCmdResponse responseVo = actionResponse.ResponseVO as ChangeBasketCmdResponse;
					response_basketitems = new List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>(responseVo.BasketLineItems);
					TransformBasketItems(response_basketitems);
					basketEntity = responseVo.BasketEntity;
                    GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg, basketEntity.BasketSurchargeHelpMsg);
                    multiBuySavings = responseVo.BasketGuideMultiBuySavings;
				    totalClubcardPoints = responseVo.BasketTotalClubcardPoints;

					if (errStatusCode == GaltatiaStatus.Success)
					{
						OnBasketUpdated(actionResponse);

						int mismatchedItemsCount = 0;
						int attemptedQuantity = 0;
						int currentQuantity = 0;
						String productName = String.Empty;

						//Fully process updated items
						foreach (SingleBasketUpdateItem updateItem in processedItems)
						{
							if (updateItem != null)
							{
								var responseItem =
									response_basketitems.Find(i => i.ProductId.Equals(updateItem.ProductId));
								int currentItemIndex =
									basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));

								if (currentItemIndex != -1)
								{
							
									NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity currentBasketItem = basketItems[currentItemIndex];
									// The quantity the user aimed for is the local quantity plus
									// this entry's change. For example, local 2 and +3 means 5 is
									// expected; if the server reports 4, that counts as a mismatch
									// with attempted 3 and current 4.
									int newQuantity = currentBasketItem.BasketLineQuantity + updateItem.Quantity;

									// When the target is 0 or less the line should be gone. If the
									// server still lists it, for example local 1 and -1 while the
									// server keeps 1, that counts as a mismatch with current 1.
									if (newQuantity > 0)
									{
										if (responseItem != null && responseItem.BasketLineQuantity != newQuantity)
										{
											++mismatchedItemsCount;

											attemptedQuantity = updateItem.Quantity;
											productName = currentBasketItem.Name;
											currentQuantity = responseItem.BasketLineQuantity;
										}
										else if (responseItem == null)
										{
											++mismatchedItemsCount;

											attemptedQuantity = updateItem.Quantity;
											productName = currentBasketItem.Name;
											currentQuantity = 0;
										}
									}
									else
									{
										if (responseItem != null)
										{
											++mismatchedItemsCount;

											attemptedQuantity = updateItem.Quantity;
											productName = currentBasketItem.Name;
											currentQuantity = responseItem.BasketLineQuantity;
										}
									}

									// The server quantity wins when the server returned the line;
									// otherwise the change is applied to the local quantity.
									if (responseItem != null)
									{
										currentBasketItem.BasketLineQuantity = responseItem.BasketLineQuantity;
									}
									else
									{
										currentBasketItem.BasketLineQuantity += updateItem.Quantity;
									}
									if (updateItem.IsCatchWeight)
									{
										currentBasketItem.CatchWeight = updateItem.CatchWeight.ToString();
									}

									bool removedItem = false;
									// A line that drops below 1 is removed only when no other
									// change for the product is queued; otherwise it stays visible
									// until that change resolves.
									if (currentBasketItem.BasketLineQuantity < 1)
									{
										//Only remove current item if it isn't updating
										if (!IsBasketItemUpdatingWithId(currentBasketItem.ProductId))
										{
											removedItem = true;
											removeLineItems.Add(currentBasketItem);
											basketItems.Remove(currentBasketItem);
										}
									}
									if (removedItem == false)
									{
										if (responseItem != null)
										{
											UpdateBasketLineItemWithItem(currentBasketItem, responseItem, false);
										}
									}
								}
								else
								{
									// With no local line for the product, the server's line is
									// used, or, failing that, one built from the queued product
									// with the requested quantity. It goes in at index 0. This
									// handler raises no per-index events; subscribers learn of it
									// from BasketItemsUpdated.
									NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity newItem = responseItem;
									if (newItem == null)
									{
										newItem = CreateBasketItemFromProduct(updateItem.Product);
										newItem.BasketLineQuantity = updateItem.Quantity;
										if (updateItem.IsCatchWeight)
										{
											newItem.CatchWeight = updateItem.CatchWeight.ToString();
										}
									}
									basketItems.Insert(0, newItem);
								}
							}
						}

						// The last mismatch seen supplies the details for the single-product
						// event; when more than one product mismatched only the count is reported.
						if (mismatchedItemsCount > 0)
						{
							CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
																			 String.Format(
																				 "MismatchedItems found count : {0}",
																				 mismatchedItemsCount));
							if (mismatchedItemsCount > 1)
							{
								OnChangeBasketMultipleFailed(mismatchedItemsCount);
							}
							else
							{
								OnChangeBasketItemFailed(productName, attemptedQuantity, currentQuantity);
							}
						}
					}
					else
					{
						OnBasketExpired(actionResponse);
					}
				}
				else
				{
					//We need to remove the item from our update request array (this will remove the cached quantity) and the basketItems array (potentially not sync)

					foreach (SingleBasketUpdateItem updateItem in processedItems)
					{
						// On failure, a line is dropped when its quantity plus the changes still
						// queued for it (this batch is no longer counted) falls below 1.
						// response_basketitems stays null on this path, so the final sync below is
						// skipped.
						int currentIndex = basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));
						if (currentIndex != -1)
						{
							var currentitem = basketItems[currentIndex];
							var newQuantity = currentitem.BasketLineQuantity + BasketItemUpdateQuantityWithId(currentitem.ProductId);
							if (newQuantity < 1)
							{
								removeLineItems.Add(currentitem);
								basketItems.Remove(currentitem);
							}
						}
					}
					OnBasketItemUpdatedError(actionResponse);
				}

				CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
																 "Final checking for basket items in response basket items list");
                // Final sync with the server list, run on success or ItemsRemoved when the
                // response holds at least one line. Server lines missing locally are appended,
                // existing ones are updated, and local lines the server no longer has are removed
                // unless a change for them is still queued. An empty server list skips this whole
                // block.
                if (response_basketitems != null && response_basketitems.Count() > 0)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
																	 "There are items to check in response basket items list");
					foreach (var newItem in response_basketitems)
					{
						int basketIndex = basketItems.FindIndex(i => i.ProductId == newItem.ProductId);
					    if (basketIndex == -1)
					    {
					        CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
					                                                         String.Format(
					                                                             "Basket item from response is not in basket - adding {0}",
					                                                             newItem.Name));
					        basketItems.Add(newItem);
					    }
					    else
					    {
					        var currentItem = basketItems[basketIndex];
					        var changed = UpdateBasketLineItemWithItem(currentItem, newItem,
					                                                   false);
					        if (changed)
					        {
					            CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics,
					                                                             LogLevels.Debug,
					                                                             String.Format(
					                                                                 "Basket item from response has changed - updating {0}",
					                                                                 newItem.Name));
					        }
					    } 
					}
					if (basketItems.Count() > 0)
					{
						CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
																		 "Check all items should still be present");
						// The loop walks backwards so that removing a line does not skip the one
						// after it.
						for (var i = basketItems.Count() - 1; i >= 0; i--)
						{
							var basketItem = basketItems[i];
							if (response_basketitems.FindIndex(item => item.ProductId == basketItem.ProductId) == -1)
							{
								CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
								                                                 String.Format(
								                                                     "Basket item from response has been removed {0}",
								                                                     basketItem.Name));
								if (!IsBasketItemUpdatingWithId(basketItem.ProductId))
								{
									CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
									                                                 String.Format(
									                                                     "Basket item from response has been removed and is not updating - removed {0}",
									                                                     basketItem.Name));
									removeLineItems.Add(basketItem);
									basketItems.Remove(basketItem);
								}
								else
								{
									CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
									                                                 String.Format(
									                                                     "Basket item from response has been removed but is updating - do not remove {0}",
									                                                     basketItem.Name));
								}
							} 
						}
					}
				}

				OnBasketItemsUpdated(actionResponse);

				foreach (var rli in removeLineItems)
				{
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Debug,
																	 String.Format(
																		 "*** Checking product {0}",
                                                                		 rli.ProductId));
					// Every line removed in this handler is passed to the product cache by
					// ProductId.
					ProductCacheManager.Instance.CheckProductItem(rli.ProductId);
				}

				// Any exception thrown above jumps to the catch, so after an exception this
				// deferred refresh and the events before it do not run.
				CheckWaitingToSendRefreshBasketItemsRequest();

				CoreContext.CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleChangeBasketMultipleResponse");
			}
			catch(Exception ex)
			{
				CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.AppDiagnostics, LogLevels.Error, String.Format("***Exception in BasketManager HandleChangeBasketMulitpleResponse : {0}", ex.Message));
			}
		}

		/// <summary>
		/// Perform a Multiadd - called directly from webview/UI.
		/// </summary>
		public virtual int ChangeBasketWithMultiAdd(List<ProductEntity> products)
		{
			// Sends one multi-add command for each string of up to 100 products built by
			// PrepareStringForMultiAdd and returns the id of the last command sent, or -1 when
			// nothing was eligible. Nothing is queued and the local list is left unchanged; each
			// response is handled by HandleChangeBasketMultiAddResponse.
			int requestId = -1;
			if (products != null && products.Any())
			{
                List<string> listOfItemsArray = PrepareStringForMultiAdd(products);
                for(int i = 0; i< listOfItemsArray.Count; i++)
                {
                    string listOfItems = listOfItemsArray[i];
				    if (!String.IsNullOrEmpty(listOfItems))
				    {
                        var changeBasketParams = new ChangeBasketCmdParamVO
					    {
						    ProductIdsWithQuantities = listOfItems,
						    MultiAdd = true, 
                            IsSurchargeMessageRequired = true
					    };

					    groceryController.ShowNetworkActivityInProgress(true);
                        requestId = Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", changeBasketParams,
																	  HandleChangeBasketMultiAddResponse, false));
				    }
                }
			}
            return requestId;
		}

        /// <summary>
        /// On Success it reloads the whole list through RefreshBasketItems instead of merging
        /// locally; with several chunks this happens once per response, and later calls reuse the
        /// running request. ItemsRemoved raises BasketExpired and any other status raises
        /// BasketItemUpdatedError; the local lines are not touched on either path.
        /// </summary>
        protected  void HandleChangeBasketMultiAddResponse(ActionResponse actionResponse)
		{
		    groceryController.ShowNetworkActivityInProgress(false);
		    var errStatusCode = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

			if (errStatusCode == GaltatiaStatus.Success || errStatusCode == GaltatiaStatus.ItemsRemoved)
			{
				if(errStatusCode == GaltatiaStatus.Success)
                {
					RefreshBasketItems();
				}
                else
                {
                    this.OnBasketExpired(actionResponse);
                }
			}
		    else
			{
			    this.OnBasketItemUpdatedError(actionResponse);
			}
		}

		/// <summary>
		/// Applies a response for one queued change: it removes the matching queue entry, applies
		/// its quantity change to the local line or creates the line, and raises per-index events.
		/// Once the queue is empty it sends an internal list request to re-sync with the server.
		/// </summary>
		public void HandleChangeBasketResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			CoreContext.CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleListBasketResponse");

		    GaltatiaStatus errStatusCode = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

		    // FirstOrDefault returns null when no queued entry has this request id; the success
		    // path then skips the line update.
		    SingleBasketUpdateItem updateItem = singleUpdateRequests.Where(
		        i => i.RequestId == actionResponse.RequestId).FirstOrDefault();
		    singleUpdateRequests.Remove(updateItem);

			if(errStatusCode == GaltatiaStatus.Success || errStatusCode == GaltatiaStatus.ItemsRemoved)
            {   
				ChangeBasketCmdResponse responseVo = actionResponse.ResponseVO as ChangeBasketCmdResponse;
                basketEntity = responseVo.BasketEntity;
                GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg, basketEntity.BasketSurchargeHelpMsg);

                if (errStatusCode == GaltatiaStatus.Success)
				{
			
                    OnBasketUpdated(actionResponse);

                    // Update the basket item
				    if (updateItem != null)
				    {
				        int index = basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));
				        if (index != -1)
				        {
				            NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity item = basketItems[index];
				            // Here the local quantity is changed by the requested amount rather
				            // than set from the server. For example, a line at 1 with a -1 change
				            // drops to 0 and is removed unless another change for the product is
				            // still queued.
				            item.BasketLineQuantity += updateItem.Quantity;
				            if (updateItem.IsCatchWeight)
				            {
				                item.CatchWeight = updateItem.CatchWeight.ToString();
				            }
				            if (item.BasketLineQuantity < 1)
				            {
				                //Only remove current item if it isn't updating
				                if (!IsBasketItemUpdatingWithId(item.ProductId))
				                {
				                    basketItems.Remove(item);
				                    OnBasketItemRemovedWithIndex(index);
				                }
				            }
				        }
				        else
				        {
				            // With no local line, one is built from the queued product and given
				            // the requested quantity as its total.
				            var item = CreateBasketItemFromProduct(updateItem.Product);
				            item.BasketLineQuantity = updateItem.Quantity;

				            if (updateItem.IsCatchWeight)
				            {
				                item.CatchWeight = updateItem.CatchWeight.ToString();
				            }

				            basketItems.Insert(0, item);
				            OnBasketItemAddedWithIndex(0);
				        }
						OnBasketItemUpdated(updateItem.ProductId);
				    }
                }
                else
                {
                    this.OnBasketExpired(actionResponse);
                }

			}
			else
			{
			    // Update the basket item
				int index = basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));
				// On failure, the line is dropped when its quantity plus the changes still queued
				// for it is below 1; the failed entry was already taken off the queue above, so
				// its own change no longer counts.
				if (index != -1)
				{
					var item = basketItems[index];
					var newQuantity = item.BasketLineQuantity + BasketItemUpdateQuantityWithId(item.ProductId);
					if (newQuantity < 1)
					{
						basketItems.Remove(item);
						OnBasketItemRemovedWithIndex(index);
					}
					else
					{
						OnBasketItemUpdatedWithIndex(index);
					}
				}
				OnBasketItemUpdated(updateItem.ProductId);
				OnBasketItemUpdatedError(actionResponse);
			}

			// Only when every queued change has been answered does the internal list request run,
			// so it does not overwrite lines that still have changes in flight.
			if (singleUpdateRequests.Count == 0)
			{
				InternalRefreshBasketItems();
			}

			CoreContext.CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleListBasketResponse");
		}

		/// <summary>
		/// Stopping and starting again restarts the full timeout, so each new change pushes the
		/// flush back and a burst of taps goes out as one request.
		/// </summary>
		void ResetSendRequestTimer()
		{
			sendTimer.Stop();
			sendTimer.Start();
		}

		/// <summary>
		/// Flushes the queue, run by the timer, by ChangeBasket at ten unsent entries, and after a
		/// list refresh that deferred it. While a list refresh runs it only sets
		/// waitingToSendChangeBasketRequest. Otherwise it takes only the unsent entries, settles
		/// the ones that net to zero locally, and sends the rest as one multi-change.
		/// </summary>
		void HandleSendRequestTimeout(object sender, EventArgs e)
		{
			sendTimer.Stop();

			if (BasketItemsRefreshInProgress())
			{
				waitingToSendChangeBasketRequest = true;
			}
			else
			{
				List<SingleBasketUpdateItem> updateItems = singleUpdateRequests.FindAll(i =>!i.IsUpdating());
				if (updateItems != null && updateItems.Count > 0)
				{
					//Remove eligble items from cache and pass to multiadd separately
					List<SingleBasketUpdateItem> removableItems = updateItems.FindAll(i => i.Quantity == 0);
					// Entries whose changes cancelled out, such as +1 then -1, are never sent.
					// Each one is dequeued, its line is dropped if it stands at 0 with nothing
					// else queued, and an updated event is raised.
					if (removableItems != null && removableItems.Count > 0)
					{
						foreach (SingleBasketUpdateItem removableItem in removableItems)
						{
							updateItems.Remove(removableItem);
							singleUpdateRequests.Remove(removableItem);
							CheckRemoveBasketItem(removableItem.ProductId);
							OnBasketItemUpdated(removableItem.ProductId);
						}
					}


					// Entries already in flight are not part of updateItems, so only the unsent
					// ones go into this request.
					int requestId = ChangeMultipleItems(updateItems);
					if (requestId != -1)
					{
						// The new request id is passed to each entry, and the batch response
						// handler later collects the batch by matching RequestId with the
						// response's id.
						for (int i = 0; i < updateItems.Count; i++)
						{
							SingleBasketUpdateItem item = updateItems[i];
							item.SetUpdating(requestId);
						}
					}
					else
					{
						// -1 means nothing was sent, for example when every entry netted to zero.
						// The entries are settled locally and any deferred list refresh is sent
						// now, because no batch response will arrive to send it.
						for (int i = 0; i < updateItems.Count; i++)
						{
							SingleBasketUpdateItem item = updateItems[i];
							singleUpdateRequests.Remove(item);
							CheckRemoveBasketItem(item.ProductId);
							OnBasketItemUpdated(item.ProductId);
						}
						CheckWaitingToSendRefreshBasketItemsRequest();
					}
				}
			}		
		}

		#endregion

		#region Update individual items

        public void AddToBasketWithBasketItemIndex(int index)
		{
			ChangeBasketFromBasketItemIndex(index, 1);
		}

		/// <summary>
		/// A line that is no longer available is removed in full by sending minus its whole
		/// quantity; an available line goes down by one.
		/// </summary>
		public void RemoveFromBasketWithBasketItemIndex(int index)
		{
		    var basketLineItem = basketItems[index];
		    if (!basketLineItem.IsAvailable)
		    {
		        ChangeBasketFromBasketItemIndex(index, -basketLineItem.BasketLineQuantity); 
		    }
		    else
		    {
				ChangeBasketFromBasketItemIndex(index, -1); 
		    }
		    
		}

		/// <summary>
		/// An index outside the list is ignored. Otherwise the line is turned back into a product
		/// so it can take the same queued path as a product-based change.
		/// </summary>
		private void ChangeBasketFromBasketItemIndex(int index, int quantity)
		{
			if (index < basketItems.Count() && index > -1)
			{
				NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity basketItem = basketItems[index];
				ProductEntity product = CreateProductFromBasketItem(basketItem);
				ChangeBasket(product, quantity, product.CatchWeight);
			}
		}

        /// <summary>
        /// When the product is not in the basket the index is -1, and
        /// ChangeBasketFromBasketItemIndex does nothing.
        /// </summary>
        public virtual void RemoveEntirelyFromBasket(string productId)
        {
			int index = IndexOfBasketItemWithProductId(productId);
			int quantity = BasketQuantityForProductWithId(productId);
			ChangeBasketFromBasketItemIndex(index, -1 * quantity);
        }

		/// <summary>
		/// The overloads without a weight pass 0 as the catch weight.
		/// </summary>
		public void AddToBasket(ProductEntity product)
		{
			ChangeBasket(product, 1, 0);
		}

		public void AddToBasket(ProductEntity product, float catchWeight)
		{
			ChangeBasket(product, 1, catchWeight);
		}

		public void RemoveFromBasket(ProductEntity product)
		{
			ChangeBasket(product, -1, 0);
		}

		public void RemoveFromBasket(ProductEntity product, float catchWeight)
		{
			ChangeBasket(product, -1, catchWeight);
		}

		/// <summary>
		/// Sends the empty-basket command; the local list is cleared only when
		/// HandleEmptyBasketResponse sees a success.
		/// </summary>
		public void EmptyBasket()
		{
			var parms = new EmptyBasketCmdParamVO();

			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerEmptyBasket", parms, HandleEmptyBasketResponse, true));
		}

		#endregion

        /// <summary>
        /// Applies one substitution option to the whole basket; on success the list is reloaded
        /// through HandleSubstituteAllResponse.
        /// </summary>
        public void SubstituteAll(BasketSubstitutionOption substituteOption)
        {
			var parms = new SetBasketSubstitutionCmdParamVO(substituteOption);

			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerSetBasketSubstitution", parms, HandleSubstituteAllResponse, true));
        }

        /// <summary>
        /// Sends a change with quantity 0, so only the substitution choice and the shopper note are
        /// changed for the product; the item quantity is not altered.
        /// </summary>
        public void Substitute(String baseProductID, String productID, SubstitutionOption substitutionOption, string noteText)
        {
			var parms = new ChangeBasketCmdParamVO(productID, 0);
			parms.BaseProductId = baseProductID;
			parms.Substitution = substitutionOption;
			parms.NoteForShopper = noteText;

			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", parms, HandleSubstituteResponse, false));
        }

        public void PickerNote(String baseProductID, String productID, string noteText, SubstitutionOption substitutionOption, string substitutionNote)
        {
			var parms = new ChangeBasketCmdParamVO(productID, 0);
			parms.BaseProductId = baseProductID;
			parms.NoteForShopper = noteText;

            // Describe with no text is sent as None with an empty note, so the server never gets
            // an empty described substitution.
            if (substitutionOption == SubstitutionOption.Describe && String.IsNullOrEmpty(substitutionNote))
            {
                substitutionOption = SubstitutionOption.None;
                substitutionNote = string.Empty;
            }

			parms.Substitution = substitutionOption;
			parms.SubstitutionNote = substitutionNote;

			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", parms, HandlePickernoteResponse, false));
        }

		/// <summary>
		/// The note, substitution and substitute-all responses share this rule: success reloads the
		/// whole list, while failure marks the guide status as Error and raises both update events
		/// with the failing response.
		/// </summary>
		void HandlePickernoteResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
            GaltatiaStatus errStatusCode = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;
			if (errStatusCode == GaltatiaStatus.Success)
            {
				RefreshBasketItems();
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(actionResponse);
				OnBasketItemsUpdated(actionResponse);
			}
		}
		
		void HandleSubstituteAllResponse(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			var errStatusCode = (GaltatiaStatus)response.ResponseVO.StatusCode;
			if (errStatusCode == GaltatiaStatus.Success)
            {
				RefreshBasketItems();
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(response);
				OnBasketItemsUpdated(response);
			}
		}

		void HandleSubstituteResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			var errStatusCode = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;
			if (errStatusCode == GaltatiaStatus.Success)
            {
				RefreshBasketItems();
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(actionResponse);
				OnBasketItemsUpdated(actionResponse);
			}
		}

		/// <summary>
		/// Queues a quantity change and updates the UI at once. The change is merged into this
		/// product's unsent entry if there is one (only the quantity is merged; the first catch
		/// weight stays), or a new entry is added. A product not yet in the list gets a placeholder
		/// line at index 0. The batch is then sent now or the timer is restarted.
		/// </summary>
		void ChangeBasket(ProductEntity product, int quantity, float catchWeight)
		{
			//Update the update array with the new details
			SingleBasketUpdateItem item = singleUpdateRequests.Where(i => i.ProductId.Equals(product.ProductId) && !i.IsUpdating()).FirstOrDefault();
			// Entries already sent are excluded, so a tap made while a request is in flight starts
			// a new entry instead of changing one the server is already handling.
			if (item != null)
			{
				item.ChangeQuantity(quantity);
			}
            
			else
			{
                item = new SingleBasketUpdateItem(product, quantity, catchWeight, sendTimeout);
				singleUpdateRequests.Add(item);
			}

			//Update (or create and insert) the basket item accordingly
            int currentIndex = IndexOfBasketItemWithProductId(product.ProductId);
			if (currentIndex != -1)
            {
                OnBasketItemUpdatingWithIndex(currentIndex);
            	
            }
            else
            {
				// The placeholder line is built from the product without a basket quantity; the
				// batch response later sets its quantity, or replaces it with the server's line.
				NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity basketItem = CreateBasketItemFromProduct(product);
				basketItems.Insert(0, basketItem);
				OnBasketItemAddedWithIndex(0);
            }

            // if we have 10 or more update requests waiting, send them now
			List<SingleBasketUpdateItem> updateItems = singleUpdateRequests.FindAll(i => !i.IsUpdating());
			// Ten or more unsent entries are sent at once; fewer just push the timer back.
			if(updateItems != null && updateItems.Count >= MaxBasketUpdateCount)
			{
				HandleSendRequestTimeout(null, new EventArgs());
			}
            else
            {
	            ResetSendRequestTimer();
            }
			OnBasketItemUpdating(product.ProductId);
		}
	
		/// <summary>
		/// Returns -1 when the list is null or the product is absent; only the first line with the
		/// id counts.
		/// </summary>
		public int IndexOfBasketItemWithProductId(String productId)
		{
			if (basketItems != null)
            {
				return basketItems.FindIndex(i => i.ProductId.Equals(productId));
			}
		    return -1;
        }

		public int BasketQuantityForProductWithId(String productId)
		{
			int currentIndex = IndexOfBasketItemWithProductId(productId);
			if (currentIndex != -1)
			{
				return basketItems[currentIndex].BasketLineQuantity;
			}
		    return 0;
        }
        
        /// <summary>
        /// Returns the first queued entry for the product, whether it is already sent or still
        /// waiting.
        /// </summary>
        SingleBasketUpdateItem SingleBasketUpdateItemWithId(String productId)
        {
            return singleUpdateRequests.Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
        }

        /// <summary>
        /// True while any change for the product is queued or in flight. The removal paths use it
        /// so that a line is not dropped while another change could still bring it back.
        /// </summary>
        public bool IsBasketItemUpdatingWithId(String productId)
        {
            var item = singleUpdateRequests.Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
            return item != null;
        }

		/// <summary>
		/// Sums the changes of every queued entry for the product. For example, entries of +2 and
		/// -1 give 1, and no entries give 0.
		/// </summary>
		public int BasketItemUpdateQuantityWithId(String productId)
		{
			int quantity = 0;
			var matches = singleUpdateRequests.Where(i => i.ProductId.Equals(productId));
			foreach (var item in matches)
			{
				quantity += item.Quantity;
			}
            return quantity;
		}

        /// <summary>
        /// A queued entry's weight takes precedence over the line's text, so the weight the user
        /// just chose is shown before the server confirms it. The result is 0 when neither exists.
        /// </summary>
        public virtual float CatchWeightForProductWithId(String productId)
        {
            float catchWeight = 0;
            SingleBasketUpdateItem updateItem = SingleBasketUpdateItemWithId(productId);
            if (updateItem != null)
            {
                catchWeight = updateItem.CatchWeight;
            }
            else
            {
                int index = IndexOfBasketItemWithProductId(productId);
                if (index != -1)
                {
                    catchWeight = CatchWeightFromString(basketItems[index].CatchWeight);
                }
            }
            return catchWeight;
        }

		/// <summary>
		/// Parses the leading number of a weight string by dropping characters from the end until
		/// float.TryParse succeeds. For example, "1.5kg" becomes "1.5k", then "1.5", giving 1.5. If
		/// nothing parses, or the input is null or empty, the result is 0. Parsing uses the current
		/// culture.
		/// </summary>
		public float CatchWeightFromString(string catchWeight)
		{
            float fCatchWeight = 0;
            if (!String.IsNullOrEmpty(catchWeight))
            {
                var trimmedString = catchWeight;

                bool cast = false;
                do
                {
                    cast = float.TryParse(trimmedString, out fCatchWeight);
                    if (!cast)
                    {
                        if (trimmedString.Length > 0)
                        {
                            trimmedString = trimmedString.Remove(trimmedString.Length - 1);
                        }
                        else
                        {
                            fCatchWeight = 0;
                            break;
                        }
                    }
                } while (!cast);
            }
            return fCatchWeight;
        }

        /// <summary>
        /// Removes the product's line only when nothing is queued for it and its quantity is
        /// exactly 0, and raises the removed event with the old index.
        /// </summary>
        void CheckRemoveBasketItem(string productId)
        {
            int index = IndexOfBasketItemWithProductId(productId);
			if (index != -1)
			{
            	if (!IsBasketItemUpdatingWithId(productId))
				{
					if (basketItems[index].BasketLineQuantity == 0)
					{
						basketItems.RemoveAt(index);
						OnBasketItemRemovedWithIndex(index);
					}
				}
			}
        }

        public bool BasketItemsAreUpdating()
        {
            return singleUpdateRequests.Count > 0;
        }

        /// <summary>
        /// Like the overload above, but it also returns the sum of all queued changes across every
        /// product, for example +2, -1 and +1 give 2. The sum is 0 when the queue is empty.
        /// </summary>
        public bool BasketItemsAreUpdating(out int totalQuantity)
        {
            totalQuantity = 0;
            if (singleUpdateRequests.Count > 0)
            {
                foreach (var item in singleUpdateRequests)
                {
                    totalQuantity += item.Quantity;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a local line from a product, for placeholders and for lines the server did not
        /// return. Notes and the substitution option start as empty strings, the catch weight is
        /// stored as text, and the basket quantity is left for the caller to set.
        /// </summary>
        protected static NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity CreateBasketItemFromProduct(ProductEntity product)
        {
			NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity basketItem = new NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity();
            basketItem.BaseProductId = product.BaseProductId;
            basketItem.EANBarcode = product.EANBarcode;
            basketItem.ImagePath = product.ImagePath;
            basketItem.MaximumPurchaseQuantity = product.MaximumPurchaseQuantity;
            basketItem.Name = product.Name;
            basketItem.Price = product.Price;
            basketItem.PriceDescription = product.PriceDescription;
            basketItem.ProductId = product.ProductId;
            basketItem.ProductType = product.ProductType;
            basketItem.CatchWeight = product.CatchWeight.ToString();
            basketItem.UnitType = product.UnitType;
            basketItem.UnitPrice = product.UnitPrice;
            basketItem.AddEnabled = product.AddEnabled;
            basketItem.DeleteEnabled = product.DeleteEnabled;
            basketItem.Message = product.Message;
            
            basketItem.NoteForPersonalShopper = string.Empty;
            basketItem.SubstitutionOption = string.Empty;
            basketItem.SubstitutionNote = string.Empty;
            return basketItem;
        }

		/// <summary>
		/// Reverse of CreateBasketItemFromProduct. A null line gives a new product with no fields
		/// copied, and the weight text is parsed only for lines whose ProductType is
		/// "CatchWeightProduct".
		/// </summary>
		public ProductEntity CreateProductFromBasketItem(NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity basketItem)
		{
			ProductEntity product = new ProductEntity();
            if (basketItem != null)
            {
				product.BaseProductId = basketItem.BaseProductId;
				product.EANBarcode = basketItem.EANBarcode;
				product.ImagePath = basketItem.ImagePath;
				product.MaximumPurchaseQuantity = basketItem.MaximumPurchaseQuantity;
				product.Name = basketItem.Name;
				product.Price = basketItem.Price;
				product.PriceDescription = basketItem.PriceDescription;
				product.ProductId = basketItem.ProductId;
				product.ProductType = basketItem.ProductType;
                if (basketItem.ProductType == "CatchWeightProduct")
                {
    			    product.CatchWeight = CatchWeightFromString(basketItem.CatchWeight);
                }
				product.UnitType = basketItem.UnitType;
				product.UnitPrice = basketItem.UnitPrice;
				product.AddEnabled = basketItem.AddEnabled;
				product.DeleteEnabled = basketItem.DeleteEnabled;
				product.Message = basketItem.Message;
			}
			return product;
		}

        /// <summary>
        /// Only the send timer is disposed; the subscriptions on the grocery controller and the
        /// shared instance itself remain in place.
        /// </summary>
        public void Dispose()
        {
            sendTimer.Dispose();
        }
    }
}
