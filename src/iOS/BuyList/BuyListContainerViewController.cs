/*
 * Hosts the seasonal buy list screen. It resolves a buy list controller, adds a full-size master
 * view, subscribes to the controller's provider events and asks it to update. Progress, error and
 * empty-state views are shown from those events until an update reports products. Then the
 * initialised flag is set, a category menu controller is embedded in the master view, and the
 * progress, error and update handlers ignore later events. Menu choices come back through
 * IBuyListMenuDelegate, are normalised (null or "All" become empty) and passed to the controller;
 * if it accepts one, a BuyListViewController for that category is pushed.
 */
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;

using NorleVio.Core.ActionVOs;
using Grocery.Common;
using Galtatia.Common.Providers;
using System.Collections.Generic;
using Galtatia.iOS.UI;
using Grocery.Resources;
using NorleVio.Core.UI.iOS;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public class BuyListContainerViewController : GroceryViewController, IBuyListMenuDelegate
    {
        #region Fields

        /// <summary>
        /// Resolved from the container by key in both constructors; cleared in Dispose only after
        /// the event handlers have been removed from it.
        /// </summary>
        protected IBuyListController buyListController = null;

        private BuyListMasteriPadViewController listViewController;

        protected UIView masterView;

        private EmptyStateView emptyStateView;

        private const string SeasonalBuyListEmptyImagePath = "Images/Icons/icon_seasonal_buy_list_empty.png";

        /// <summary>
        /// Records whether the four handlers are currently subscribed, so AddBuyListEventHandlers
        /// never adds or removes them twice.
        /// </summary>
        private bool buyListEventHandlersAdded = false;
        /// <summary>
        /// Set only when an update reports at least one product. While false, ViewWillAppear keeps
        /// triggering updates and the handlers drive the progress, error and empty states.
        /// </summary>
        protected bool initialised = false;

        #endregion

        /// <summary>
        /// Uses no nib and a new GroceryNavBar, with search and basket shown.
        /// </summary>
        public BuyListContainerViewController() : base (null, null, new GroceryNavBar(), true, true) {
            this.buyListController = GroceryIOC.Resolve<IBuyListController>("G00004704");
        }

        public BuyListContainerViewController(string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false, bool showShopButton = false)
            : base(nibName, bundle, groceryNavBarView, showSearch, showBasket, showTitleLogo, showTitle, showShopButton)
        {
            this.buyListController = GroceryIOC.Resolve<IBuyListController>("G00004704");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed before the controller reference is dropped, because
                // unsubscribing needs that reference.
                this.AddBuyListEventHandlers(false);
                this.buyListController = null;

                this.masterView.RemoveFromSuperview();

                this.masterView.Dispose();
                this.masterView = null;
            }

            base.Dispose(disposing);
        }

        #region GroceryViewController overrides

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            this.View.BackgroundColor = UIColor.White;

            // Until products have arrived, each appearance either shows progress for an update
            // already running or starts a new one.
            if (!initialised) {

                if (this.buyListController.State() == ProviderState.Updating) {
                    this.ShowProgress(true, false);
                } else {
                    this.buyListController.Update();
                }
            }
        }
        #endregion

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The master view must exist before any update completes, because
            // HandleProviderUpdated adds the menu into it. The handlers are attached before Update
            // so they receive the events from this first update.
            this.InitialiseUI();
            this.AddBuyListEventHandlers(true);
            this.buyListController.Update();
        }

        protected void InitialiseUI() {
            // Starts at the root view's bounds; ViewWillLayoutSubviews resizes it on each layout
            // pass.
            this.masterView = new UIView(this.View.Bounds);
            this.View.AddSubview(this.masterView);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            GroceryIOC.Resolve<IAnalyticsController>(null).TrackPageName("Seasonal Buylists", false);
        }

        #region Buy list event handlers

        /// <summary>
        /// True subscribes and false unsubscribes. Comparing against the flag makes repeated calls
        /// no-ops, so Dispose calling with false when ViewDidLoad never ran does nothing.
        /// </summary>
        private void AddBuyListEventHandlers(bool addHandlers)
        {
            if (this.buyListEventHandlersAdded != addHandlers)
            {
                if (addHandlers)
                {
                    this.buyListController.BuyListDetailsUpdated += HandleBuyListDetailsUpdated;
                    this.buyListController.ProviderUpdated += HandleProviderUpdated;
                    this.buyListController.ProviderUpdating += HandleProviderUpdating;
                    this.buyListController.ProviderUpdateError += HandleProviderUpdateError;
                }
                else 
                {
                    this.buyListController.BuyListDetailsUpdated -= HandleBuyListDetailsUpdated;
                    this.buyListController.ProviderUpdated -= HandleProviderUpdated;
                    this.buyListController.ProviderUpdating -= HandleProviderUpdating;
                    this.buyListController.ProviderUpdateError -= HandleProviderUpdateError;
                }

                this.buyListEventHandlersAdded = addHandlers;
            }
        }

        private void HandleProviderUpdating()
        {
            // Progress is shown only before the menu has been built.
            if (!this.initialised)
            {
                this.ShowProgress(true, false);
            }
        }

        protected virtual void HandleProviderUpdateError(ActionResponse response)
        {
            // Errors arriving after the menu exists are ignored. Status codes 2230 and 2415 hide
            // the error view and show the empty state instead; any other code shows the large
            // retry error view.
            if (!this.initialised)
            {
                ShowProgress(false, false);

                if (response.ResponseVO.StatusCode == 2230 ||
                    response.ResponseVO.StatusCode == 2415)
                {
                    ShowErrorView(false, ErrorIconSize.Large);
                    ShowEmptyState(true);
                }
                else
                {
                    ShowErrorView(true, ErrorIconSize.Large);
                    ShowEmptyState(false);
                }               
            }
        }

        protected virtual void ShowEmptyState(bool show)
        {
            // Any existing empty state view is removed first, so at most one is attached. Passing
            // false only clears it.
            if (this.emptyStateView != null) {
                this.emptyStateView.RemoveFromSuperview();
                this.emptyStateView = null;
            }

            if (show) {

                // Builds a 320 by 170 frame that is vertically centred: y = height / 2 − 85. For
                // example, a view height of 768 gives y = 299.
                CGRect frame = new CGRect (0, (View.Frame.Height / 2) - 85, 320, 170);

                this.emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", this.View) as EmptyStateView;
                this.emptyStateView.Initialise(UIImage.FromBundle(SeasonalBuyListEmptyImagePath), GroceryResources.No_Products_Found_Message, null, false, frame);
                this.View.AddSubview(this.emptyStateView);

                // Only showing changes the background. Hiding does not restore it, but
                // ViewWillAppear sets white again.
                View.BackgroundColor = UIColorExtensions.SideMenuBackground ();
            }
        }


        protected override void HandleErrorRetry(object sender, EventArgs e)
        {
            // Hides the error view, then starts a new update whose events go through the same
            // handlers.
            ShowErrorView(false, ErrorIconSize.Large);

            this.buyListController.Update(true);
        }

            protected virtual void HandleProviderUpdated(ActionResponse response)
            {               
                // The menu is built only by the first update that reports more than zero products.
                // With zero products, progress and the empty state are cleared but initialised
                // stays false, so the next appearance tries again.
                if (!this.initialised)
                {
                    ShowProgress(false, false);
                    ShowEmptyState(false);

                    if (this.buyListController.ProductCount() > 0) 
                        {
                            this.initialised = true;

                            List<string> categories = this.buyListController.Categories().ToList<string>();
                            // "All" is placed at index 0; BuyListMenuSelected maps it back to an
                            // empty category.
                            categories.Insert(0, "All");

                            this.listViewController = new BuyListMasteriPadViewController (categories, this);

                            // Follows the child containment order: add the child, add its view
                            // sized to the master view, then call DidMoveToParentViewController.
                            this.AddChildViewController (listViewController);
                            listViewController.View.Frame = masterView.Bounds;
                            this.masterView.AddSubview (listViewController.View);

                            listViewController.DidMoveToParentViewController (this);

                            masterView.Hidden = false;
                        }
                }
            }

        private void HandleBuyListDetailsUpdated()
        {
            // Runs whether or not the screen is initialised; the title comes from HeaderTitle().
            this.CheckHeaderTitle();
        }
        #endregion

        #region Header Title
        private void CheckHeaderTitle()
        {
            this.SetTitle(HeaderTitle());
        }
        #endregion

        #region BuyListMenuDelegate

        public virtual void BuyListMenuSelected(string menuName)
        {
            // Null and "All" both become an empty string before being passed to the controller.
            // The category screen is pushed only when UpdateCategory returns true.
            if (menuName == null)
            {
                menuName = string.Empty;
            }

            if (menuName.Equals("All"))
            {
                menuName = string.Empty;
            }

            if (this.buyListController.UpdateCategory(menuName))
            {
                LoadViewControllerForCategory(menuName);
            }
        }

        protected virtual void LoadViewControllerForCategory(string categoryName)
        {
            // Pushes onto NavigationController, so this controller must sit inside a navigation
            // stack.
            BuyListViewController controller = new BuyListViewController(categoryName);

            this.NavigationController.PushViewController(controller, true);
        }
        #endregion

        public override void ViewWillLayoutSubviews()
        {
            base.ViewWillLayoutSubviews();
            this.masterView.Frame = this.View.Bounds;
        }
    }
}
