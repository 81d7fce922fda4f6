/*
 * Hosts a single shop list child controller inside a fixed-width container view and loads product
 * categories into it. ViewDidLoad builds the container, embeds a fresh list controller, then
 * subscribes to the categories provider and either waits on an update already running or starts
 * one. When the provider reports success, the handlers are removed and the category list is copied
 * into the list controller. Errors show alerts on phones only, with retry and sign-in paths.
 * Selecting a range in the list pushes a shelf controller onto the navigation stack.
 */
using Foundation;
using UIKit;
using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Common;
using Grocery.Resources;
using NorleVio.Grocery.RestResults.Tactical;
using Grocery.State;
using Galtatia.iOS.Grocery.Framework.State;
using Galtatia.Common.Providers;
using CoreGraphics;


namespace Grocery.iOS
{
    public class ShowAllGroceryContainerbaseViewController : GroceryViewController,IShopNavigation
    {
        /// <summary>
        /// Child controller that is replaced on each ShowShopAllGrocery call and released by
        /// DestroyShopAllGroceries; null when none is embedded.
        /// </summary>
        ShopViewConroller listViewController;
        protected UIView masterView;
        /// <summary>
        /// Tracks whether the three provider handlers are subscribed, so AddRangeEventHandlers
        /// never subscribes or unsubscribes twice.
        /// </summary>
        bool rangeHandlersAdded = false;


        public ShowAllGroceryContainerbaseViewController () : base(null, null, new GroceryNavBar(), true, true, false,false,false)
        {
        }

        public ShowAllGroceryContainerbaseViewController (IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, bool showTitleLogo, bool showTitle, bool showShopButton)
            : base (null, null, groceryNavBarView, showSearch, showBasket, showTitleLogo, showTitle , showShopButton)
        { 
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            // Must run before ShowShopAllGrocery, which reads masterView.Frame, and before
            // CheckProductCategories, whose success handler calls into listViewController.
            InitialiseUI();
            ShowShopAllGrocery ();
            CheckProductCategories ();
        }

        public void ShowShopAllGrocery()
        {
            // Tears down any earlier list controller first, so repeated calls never leave two
            // children in masterView.
            DestroyShopAllGroceries ();
            listViewController = new ShopViewConroller ();
            listViewController.SetNavigationDelegate (this);
            listViewController.View.Frame = masterView.Frame;
            // Standard containment order: add the child, add its view, then notify it with
            // DidMoveToParentViewController.
            this.AddChildViewController (listViewController);
            masterView.AddSubview(listViewController.View);
            listViewController.DidMoveToParentViewController (this);
            masterView.Hidden = false;
            ShowNavTitle = false;
        }
            
        public void DestroyShopAllGroceries()
        {
            if (listViewController != null)
            {
                // Reverse of the containment order used in ShowShopAllGrocery: notify the child,
                // remove its view, then detach it before disposing.
                listViewController.WillMoveToParentViewController(null);
                listViewController.View.RemoveFromSuperview();
                listViewController.RemoveFromParentViewController();
                listViewController.Dispose();
                listViewController = null;
            }
        }
       

        #region Initialise UI
        private void InitialiseUI ()
        {
            masterView = new UIView(View.Bounds);
            View.AddSubview(masterView);
        }

        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear (animated);
        }

