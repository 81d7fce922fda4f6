/*
 * Lists a signed-in user's pending and previous orders and lets them open, cancel or amend one.
 * Each appearance resolves the pending-orders provider from the dashboard controller and starts an
 * update. When the update finishes, the view either shows an empty-state view or gives the table a
 * new MyOrdersTableViewSource with this controller as its delegate. Cancel and amend each keep the
 * chosen index path so that the Retry button of a network-error alert can repeat the request. The
 * bool fields record which provider and controller events are subscribed, so adding or removing
 * handlers twice has no effect; Dispose removes them all. Scrolled slides the hideOnScrollView
 * header out of view and back as the list scrolls.
 */
using System;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using UIKit;
using Grocery.Resources;
using CGRect = CoreGraphics.CGRect;
using Foundation;
using NorleVio.Core.ActionVOs;
using System.Collections.Generic;
using CoreGraphics;

namespace Grocery.iOS
{
	[Register("MyOrdersViewController")]
	public class MyOrdersViewController : GroceryViewController, IMyOrdersTableViewSourceDelegate
	{
		#region Fields
		private const string MyordersEmptyImagePath = "Images/PLP/my_orders_empty_icon.png";

	    /// <summary>
	    /// Replaced with whatever the dashboard controller returns each time the list is requested.
	    /// </summary>
	    private IListPendingOrdersProvider listPendingOrdersProvider;
		private CancelOrderProvider cancelOrderProvider = null;
		/// <summary>
		/// Each flag is true while its handlers are attached; the toggle methods act only when the
		/// requested state differs.
		/// </summary>
		private bool cancelOrderEventHandlers = false;
		private bool amendOrderEventHandlers = false;	
		private bool previousOrdersEventHandler = false;

        private EmptyStateView emptyStateView;
		/// <summary>
		/// Kept so the Retry button of a cancel error can cancel the same row again.
		/// </summary>
		private NSIndexPath selectedIndexPath; // Path for Cancel Order
		private NSIndexPath selectedIndexPathForAmendOrder; // Path for Amend Order
		/// <summary>
		/// Set when Scrolled changes the table's content offset itself, so that the scroll step
		/// this causes is skipped.
		/// </summary>
		private bool ignoreNext = false;
		#endregion

		public MyOrdersViewController() : base("MyOrdersViewController",null, new GroceryNavBar(),true,true,false,false,true)
		{
        }

		#region UIViewController

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.SetAccessibilityId("myorder_home_accessibility_id");
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
			myOrdersTitle.Text = GroceryResources.My_orders;
            myOrdersTitle.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
            myOrdersTitle.Font = UIFontExtensions.GaltatiaBoldFont(19);
		}

		/// <summary>
		/// The amend error handler is attached on every appearance, and the flag keeps it from
		/// being added twice.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			this.AmendOrderEventHandlers(true);

