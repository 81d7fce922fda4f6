/*
 * Shows one table that gathers a signed-in user's previous orders, favourites, usuals and shopping
 * lists, and opens a detail screen when one is chosen. ViewDidLoad hooks up the provider events
 * and starts their updates. The first signed-in ViewDidAppear then requests pending orders and
 * attaches a PreviousOrderTableViewSource, passing this controller in for all three delegate
 * roles. Every provider event ends in a full table reload, and the source reads its data back
 * through this controller's public accessors. Dispose removes both groups of handlers before
 * clearing the references they need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using NorleVio.Core;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using Foundation;
using Grocery.Common;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using UIKit;

namespace Grocery.iOS
{
    public partial class FavouriteHubViewController : GroceryViewController, IPreviousOrderTableViewDelegate, IShoppingListsDelegate, IFavouritesUsualsStatusChangeDelegate
    {
        /// <summary>
        /// Makes sure the pending-orders request and the table source are set up only once per
        /// instance. ViewDidLoad and Dispose set it back to false.
        /// </summary>
        private bool isRequestSend = false;
        /// <summary>
        /// Stays null until the first signed-in ViewDidAppear. GetPreviousOrders,
        /// PushPreviousOrderPlp and PendingOrderProviderState use it directly, so they need that
        /// call to have happened first.
        /// </summary>
        IListPendingOrdersProvider listPendingOrdersProvider;
        /// <summary>
        /// Records whether handlers are attached to listPendingOrdersProvider, so
        /// AddPreviousOrdersEventHandlers never adds or removes them twice.
        /// </summary>
        private bool previousOrdersEventHandler = false;
        /// <summary>
        /// ViewMoreTapped sets this to true and nothing here sets it back, so it stays true for the
        /// life of the controller.
        /// </summary>
        private bool viewMoreTapped = false;
        private FavouritesProvider favProvider;
        private UsualsProvider usualProvider;
        /// <summary>
        /// Matches what SubscribeEvents last applied, which lets repeated calls with the same value
        /// do nothing.
        /// </summary>
        private bool eventsSubscribed;
        private IShoppingListsController shoppingListsController;
        private const int tableCellHeight = 61;
        private const int sectionHeaderHeight = 33;
        private const int tableViewTopPadding = 251;
        /// <summary>
        /// Gets the shopping lists controller and both providers at construction, so they already
        /// exist when ViewDidLoad subscribes to them.
        /// </summary>
        public FavouriteHubViewController() : base("FavouriteHubViewController", null, new GroceryNavBar(), true, true, false, false, false)
        {
            shoppingListsController = GroceryIOC.Resolve<IShoppingListsController>();
            favProvider = groceryController.FavouritesProvider();
            usualProvider = groceryController.UsualsProvider();
        }

        public UITableView tableView()
        {
            return previousOrderTableView;
        }

        /// <summary>
        /// An empty zero-size footer view keeps UIKit from drawing separators for empty rows below
        /// the content. Handlers are attached before any Update call so that no event is missed.
        /// When a provider is already updating, its updating handler is called directly, because
        /// the event for that update may have fired before the subscription.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
         
            View.SetAccessibilityId("favouritehub_home_accessibility_id");

            previousOrderTableView.TableFooterView = new UIView(new CGRect(0, 0, 0, 0));
            previousOrderTableView.ScrollEnabled = true;
            isRequestSend = false;
            if (groceryController.SignedIn())
            {
                shoppingListsController.Update(true);
                this.SubscribeEvents(true);

                if (favProvider.State().Equals(ProviderState.Updating))
                {
                    this.FavouriteUpdating();
                }
                else
                {
                    favProvider.Update(true);
                }

                if (usualProvider.State().Equals(ProviderState.Updating))
                {
                    this.UsualsUpdating();
                }
                else
                {
                    usualProvider.Update(true);
                }
            }
        }

        public ProviderState FavouritesProviderState()
        {
            return favProvider.State();
        }

        public ProviderState UsualsProviderState()
        {
            return usualProvider.State();
        }

        /// <summary>
        /// Adding or removing only happens when the requested state differs from the current one.
        /// So ViewDidLoad followed by HandleUserSignedIn, both passing true, still attaches each
        /// handler just once.
        /// </summary>
        private void SubscribeEvents(bool shouldSubscribe)
        {
            if (eventsSubscribed != shouldSubscribe)
            {
                if (shouldSubscribe)
                {
                    favProvider.ProviderUpdated += FavouriteUpdated;
                    favProvider.ProviderUpdateError += FavouriteUpdateError;
                    favProvider.ProviderUpdating += FavouriteUpdating;

                    usualProvider.ProviderUpdated += UsualsUpdated;
                    usualProvider.ProviderUpdating += UsualsUpdating;
                    usualProvider.ProviderUpdateError += UsualsUpdateError;

                    shoppingListsController.ProviderUpdated += ShoppingListsUpdated;
                    shoppingListsController.ProviderUpdating += ShoppingListsUpdating;
                    shoppingListsController.ProviderUpdateError += ShoppingListsUpdateError;
                }
                else
                {
                    favProvider.ProviderUpdated -= FavouriteUpdated;
                    favProvider.ProviderUpdateError -= FavouriteUpdateError;
                    favProvider.ProviderUpdating -= FavouriteUpdating;

                    usualProvider.ProviderUpdated -= UsualsUpdated;
                    usualProvider.ProviderUpdating -= UsualsUpdating;
                    usualProvider.ProviderUpdateError -= UsualsUpdateError;

                    shoppingListsController.ProviderUpdated -= ShoppingListsUpdated;
                    shoppingListsController.ProviderUpdating -= ShoppingListsUpdating;
                    shoppingListsController.ProviderUpdateError -= ShoppingListsUpdateError;
                }
                eventsSubscribed = shouldSubscribe;
            }
        }

        /// <summary>
        /// Unlike ViewDidLoad, this refreshes both providers on every appearance while signed in,
        /// without checking their state first.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            if (groceryController.SignedIn())
            {
                favProvider.Update(true);
                usualProvider.Update(true);
            }
        }

        /// <summary>
        /// A signed-out user is sent to the main view controller. The analytics page name is
        /// tracked on every appearance, signed in or not.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            if (groceryController.SignedIn() && !isRequestSend)
            {
                isRequestSend = true;
                this.SendListPendingOrderRequest();
                previousOrderTableView.Source = new PreviousOrderTableViewSource(this, this, this);
                previousOrderTableView.ReloadData();
            }
            else if(!groceryController.SignedIn())
            {
                AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
            }

            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Favourite hub", false);
        }

        /// <summary>
        /// Handlers are attached before Update so that an event raised at once still reaches them.
        /// The network indicator is shown only when a new update starts, and the Updated or
        /// UpdateError handler hides it. If an update is already running, the indicator is not
        /// turned on here.
        /// </summary>
        private void SendListPendingOrderRequest()
        {
            this.listPendingOrdersProvider = GroceryIOC.Resolve<IDashboardController>().GetPendingOrders();
            this.AddPreviousOrdersEventHandlers(true);
            if (listPendingOrdersProvider.State() != ProviderState.Updating)
            {
                listPendingOrdersProvider.Update(true);
                groceryController.ShowNetworkActivityInProgress(true);
            }

        }

        /// <summary>
        /// Same idempotent pattern as SubscribeEvents, driven by previousOrdersEventHandler.
        /// </summary>
        private void AddPreviousOrdersEventHandlers(bool addEventHandlers)
        {
            if (previousOrdersEventHandler != addEventHandlers)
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
                previousOrdersEventHandler = addEventHandlers;
            }
        }

        /// <summary>
        /// Both completion paths hide the network indicator; the updating path only reloads.
        /// </summary>
        private void PreviousOrdersUpdateError(ActionResponse response)
        {
            groceryController.ShowNetworkActivityInProgress(false);
            previousOrderTableView.ReloadData();
        }

        private void PreviousOrdersUpdating()
        {
            previousOrderTableView.ReloadData();
        }

        private void PreviousOrdersUpdated(ActionResponse response)
        {
            groceryController.ShowNetworkActivityInProgress(false);
            previousOrderTableView.ReloadData();
        }

        protected override void HandleUserSignedIn()
        {
            base.HandleUserSignedIn();
            this.SubscribeEvents(true);
        }

        /// <summary>
        /// If pending orders are still updating, the indicator is hidden here, because the handlers
        /// that would hide it are about to be removed. Handlers are removed before the provider
        /// fields are set to null, since removing them uses those fields.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
              if (listPendingOrdersProvider != null && listPendingOrdersProvider.State() == ProviderState.Updating) groceryController.ShowNetworkActivityInProgress(false);
                AddPreviousOrdersEventHandlers(false);
                this.isRequestSend = false;
                this.listPendingOrdersProvider = null;

                this.SubscribeEvents(false);
                this.favProvider = null;
                this.usualProvider = null;

                this.shoppingListsController = null;

                previousOrderTableView.Source = null;
                previousOrderTableView = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Favourites and usuals events all reload the whole table, whatever the response contains.
        /// </summary>
        private void FavouriteUpdating()
        {
            previousOrderTableView.ReloadData();
        }

        private void FavouriteUpdated(ActionResponse response)
        {
            previousOrderTableView.ReloadData();
        }

        public void UsualsUpdating()
        {
            previousOrderTableView.ReloadData();
        }

        public void UsualsUpdated(ActionResponse response)
        {
            previousOrderTableView.ReloadData();
        }


        private void UpdateFavouriteUI()
        {
            previousOrderTableView.ReloadData();
        }

        private void UpdateUsualsUI()
        {
            previousOrderTableView.ReloadData();
        }

        private void FavouriteUpdateError(ActionResponse response)
        {
            previousOrderTableView.ReloadData();
        }

      

        public void UsualsUpdateError(ActionResponse response)
        {
            previousOrderTableView.ReloadData();
        }

        /// <summary>
        /// The `as` cast gives null when PreviousOrders() does not return a
        /// List&lt;PreviousOrderEntity&gt;.
        /// </summary>
        public List<PreviousOrderEntity> GetPreviousOrders()
        {
            List<PreviousOrderEntity> listPreviousOrderEntity = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;
            return listPreviousOrderEntity;
        }

        public List<PendingOrderEntity> GetPendingOrders()
        {
            return null;
        }

        /// <summary>
        /// The index must fall inside the previous-orders list, or the indexer throws. The order
        /// number and reference number go both to the new provider and to the pushed screen.
        /// </summary>
        public void PushPreviousOrderPlp(int index)
        {
            List<PreviousOrderEntity> listPreviousOrderEntity = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;
            PreviousOrderViewController previousOrderViewController = new PreviousOrderViewController(new PreviousOrderProvider(listPreviousOrderEntity[index].OrderNumber, listPreviousOrderEntity[index].OrderRefNumber), listPreviousOrderEntity[index].OrderDate, listPreviousOrderEntity[index].OrderNumber, listPreviousOrderEntity[index].OrderRefNumber, true);
            this.NavigationController.PushViewController(previousOrderViewController, true);
        }

        /// <summary>
        /// Pushes onto the app-level navigation controller with a new UsualsProvider, not the
        /// shared usualProvider field. FavouritesPressed works the same way.
        /// </summary>
        public void HandleMyUsualButtonPressed(object sender, EventArgs e)
        {
            MyUsualsViewController myUsualsViewController = new MyUsualsViewController(new UsualsProvider());
            GaltatiaAppDelegate.Instance().NavController.PushViewController(myUsualsViewController, true);
        }

        public void FavouritesPressed(object sender, EventArgs e)
        {
            FavouritesViewController favouriteViewController = new FavouritesViewController(new FavouritesProvider());
            GaltatiaAppDelegate.Instance().NavController.PushViewController(favouriteViewController, true);
        }

        public bool ShouldShowViewMore()
        {
            return shoppingListsController.ShowViewMore();
        }

        public int NumberOfShoppingLists()
        {
            return shoppingListsController.Count();
        }

        /// <summary>
        /// ElementAt throws if the index is outside the shopping lists.
        /// </summary>
        public ShoppingListEntity GetShoppingList(int index)
        {
            return shoppingListsController.EntityList().ElementAt<ShoppingListEntity>(index);
        }

        public void ViewMoreTapped()
        {
            viewMoreTapped = true;
            previousOrderTableView.ReloadData();

        }
        public bool IsViewMoreTapped() 
        {
            return viewMoreTapped;
        }
        
        /// <summary>
        /// Looks the entity up by index three times. The name check for analytics is an exact,
        /// case-sensitive match.
        /// </summary>
        public void PushShoppingListPLP(int index)
        {
            string shListId = shoppingListsController.EntityList().ElementAt<ShoppingListEntity>(index).ShoppingListId;

            string itemName = shoppingListsController.EntityList().ElementAt<ShoppingListEntity>(index).Name;
            if(itemName.Equals("My Christmas List"))
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Christmas Order - Groceries iPad", false);
            }
            ShoppingListProductsProvider provider = new ShoppingListProductsProvider(shListId);
            string navTitle = shoppingListsController.EntityList().ElementAt<ShoppingListEntity>(index).Name;
            ShoppingListViewController shoppingListViewController
                = new ShoppingListViewController(provider, navTitle);
            this.NavigationController.PushViewController(shoppingListViewController, true);
        }

        /// <summary>
        /// Reloads only when at least one shopping list exists.
        /// </summary>
        private void ShoppingListsUpdated(ActionResponse response)
        {
            CGRect frame = previousOrderTableView.Frame;
            if (NumberOfShoppingLists() != 0)
            {
                previousOrderTableView.ReloadData();
            }

        }

        /// <summary>
        /// Updating and error events from the shopping lists controller are ignored.
        /// </summary>
        private void ShoppingListsUpdating()
        {
            return;
        }

        private void ShoppingListsUpdateError(ActionResponse response)
        {
            return;
        }

        /// <summary>
        /// Needs ViewDidAppear to have created listPendingOrdersProvider first.
        /// </summary>
        public ProviderState PendingOrderProviderState()
        {
            return listPendingOrdersProvider.State();
        }

        /// <summary>
        /// Returns the same instance this controller subscribes to, so updates started through it
        /// also reach this controller's handlers.
        /// </summary>
        public FavouritesProvider FavouritesDataProvider()
        {
            return favProvider;
        }

        public UsualsProvider UsualsDataProvider()
        {
            return usualProvider;
        }
    }
}
