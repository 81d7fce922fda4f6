/*
 * Abstract base for dashboard screens that shares event wiring, refresh-on-appear logic and
 * amend-order error handling; subclasses supply the scroll view, the signed-in and signed-out
 * layouts, the order check and the analytics page name. The constructor resolves the dashboard and
 * buy list controllers, ViewDidLoad attaches the dashboard events and picks the first layout, and
 * each ViewWillAppear refreshes dashboard, application and buy list state. Dashboard events then
 * move the screen between layouts by comparing the controller's context state with
 * ShowingSignedIn. Boolean flags keep each handler group from being attached twice, and Dispose
 * detaches both groups and tears down the context card child controller.
 */
using System;
using NorleVio;
using UIKit;
using Foundation;
using System.Collections.Generic;
using Grocery.Common;
using CoreGraphics;
using Galtatia.iOS.UI;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common;
using Galtatia.iOS.Analytics.Ably;
using TinyIoC;
using NorleVio.Grocery.Entity.Config;


namespace Grocery.iOS
{
public abstract class DashBoardBaseContainerViewController:GroceryViewController, IDashboardDelegate
{

	/// <summary>
	/// Set in the constructor and cleared in Dispose only after the handlers are detached, because
	/// AddEventHandlers dereferences it.
	/// </summary>
	private IDashboardController dashboardController;
	
	protected bool ShowingSignedIn {get; set;}
	protected IBuyListController buyListController;
	
	protected DashboardContextCardViewController ContextViewController{get;set;}
	
	protected IDashboardController DashboardController
	{
		get { return dashboardController;}
	}	
	
	protected abstract string AnalyticsPageName();
		
	public DashBoardBaseContainerViewController(string nibName,NSBundle bundle,IGroceryNavBarView groceryNavBarView, 
	                			bool showSearch,bool showBasket,bool showTitleLogo, bool showTitle, bool showShopButton):base(nibName,null,groceryNavBarView, 
	                			showSearch,showBasket,showTitleLogo,showTitle,showShopButton)
	{
		ShowingSignedIn = false;
		
		dashboardController = GroceryIOC.Resolve<IDashboardController>();
		
		//Resolve the Buy List Controller from the Container
		buyListController =TinyIoCContainer.Current.Resolve<IBuyListController>("G00004704");
	}
	
	
		
	public override void ViewDidLoad ()
	{
		base.ViewDidLoad ();		
		
		this.View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
		
		AddEventHandlers(true);
		
		// Only the first layout is chosen here; later switches come from HandleDashboardUpdated.
		UpdateSignedInState(groceryController.SignedIn());
		
	}
	
	public override void ViewDidAppear (bool animated)
	{
		base.ViewDidAppear (animated);
		
		IAnalyticsController anltcsController = GroceryIOC.Resolve<IAnalyticsController>();
        anltcsController.TrackPageName(AnalyticsPageName(),false);        		
	}
	
	public override void ViewWillAppear (bool animated)
	{
		base.ViewWillAppear (animated);
		
		// Runs on every appearance, so returning to the dashboard re-fetches state rather than
		// reusing what was shown before.
		dashboardController.RefreshDashboardState();
		
		groceryController.UpdateApplicationState();

		buyListController.CheckBuyListDataExpired(true);	
		
		// The order check runs only while the signed-in layout is showing.
		if (ShowingSignedIn)
		{					
			CheckSignedInDashboardOrder();			
		}
	}
	
	protected override void Dispose (bool disposing)
	{
		if (disposing)
		{
			// Detaching must come before dashboardController is nulled below, or the unsubscribe
			// calls would hit a null reference.
			AddEventHandlers(false);
			AddAmendOrderEventHandlers(false);
			DestroyContextViewController();

			this.dashboardController = null;
		}

		base.Dispose (disposing);
	}
	
	
	#region Handlers
	protected override void HandleNetworkAvailabilityUpdated (bool available)
	{
		base.HandleNetworkAvailabilityUpdated (available);
		// Regaining or losing the network re-runs the buy list expiry check.
		buyListController.CheckBuyListDataExpired(true);	
	}

	private bool dashboardHandlersAdded = false;

	protected void AddEventHandlers(bool addHandlers)
	{
		// The flag makes repeated calls harmless: two calls with true subscribe once, and false
		// when nothing was added does nothing. Subscribe and unsubscribe each call
		// DashBoardScrollView(), so removal only matches if the subclass returns the same scroll
		// view both times.
		if(dashboardHandlersAdded !=  addHandlers)
		{
			if (addHandlers)
			{
				
				DashBoardScrollView().Scrolled += HandleDashBoardScrolled;
				
				dashboardController.DashboardUpdating+= HandleDashboardUpdating; 
				dashboardController.DashboardUpdated+= HandleDashboardUpdated; 
				dashboardController.DashboardUpdateError += HandleDashboardUpdateError;
				
			
			}
			else
			{
				
				DashBoardScrollView().Scrolled -= HandleDashBoardScrolled;

				dashboardController.DashboardUpdating-= HandleDashboardUpdating; 
				dashboardController.DashboardUpdated-= HandleDashboardUpdated; 
				dashboardController.DashboardUpdateError -= HandleDashboardUpdateError;
			}
		}	

		dashboardHandlersAdded = addHandlers;
		
	}
	
	private bool amendOrderHandlersAdded = false;
	