			IAnalyticsController analyticsController = GroceryIOC.Resolve<IAnalyticsController>();
			analyticsController.TrackPageName("My orders", false);
		}

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);

			// A signed-out user is sent to the main view controller and no request is made.
			if (groceryController.SignedIn())
			{	
				SendListPendingOrderRequest();
			}
			else if (!groceryController.SignedIn())
			{
				AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
			}
		}

		//On previous orders call update to be sent
		public void SendListPendingOrderRequest()
		{		 				
			listPendingOrdersProvider = GroceryIOC.Resolve<IDashboardController>().GetPendingOrders();
			this.AddPreviousOrdersEventHandlers(true);

			// An update already in progress is not restarted, but the progress indicator is shown
			// either way and is hidden by the updated or error handler.
			if (listPendingOrdersProvider.State() != ProviderState.Updating)
			{
				listPendingOrdersProvider.Update(true);
			}

			ShowProgress(true, false);
		}

		/// <summary>
		/// The flag tracks the subscription state only, not which provider instance holds the
		/// handlers.
		/// </summary>
		void AddPreviousOrdersEventHandlers(bool addEventHandlers)
		{
			if (this.previousOrdersEventHandler != addEventHandlers)
			{
				if (addEventHandlers)
				{
					listPendingOrdersProvider.ProviderUpdated += PreviousOrdersUpdated;
					listPendingOrdersProvider.ProviderUpdating += PreviousOrdersUpdating;
					listPendingOrdersProvider.ProviderUpdateError += PreviousOrdersUpdateError;
				}
				else
				{
					listPendingOrdersProvider.ProviderUpdated -= PreviousOrdersUpdated;
					listPendingOrdersProvider.ProviderUpdating -= PreviousOrdersUpdating;
					listPendingOrdersProvider.ProviderUpdateError -= PreviousOrdersUpdateError;
				}

				this.previousOrdersEventHandler = addEventHandlers;
			}
		}

		void PreviousOrdersUpdateError(ActionResponse response)
		{
			ShowProgress(false, false);

			// Lost connection, no network and timeout offer Retry, which calls
			// SendListPendingOrderRequest again through HandleAlertForPendingOrder; every other
			// code, including service unavailable, shows a plain OK alert.
			switch (response.ResponseVO.StatusCode)
			{
			case ActionResponse.NetworkConnectionLost:
			case ActionResponse.NoNetworkConnectivity:
			case ActionResponse.RequestTimeOut:
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListPendingOrders, ApplicationContext.Myorders, HandleAlertForPendingOrder);
				break;
			case ActionResponse.ServiceCurrentlyUnavailable:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListPendingOrders, ApplicationContext.Myorders);
				break;
			default:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListPendingOrders, ApplicationContext.Myorders);
				break;
			}
		}

		void PreviousOrdersUpdated(ActionResponse response)
		{
			ShowProgress(false, false);
            List<PreviousOrderEntity> previousOrderEntityList = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;
            List<PendingOrderEntity> pendingOrderEntityList = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;
            // Only when both lists are empty does the empty state replace the table.
            if (pendingOrderEntityList.Count == 0 && previousOrderEntityList.Count == 0)
            {
                // The 170-point-high view is centred vertically; for a view 568 points high its
                // top sits at 568 / 2 - 85 = 199.
                CGRect emptyViewFrame = new CGRect(0,View.Frame.Height/2 - 85 , 320, 170);
                // Any earlier empty-state view is removed first so that repeated updates don't
                // stack copies.
                emptyStateView?.RemoveFromSuperview();
                emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", View) as EmptyStateView;
                emptyStateView.Initialise(UIImage.FromBundle(MyordersEmptyImagePath), GroceryResources.Avocado_MyOrders_Empty_Message, null,true,emptyViewFrame);
                View.AddSubview(emptyStateView);
                myOrdersTableView.Hidden = true;
                return;
            }
            if (emptyStateView != null)
            {
                emptyStateView.RemoveFromSuperview();
            }
			
            myOrdersTableView.Hidden = false;
			// A new source is built on every successful update, and it reads the lists back
			// through this controller's delegate methods.
			myOrdersTableView.Source = new MyOrdersTableViewSource(this);
			myOrdersTableView.ReloadData();
		}

		void PreviousOrdersUpdating()
		{
			ShowProgress(true, false);
		}

		#region PreviousOrdersTableViewSourceDelegate

		/// <summary>
		/// Restarts the provider without the state check or progress indicator used in
		/// SendListPendingOrderRequest.
		/// </summary>
		public void ResfreshPendingOrders()
		{
			this.listPendingOrdersProvider.Update(true);
		}

		public List<PreviousOrderEntity> GetPreviousOrders()
		{   
			List<PreviousOrderEntity> previousOrders = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;
			return previousOrders;
		}

		public List<PendingOrderEntity> GetPendingOrders()
		{   
			List<PendingOrderEntity> pendingOrders = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;
			return pendingOrders;
		}
			

		/// <summary>
		/// The index refers to the previous-orders list as the provider holds it at the time of the
		/// call.
		/// </summary>
		public void PushPreviousOrderPlp(int index)
		{	
			List<PreviousOrderEntity> previousOrders = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;

			var previousOrderProvider = new PreviousOrderProvider(previousOrders[index].OrderNumber, previousOrders[index].OrderRefNumber);				
			var previousOrderViewController = new PreviousOrderViewController(previousOrderProvider, previousOrders[index].OrderDate,previousOrders[index].OrderNumber,previousOrders[index].OrderRefNumber, true);

			this.NavigationController.PushViewController(previousOrderViewController, true);
		}

		public void PushPendingOrderPlp(int index)
		{
			List<PendingOrderEntity> pendingOrders = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;
			PreviousOrderProvider previousOrderProvider = new PreviousOrderProvider(pendingOrders[index].OrderNumber, pendingOrders[index].OrderReference);
			// The delivery date must have a value; it is formatted as day and full month name, for
			// example "7 March".
			DateTime deliveryDate = pendingOrders[index].DeliveryDate.Value;
			var dateStr = deliveryDate.ToString("d MMMM");

			var pendingOrderViewController = new PendingOrdersViewController(previousOrderProvider,dateStr);
			this.NavigationController.PushViewController(pendingOrderViewController, true);							
		}

		public void CancelOrder(NSIndexPath indexPath)
		{   
			List<PendingOrderEntity> pendingOrders = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;
			selectedIndexPath = indexPath;
			// A new provider is made for each cancel, keyed by the order number of the pending
			// order at that row.
			cancelOrderProvider = new CancelOrderProvider(pendingOrders[indexPath.Row].OrderNumber);

			// Handlers must be attached before Update so that the progress, success and error
			// events are not missed.
			CancelOrderEventHandlers(true);		   
			cancelOrderProvider.Update(true);
		}

		void CancelOrderEventHandlers(bool state)
		{
			if (this.cancelOrderEventHandlers != state)
			{
				if (state)
				{
					this.cancelOrderProvider.ProviderUpdated += HandleProviderUpdated;
					this.cancelOrderProvider.ProviderUpdating += HandleProviderUpdating;
					this.cancelOrderProvider.ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					this.cancelOrderProvider.ProviderUpdated -= HandleProviderUpdated;
					this.cancelOrderProvider.ProviderUpdating -= HandleProviderUpdating;
					this.cancelOrderProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}

				this.cancelOrderEventHandlers = state;
			}
		}

		void HandleProviderUpdateError(ActionResponse response)
		{
			ShowProgress(false, false);
			// Unsubscribing before the alert lets a retry attach the handlers to the new provider
			// that CancelOrder creates.
			CancelOrderEventHandlers(false);
			// Only the three network codes offer Retry, through HandleAlertForCancelOrder; every
			// other code shows an OK alert.
			switch (response.ResponseVO.StatusCode)
			{
			case ActionResponse.NetworkConnectionLost:
			case ActionResponse.NoNetworkConnectivity:
			case ActionResponse.RequestTimeOut:
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.CancelOrder, ApplicationContext.Myorders, HandleAlertForCancelOrder);
				break;
			case ActionResponse.InputValidationFailed:
			case ActionResponse.ServiceCurrentlyUnavailable:
			case ActionResponse.AllreadyInTheSameState:
			case ActionResponse.InCorrectState:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelOrder, ApplicationContext.Myorders);
				break;
			default:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelOrder, ApplicationContext.Myorders);
				break;
			}
		}

		void HandleAlertForPendingOrder(object sender, UIButtonEventArgs e)
		{
			// Button index 1 is Retry; any other button closes the alert and does nothing.
			int buttonTag = (int)e.ButtonIndex;
			switch (buttonTag)
			{
			case 1:
				SendListPendingOrderRequest();
				break;
			}
		}

		void HandleAlertForCancelOrder(object sender, UIButtonEventArgs e)
		{
			int buttonTag = (int)e.ButtonIndex;
			switch (buttonTag)
			{
			case 1:
				CancelOrder(selectedIndexPath);
				break;
			}
		}

		void HandleProviderUpdating()
		{
			ShowProgress(true, false);
		}

		void HandleProviderUpdated(ActionResponse response)
		{
			ShowProgress(false, false);
			IAnalyticsController analyticsController = GroceryIOC.Resolve<IAnalyticsController>();
			// The cancelled order's number is taken from the provider before its handlers are
			// removed.
			analyticsController.TrackCancelOrder(cancelOrderProvider.OrderNo);

			this.CancelOrderEventHandlers(false);
			// The list is fetched again so the cancelled order's new state is shown.
			SendListPendingOrderRequest();
		}

		/// <summary>
		/// Starts an amend through the grocery controller and shows the app-wide progress
		/// indicator. In the code shown here, the only handler for the result is
		/// HandleAmendOrderUpdateError, which hides that indicator.
		/// </summary>
		public void AmendOrder(NSIndexPath index)
		{   
			selectedIndexPathForAmendOrder = index;
			List<PendingOrderEntity> pendingOrders = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;

            GroceryIOC.Resolve<IAnalyticsController>().SetAmendOpertionTypeAndOrderNumber(AmendOpertionType.AmendMakeChange, pendingOrders[index.Row].OrderNumber);

            groceryController.AmendOrder(pendingOrders[index.Row].OrderNumber);
            AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
		}
		#endregion
		#endregion

		#region Handle Main Events
		void AmendOrderEventHandlers(bool addEventHandlers)
		{
			if (amendOrderEventHandlers != addEventHandlers)
			{
				if (addEventHandlers)
				{
					groceryController.AmendOrderUpdateError += HandleAmendOrderUpdateError;
				}
				else
				{
					groceryController.AmendOrderUpdateError -= HandleAmendOrderUpdateError;
				}

				amendOrderEventHandlers = addEventHandlers;
			}
		}

		void HandleAmendOrderUpdateError(NorleVio.Core.ActionVOs.ActionResponse response)
		{   
            AppDelegate.Instance().ShowProgress (false, string.Empty, string.Empty);
			switch (response.ResponseVO.StatusCode)
			{
			case ActionResponse.RequestTimeOut:
			case ActionResponse.NoNetworkConnectivity:
			case ActionResponse.NetworkConnectionLost:
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders,HandleAlertButtonForAmendOrder);
				break;
			// An order already under amendment shows an OK alert with no retry.
			case ActionResponse.OrderAllreadyUnderAmendment:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders);
				break;
			// This status arrives through the error event as well; it only calls
			// SetAmendOrderChanged and shows no alert.
			case ActionResponse.OrderAmendmntSuccesfullCheckDashBoaardForBasket:
                groceryController.SetAmendOrderChanged();
				break;
			default:
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders);
				break;
			}
		}
		void HandleAlertButtonForAmendOrder(object sender, UIButtonEventArgs e)
		{
			int buttonTag = (int)e.ButtonIndex;
			switch (buttonTag)
			{
			case 1:
				AmendOrder (selectedIndexPathForAmendOrder);
				break;
			}
		}
		#endregion

		#region Lifecycle

		/// <summary>
		/// Event handlers are detached before the outlets are released, so provider or controller
		/// events arriving later don't reach released views.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.AddPreviousOrdersEventHandlers(false);
				this.AmendOrderEventHandlers(false);
				this.CancelOrderEventHandlers(false);
				myOrdersTableView.Source = null;
				this.ReleaseDesignerOutlets();

				listPendingOrdersProvider = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Scrolled, is responsible for moving the view and tableview down in sync 
		/// and then back up when scrolling the list up.
		/// 
		/// Is not affected when we are at the top or bottom of the list
		/// </summary>
		/// <param name="lastOffset">Last offset.</param>
		/// <param name="newOffset">New offset.</param>
		public void Scrolled(nfloat lastOffset, nfloat newOffset)
		{   
			// Scrolled does nothing unless there is enough content to scroll the whole header out
			// of view, that is, content height at least table height plus header height.
			UIView hideView = this.hideOnScrollView;

			// This skips the one call caused by the content offset change made below.
			if (ignoreNext)
			{
				ignoreNext = false;
				return;
			}

			if (hideView != null)
			{
				if (this.myOrdersTableView.ContentSize.Height >= this.myOrdersTableView.Frame.Height + hideView.Frame.Height)
				{
					// delta is positive when scrolling down and negative when scrolling up.
					nfloat delta = newOffset - lastOffset;

					if (lastOffset < newOffset) // Scrolling down
					{
						// The header moves up only while it is not yet fully hidden and the table
						// is not pulled past its top.
						if (hideView.Frame.Top > -hideView.Frame.Height)
						{
							if (this.myOrdersTableView.ContentOffset.Y > 0)
							{
								// For a 60-point header at Y 0 and a delta of 25, the header moves
								// to -25. A later delta of 50 would give -75, which is clamped to
								// -60.
								CGRect newFrame = new CGRect(hideView.Frame.X, hideView.Frame.Y - delta, hideView.Frame.Width, hideView.Frame.Height);

								if (newFrame.Y < -hideView.Frame.Height)
								{
									newFrame.Y = -hideView.Frame.Height;
								}

								if (hideView.Frame.Y != newFrame.Y)
								{
									hideView.Frame = newFrame;
									// The table's top follows the header's new bottom and its
									// bottom edge stays fixed, so the table grows by exactly what
									// the header gave up.
									this.myOrdersTableView.Frame = new CGRect(this.myOrdersTableView.Frame.X,
										newFrame.Bottom,
										this.myOrdersTableView.Frame.Width,
										this.myOrdersTableView.Frame.Bottom - newFrame.Bottom);

									ignoreNext = true;

									// The offset is reduced by delta so the rows stay where they
									// were while the table frame moves.
									this.myOrdersTableView.ContentOffset = new CGPoint(this.myOrdersTableView.ContentOffset.X,
										this.myOrdersTableView.ContentOffset.Y - delta);
								}
							}
							// Returning here stops the scrolling-up branch from being tried in the
							// same call.
							return; // Return early so the scrolling up branch is not evaluated.
						}
					}
					else if (lastOffset > newOffset) // Scrolling up
					{
						if (hideView.Frame.Top < 0)
						{
							// The header comes back only while the table is above its maximum
							// offset, so a bounce at the bottom doesn't reveal it.
							if (this.myOrdersTableView.ContentOffset.Y < this.myOrdersTableView.ContentSize.Height - this.myOrdersTableView.Frame.Height)
							{
								CGRect newFrame = new CGRect(hideView.Frame.X, hideView.Frame.Y - delta, hideView.Frame.Width, hideView.Frame.Height);

								// With a negative delta the header moves down, and it is clamped
								// at Y 0, the fully shown position.
								if (newFrame.Y > 0)
								{
									newFrame.Y = 0;
								}

								if (hideView.Frame.Y != newFrame.Y)
								{
									hideView.Frame = newFrame;
									this.myOrdersTableView.Frame = new CGRect(this.myOrdersTableView.Frame.X,
										newFrame.Bottom,
										this.myOrdersTableView.Frame.Width,
										this.myOrdersTableView.Frame.Bottom - newFrame.Bottom);

									ignoreNext = true;

									this.myOrdersTableView.ContentOffset = new CGPoint(this.myOrdersTableView.ContentOffset.X,
										this.myOrdersTableView.ContentOffset.Y - delta);
								}
							}
							return;
						}
					}
				}
			}
		}
		#endregion

		#region Outlets

		[Outlet]
		UIView hideOnScrollView { get; set; }

		[Outlet]
		UITableView myOrdersTableView { get; set; }

		[Outlet]
		UILabel myOrdersTitle { get; set; }

		/// <summary>
		/// Each outlet is disposed and set to null, so a repeated call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (myOrdersTableView != null)
			{
				myOrdersTableView.Dispose();
				myOrdersTableView = null;
			}

			if (myOrdersTitle != null)
			{
				myOrdersTitle.Dispose();
				myOrdersTitle = null;
			}

			if (hideOnScrollView != null)
			{
				hideOnScrollView.Dispose();
				hideOnScrollView = null;
			}
		}

		#endregion
	}
}
