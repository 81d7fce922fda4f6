using System;
using System.Collections.Generic;
using UIKit;
using Foundation;
using NorleVio.Identity.Protocol;
using NorleVio.Identity.Entities;
using NorleVio.Core.ActionVOs;
using Galtatia.iOS.Analytics.Ably;
using NorleVio.Core.Common;
using Galtatia.Common.Providers;
using CoreGraphics;
using Grocery.Common;
using Galtatia.iOS.UI;
using Grocery.Resources;
using NorleVio.Grocery.Dataservices.EndPoints;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.Entity.Tation;
using NorleVio.Grocery.Entity.Config;
using NorleVio.Grocery.Entity.Strategic;
using TinyIoC;
using Galtatia.iOS.Utils;


namespace Grocery.iOS
{
/// <summary>
/// Special offers container view controller.
/// </summary>
public class SpecialOffersContainerViewController : GroceryViewController, ISpecialOffersMenuDelegate
																	
{
	/// <summary>
	/// The menu with this id is dropped from the list shown.
	/// </summary>
	const string DepartmentsId ="1";
	
	#region Private members

	private SpecialOffersListViewController listViewController;
	
	#endregion
	
	#region Protected members
	
	protected IOffersMenuProvider OffersMenuProvider;
	protected UIView masterView;

	private bool offersMenuEventsAdded = false;
	
	/// <summary>
	/// Empty means no initial menu; the constructors only overwrite it with a non-empty id, so the
	/// list then opens at index 0.
	/// </summary>
	protected string initialMenuId = string.Empty;
	
	#endregion
	
	#region Constructors
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Grocery.iOS.SpecialOffersContainerViewController"/> class.
	/// </summary>
	public SpecialOffersContainerViewController (string initialSpecialOfferMenuId=null): base (null, null, new GroceryNavBar(), true, true, false,false,false)
	{
		if(!string.IsNullOrEmpty(initialSpecialOfferMenuId))
		{
			initialMenuId = initialSpecialOfferMenuId;
		}
		
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="SpecialOffersContainerViewController"/> class.
	/// </summary>
	/// <param name="nibName">Nib name.</param>
	/// <param name="bundle">Bundle.</param>
	/// <param name="groceryNavBarView">Grocery nav bar view.</param>
	/// <param name="showSearch">If set to <c>true</c> show search.</param>
	/// <param name="showBasket">If set to <c>true</c> show basket.</param>
	/// <param name="showTitleLogo">If set to <c>true</c> show title logo.</param>
	/// <param name="showTitle">If set to <c>true</c> show title.</param>
	/// <param name="showShopButton">If set to <c>true</c> show shop button.</param>
	public SpecialOffersContainerViewController (string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, 
	                                               string initialSpecialOfferMenuId=null, bool showTitleLogo = false, bool showTitle = false, 
	                                               bool showShopButton = false): base (nibName, bundle, groceryNavBarView, true, true, showTitleLogo, showTitle, showShopButton)
	{
		if(!string.IsNullOrEmpty(initialSpecialOfferMenuId))
		{
			initialMenuId = initialSpecialOfferMenuId;
		}		
	}
	#endregion
	
	#region View lifecycle
	
	/// <summary>
	/// Views the did load.
	/// </summary>
	public override void ViewDidLoad ()
	{
		base.ViewDidLoad ();
		InitialiseUI();
		View.BackgroundColor = UIColor.White;
		
	}
	
	/// <summary>
	/// Initialises UI of view.
	/// </summary>
	private void InitialiseUI()
	{
		masterView = new UIView(this.View.Bounds);
		this.View.AddSubview(masterView);
	}
	 
	/// <summary>
	/// Views the did appear.
	/// </summary>
	/// <param name='animated'>
	/// Animated.
	/// </param>
	public override void ViewDidAppear (bool animated)
	{
		base.ViewDidAppear (animated);
		
		IAnalyticsController anltcsController = GroceryIOC.Resolve<IAnalyticsController>();
        anltcsController.TrackPageName("Special offers",false);  
	}
	
	/// <summary>
	/// Views the will appear.
	/// </summary>
	/// <param name='animated'>
	/// Animated.
	/// </param>
	public override void ViewWillAppear (bool animated)
	{
		base.ViewWillAppear (animated);
		
		// The provider is resolved and an update requested only when it is null, so later
		// appearances reuse the list already built.
		if (OffersMenuProvider == null)
		{
			OffersMenuProvider = GroceryIOC.Resolve<IOffersMenuProvider>();
			AddOffersMenuHandlers(true);
			ShowProgress(true, false);
			OffersMenuProvider.Update(true);
		}
	}
	
	/// <summary>
	/// Dispose the specified disposing.
	/// </summary>
	/// <param name='disposing'>
	/// Disposing.
	/// </param>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		
		if (disposing)
		{
			AddOffersMenuHandlers(false);
			OffersMenuProvider = null;
			
			if (listViewController != null)
			{
				listViewController.WillMoveToParentViewController(null);
				listViewController.View.RemoveFromSuperview();
				listViewController.RemoveFromParentViewController();
				listViewController.Dispose();
				listViewController = null;
			}	
			
			if (masterView != null)
			{
				masterView.RemoveFromSuperview();
				masterView.Dispose();
				masterView = null;
			}
		}
	}
	