	/// <summary>
	/// Never called with true in this class; subclasses opt in to amend-order events, and Dispose
	/// detaches them.
	/// </summary>
	protected void AddAmendOrderEventHandlers(bool addEventHandlers)
	{
		if(amendOrderHandlersAdded !=  addEventHandlers)
		{
			if (addEventHandlers)
			{	
				groceryController.AmendOrderModeUpdated += HandleAmendOrderUpdated;
				groceryController.AmendOrderUpdateError += HandleAmendOrderUpdateError;
			}
			else
			{	
				groceryController.AmendOrderModeUpdated -= HandleAmendOrderUpdated;
				groceryController.AmendOrderUpdateError -= HandleAmendOrderUpdateError;
			}
		}
		
		amendOrderHandlersAdded = addEventHandlers;		
	}

	protected abstract void UpdateSignedInState( bool showSignedIn);			
	
	#region IDashboardDelegate implementation
	
	#region view/navigation logic
	
	protected abstract UIScrollView DashBoardScrollView();
	protected abstract void HandleDashBoardScrolled (object sender, EventArgs e);
	
	protected abstract void CheckSignedInDashboardOrder();
	
	public abstract void ExectuteDashboardAction (DashboardAction action);
	#endregion 
	
	#region Handle slot delegate methods
	private void HandleDashboardUpdating()
	{
		if (ContextViewController != null)
		{
			ContextViewController.ShowLoading(true);		     
		}	
	}
	
	private void HandleDashboardUpdated()
	{
		// A NONE context state means the signed-out layout; the switch happens only if the
		// signed-in one is currently showing.
		if(dashboardController.DashboardContextState()==DashboardContextState.NONE)
		{
			if (ShowingSignedIn)
			{				
				UpdateSignedInState(false);				
			}
		}
		else
		{
			if (!ShowingSignedIn)
			{
				 UpdateSignedInState(true);
			}
			else if (ContextViewController!=null)
			{
				// Already signed in: the context card is refreshed in place, and the order check
				// is skipped while the basket is on screen.
				ContextViewController.UpdateState (dashboardController.DashboardContextState());
				
				if (!AppDelegate.Instance().IsBasketShown())
				{
					CheckSignedInDashboardOrder();
				}
			}	
		}
	
	}
	
	private void HandleDashboardUpdateError()
	{	
		// The error is shown only when a context card exists; UpdateContainerSubViewFrames then
		// lets a subclass re-lay out, since the base version is empty.
		if (ContextViewController != null)
		{
			ContextViewController.ShowError(true);
			UpdateContainerSubViewFrames();
			
		}
		
		#endregion
	}
	#endregion	
	
	

	
	
	/// <summary>
	/// Gets called after Order is Amended Succesfully.
	/// Subclass according to its View Lifecycle.
	/// </summary>
	protected virtual void HandleAmendOrderUpdated ()
	{		
	}
	protected virtual void HandleAmendOrderUpdateError (ActionResponse response)
	{			
		// Hides the progress indicator that AmendOrder turned on.
		AppDelegate.Instance().ShowProgress(false);
						
		int responseCode = response.ResponseVO.StatusCode;
   		// Expired slots or a missing order give an OK/Retry alert whose retry re-runs AmendOrder.
   		// Another order already amended gives an OK alert with an empty handler.
   		// AmendAlreadyActive marks the amend as changed without any alert, and every other status
   		// gets a plain OK alert.
   		switch ((GaltatiaStatus)responseCode) {
		case GaltatiaStatus.CoreItemSlotExpired:
		case GaltatiaStatus.CoreOrderSlotExpired:
		case GaltatiaStatus.OrderNotFound:
			AppDelegate.Instance().ShowOkRetryAlert(response,ApiErrorContext.AmendOrder,ApplicationContext.Myorders, HandleAlertButtonForAmendOrder);
			break;
			
		case GaltatiaStatus.AmendOrderFailedasAnotherOrderAmended:
			AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, HandleOkButtonPressedOfAlertForAmendOrder);
			break;
		case GaltatiaStatus.AmendAlreadyActive:
			groceryController.SetAmendOrderChanged();
			break;
		default:
			AppDelegate.Instance().ShowOkAlert(response,ApiErrorContext.AmendOrder,ApplicationContext.Myorders);
			break;
			}			
	}
	
	protected virtual void HandleAlertButtonForAmendOrder (object sender, UIButtonEventArgs e)
	{
		// Index 1 is the second button of the OK/Retry alert; any other index just closes it.
		if (e.ButtonIndex == 1)
        {
        	AmendOrder();
        }
	}	
	protected virtual void HandleOkButtonPressedOfAlertForAmendOrder (object sender, UIButtonEventArgs e)  
	{ 
	}	
	#endregion
	
	#region private methods
	protected void DestroyContextViewController()
	{
		if (ContextViewController != null)
		{
			// Detaches the child in the order UIKit expects: notify, remove the view, remove the
			// controller, then dispose.
			ContextViewController.WillMoveToParentViewController(null);
			ContextViewController.View.RemoveFromSuperview();
			ContextViewController.RemoveFromParentViewController();
			ContextViewController.Dispose();
			ContextViewController = null;
		}
	}
	
	
	
	protected void AmendOrder()
    {
        // With no pending order nothing happens and no progress indicator is shown.
        if (dashboardController.PendingOrder() != null)
        {
        	groceryController.AmendOrder(dashboardController.PendingOrder().OrderNumber);
        	GroceryIOC.Resolve<IAnalyticsController>().SetAmendOpertionTypeAndOrderNumber(AmendOpertionType.AmendOperationNone,dashboardController.PendingOrder().OrderNumber);
        	AppDelegate.Instance().ShowProgress(true);
        }
    }
   #endregion   
   
	protected virtual void UpdateContainerSubViewFrames()
	{

	}

}
}