        public override void ViewWillAppear (bool animated)
        {
            base.ViewWillAppear (animated);
        }
        #endregion




        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes first so the provider holds no delegates pointing at this
                // controller once it is disposed.
                AddRangeEventHandlers(false);
                DestroyShopAllGroceries();
                if(masterView != null)
                {
                    masterView.RemoveFromSuperview();
                    masterView.Dispose();
                    masterView = null;
                }
            }
            base.Dispose(disposing);
        }

        #region product categories call
        private void AddRangeEventHandlers(bool addHandlers)
        {
            // Acts only when the requested state differs from the current one. For example,
            // calling with true twice subscribes once.
            if (rangeHandlersAdded != addHandlers)
            {
                if (addHandlers)
                {
                    groceryController.CatergoriesProvider().ProviderUpdated+= HandleProviderUpdated;
                    groceryController.CatergoriesProvider().ProviderUpdating += HandleProviderUpdating;
                    groceryController.CatergoriesProvider().ProviderUpdateError += HandleProviderUpdateError;
                }
                else
                {
                    groceryController.CatergoriesProvider().ProviderUpdated -= HandleProviderUpdated;
                    groceryController.CatergoriesProvider().ProviderUpdating -= HandleProviderUpdating;
                    groceryController.CatergoriesProvider().ProviderUpdateError -= HandleProviderUpdateError;
                }
                rangeHandlersAdded = addHandlers;
            }
        }

        private void HandleProviderUpdated(ActionResponse response)
        {
            ShowProgress(false);

            // Unsubscribes after the first successful update, so later provider updates do not
            // reload the list. The error and updating handlers are removed here too.
            AddRangeEventHandlers(false);
            // Copies the provider's entities into a new list before handing them to the list
            // controller.
            var ranges = new List<RangeBase>(groceryController.CatergoriesProvider().EntityList());
            listViewController.SetupRanges(ranges);
        }

        private void HandleProviderUpdating()
        {
            ShowProgress(true);
        }

        protected virtual void HandleProviderUpdateError(ActionResponse response)
        {
            ShowProgress(false);
            // On iPad, no alert is shown here; only the progress indicator is cleared. Subclasses
            // can override this virtual handler.
            if (!iOSUtils.IsiPad)
            {
                // Status codes that qualify for a retry get an OK/Retry alert whose Retry button
                // reruns CheckProductCategories.
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListProductCategories, ApplicationContext.ShopAllGroceries, HandleShopCategoriesRetryAlert);
                }
                else
                {
                    ApiErrorContext context = ApiErrorContext.ListProductCategories;
                    // Status code 2200 for a user who is not signed in switches to the anonymous
                    // error context and offers a Sign In button.
                    if (response.ResponseVO.StatusCode == 2200 && !groceryController.SignedIn())
                    {
                        context = ApiErrorContext.ListProductCategories_Anonymous;
                        AppDelegate.Instance().ShowErrorAlert(response, context, ApplicationContext.ShopAllGroceries, GroceryResources.OK, new string[] {GroceryResources.Sign_In}, HandleSignInAlert);
                    }
                    else
                    {
                        AppDelegate.Instance().ShowOkAlert(response, context, ApplicationContext.ShopAllGroceries, HandleShopCategoriesAlert);
                    }
                }
            }  
        }



        private void HandleSignInAlert(object sender, UIButtonEventArgs e)
        {
            // Index 1 is the Sign In button added as the only extra button to the alert above.
            // Index 0 is OK and does nothing.
            if (e.ButtonIndex == 1) 
            {
                GroceryIOC.Resolve<IUserManager>().ShowLogin(); 
            }
        }
        #endregion




        #region Layout
        public override void ViewWillLayoutSubviews ()
        {
            base.ViewWillLayoutSubviews ();

            // The list area is always 320 points wide, whatever the view's width, and it fills the
            // full height.
            masterView.Frame = new CGRect(View.Bounds.X, View.Bounds.Y, 320, View.Bounds.Height);
        }
        #endregion

        #region private methods
        protected void CheckProductCategories()
        {
            // Handlers stay subscribed after an error, because only success unsubscribes them, so
            // a retry re-subscription is a no-op.
            AddRangeEventHandlers(true);
            // If an update is already in flight, this only shows progress and waits for that
            // update's events instead of starting a second one.
            if (groceryController.CatergoriesProvider().State() == ProviderState.Updating)
                HandleProviderUpdating();
            else
                groceryController.CatergoriesProvider().Update(true);
        }

        /*
         * Alert Handlers
         */
        void HandleShopCategoriesAlert (object sender, UIButtonEventArgs e)
        {
        }

        void HandleShopCategoriesRetryAlert (object sender, UIButtonEventArgs e)
        {
            // Index 1 is the Retry button of the OK/Retry alert.
            if (e.ButtonIndex == 1) {
                CheckProductCategories ();        
            }
        }
        #endregion

        #region IShopNavigation

        public virtual void RangeSelected(string categoryId, string categoryName)
        {
            // The shelf controller comes from the factory registered in GroceryIOC. Pushing it
            // requires this controller to sit in a navigation controller.
            var shelfVC = GroceryIOC.Resolve<IGroceryViewControllerFactory>().ShelfViewController(categoryId, categoryName);
            NavigationController.PushViewController(shelfVC, true);
        }

        public void DismissAndReset()
        {
           
        }


        #endregion

    }
}