	#endregion

	
	#region Event handlers
		
	/// <summary>
	/// Adds the offers menu handlers.
	/// </summary>
	/// <param name='addHandlers'>
	/// Add handlers.
	/// </param>
	private void AddOffersMenuHandlers(bool addHandlers)
	{		
		// This only acts when the state changes and a provider exists; removing the handlers also
		// releases the provider.
		if (addHandlers != offersMenuEventsAdded)
		{
			
			if (OffersMenuProvider != null)
			{
				
				if (addHandlers)
				{
					OffersMenuProvider.ProviderUpdated += 	new ProviderUpdateHandler(HandleProviderUpdated);
					OffersMenuProvider.ProviderUpdateError += 	new ProviderUpdateHandler(HandleProviderUpdateError);
					OffersMenuProvider.ProviderUpdating +=  new ProviderHandler(HandleProviderUpdating);
				}
				else
				{
					// Removing a freshly created delegate works because C# delegate equality
					// compares the target and the method.
					OffersMenuProvider.ProviderUpdated -= 	new ProviderUpdateHandler(HandleProviderUpdated);
					OffersMenuProvider.ProviderUpdateError -= 	new ProviderUpdateHandler(HandleProviderUpdateError);
					OffersMenuProvider.ProviderUpdating -=  new ProviderHandler(HandleProviderUpdating);
					// With the provider null, the next ViewWillAppear resolves it again and asks
					// for a new update.
					OffersMenuProvider = null;
				}
				
				offersMenuEventsAdded = addHandlers;
			}
		}
	}
	
	/// <summary>
	/// Handles the provider updating.
	/// </summary>
	protected virtual void HandleProviderUpdating()
	{		
		ShowProgress(true, false);						
	}
	
	protected virtual void HandleProviderUpdateError(ActionResponse response)
	{
		// On iPad no alert is shown; only the progress indicator is hidden.
		if (!iOSUtils.IsiPad)
			AppDelegate.Instance().ShowOkAlert(response,ApiErrorContext.ListProductsByspecialOffer,ApplicationContext.Offers);				
		ShowProgress(false, false);
	}
	
	/// <summary>
	/// Handle the retry error when Generic error is shown on screen
	/// </summary>
	/// <param name='sender'>
	/// object which raised the event
	/// </param>
	/// <param name='e'>
	/// Event arguments.
	/// </param>
	protected override void HandleErrorRetry (object sender, EventArgs e)
	{
		// The error view is hidden before the update is retried.
		ShowErrorView (false, ErrorIconSize.Large);
		if(OffersMenuProvider != null)
		{
			OffersMenuProvider.Update(true);
		}
	}
	
	/// <summary>
	/// Handles the provider updated.
	/// </summary>
	/// <param name='response'>
	/// Response.
	/// </param>
	protected virtual void HandleProviderUpdated (ActionResponse response)
	{
		ShowProgress(false, false);

	    //Exclude the departments menu
		var filteredMenus = new List<ListSpecialOffersMenuEntity>();
		// For menus with ids "1", "5" and "7", only "5" and "7" are kept.
		foreach(ListSpecialOffersMenuEntity menu in OffersMenuProvider.MenuItems())
		{
			if(!menu.Id.Equals(DepartmentsId))
			{
				filteredMenus.Add(menu);
			}
		}
		
		//Find the initial menu index in order to enforce the index on show
		int initialIndex =  filteredMenus.FindIndex(i => i.Id.Equals(initialMenuId));					      					
			
		if(initialIndex == -1 )
		{
			initialIndex = 0;
		}
		
		listViewController = new SpecialOffersListViewController(filteredMenus, initialIndex, this);
		
		listViewController.View.Frame = masterView.Frame;
		
		// Containment order: add the child, add its view, then tell it the move is complete.
		AddChildViewController(listViewController);
		masterView.AddSubview(listViewController.View);			
		listViewController.DidMoveToParentViewController(this);
		
		masterView.Hidden = false;
		
	}		
	#endregion
	
	public override void ViewWillLayoutSubviews ()
	{
		base.ViewWillLayoutSubviews ();
		// masterView is created in ViewDidLoad, which always runs before layout, and is kept
		// matched to the view bounds here.
		masterView.Frame = this.View.Bounds;
	}
	
	/// <summary>
	/// Raised when an offer menu is tapped.
	/// </summary>
	/// <param name='menuTitle'>
	/// Menu title.
	/// </param>
	/// <param name='menuId'>
	/// Menu identifier.
	/// </param>
	public virtual void OfferMenuSelected(string menuTitle, string menuId)
	{
		IProductsForSpecialOfferProvider offerProvider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider>();
		// The provider is set up with the offer id before the products screen is built around it.
		offerProvider.InitialiseWithOfferId(menuId);
		
		var prodViewController = new ProductsForOfferViewController(offerProvider, menuTitle);		
		this.NavigationController.PushViewController(prodViewController, true);
	}			

}
}
