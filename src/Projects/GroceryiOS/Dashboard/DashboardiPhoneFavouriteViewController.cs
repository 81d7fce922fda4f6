/*
 * Drives a dashboard card that shows a horizontal product carousel in one of two modes fixed at
 * construction: favourite-style lists (favourites, last order or a seasonal shopping list, usuals)
 * or special offers (half price, only £1, top offers). A three-segment filter picks which provider
 * backs a DashboardCarouselItems object. That object fetches products and reports back through
 * AddProducts or FetchProductsFailed, which fill the carousel data source and switch the loading,
 * empty and error views. The info panel under the carousel shows the centred product's price,
 * name, offer and basket quantity, and basket controller events refresh it. CarouselItems,
 * hasCheckedForFavourites, specialOffersList and XmasShoppinglistID are shared across these paths,
 * and a provider is always unregistered before it is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;
using Carousels;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using Grocery.Dashboard;
using ObjCRuntime;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using UIKit;

namespace Grocery.iOS
{
    /// <summary>
    /// Exposes the class to the Objective-C runtime under this name, which matches the nib the base
    /// constructor loads.
    /// </summary>
    [Register("DashboardiPhoneFavouriteViewController")]
    public class DashboardiPhoneFavouriteViewController : UIViewController, AddRemoveReuseableComponent.IAddRemoveDelegate, IDashboardCarouselItemDisplayer, IFavouritesCarouselSelectionDelegate
    {
        /// <summary>
        /// Header image and title label, both built in SetupHeader; SetUpArrowAndHeaderInfo
        /// rewrites the title text once a response has arrived.
        /// </summary>
        UIImageView headerView;
        UILabel headerTitle;
        /// <summary>
        /// Offer names used twice: to keep matching menu entries in SpecialOffersReturned and to
        /// map a segment index to an entry in CreateProviderRelatedToSpecialOffer. They are
        /// compared to the server's entity Name with exact, case-sensitive string equality.
        /// </summary>
        const string Only1 = "Only £1";
        const string HalfPrice = "Half Price";
        const string TopOffers = "Top Offers";

        /// <summary>
        /// Last product list handed over by AddProducts; the carousel itself reads its items from
        /// the data source.
        /// </summary>
        private List<ProductEntity> favouritesProductList = new List<ProductEntity>();
        /// <summary>
        /// Menu entries whose names match the three offer constants; appended to on each successful
        /// menu response.
        /// </summary>
        private List<ListSpecialOffersMenuEntity> specialOffersList = new List<ListSpecialOffersMenuEntity>();
        IDashboardiPhoneDelegate dashboardDelegate;
        /// <summary>
        /// Tracks whether the four basket event handlers are attached, so AddEventHandlers
        /// subscribes or unsubscribes each handler only once.
        /// </summary>
        private bool handlersAdded = false;
        /// <summary>
        /// False while a request is in flight and true once any response, success or failure, has
        /// arrived. The header shows its loading colour and an empty title while this is false.
        /// CreateProviderRelatedToSpecialOffer only refetches the offers menu while it is false.
        /// </summary>
        private bool hasCheckedForFavourites = false;
        /// <summary>
        /// Mode chosen in the constructor: true for the favourite-style lists, false for special
        /// offers; it selects segment titles, colours, images and providers throughout.
        /// </summary>
        private bool isFavouriteSection = true;
        /// <summary>
        /// Retry button title and error message shown by the error views built in SetUpErrorState.
        /// </summary>
        string defaultButtonTitle = Grocery.Resources.GroceryResources.Try_Again;
        string defaultLabelText = Grocery.Resources.GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
        AddRemoveReuseableComponent.AddRemoveReusableComponent addAndRemoveComponentView;
        UIImageView accessoryArrow;
        DashboardCarouselItems CarouselItems;
        GaltatiaActivityView activityView;
        GrocerySegmentedControl filterSegmentControl;
        UILabel emptyFavouriteInstructionLabel;
        UIImageView emptyStateImageview;
        //error state
        UIButton retryButton;
        /// <summary>
        /// With the filters hidden there is no segment row, so the empty and error views are moved
        /// up by OffsetWithoutFilters and the whole view is cut to HeightWithoutFilters. For
        /// example, the error icon's y of 75 becomes 35.
        /// </summary>
        const string ErrorImagePath = "Images/Dashboard/carousel_error.png";
        private const float OffsetWithoutFilters = 40f;
        private const float HeightWithoutFilters = 242f;
        UIImageView errorIconView;
        UILabel errorTextLabel;
        /// <summary>
        /// Empty until HandleShoppingListUpdated stores an ID. While it is set, segment 1 shows
        /// that shopping list instead of the last order, both in the carousel and in the view-all
        /// navigation.
        /// </summary>
        private string XmasShoppinglistID = string.Empty;
        IShoppingListsController ShoppingListController;
        /// <summary>
        /// Tracks whether HandleShoppingListUpdated is subscribed to ProviderUpdated, so the
        /// handler is never added or removed twice.
        /// </summary>
        private bool shoppingListHandlers = false;
        UIButton viewAllButton;
        /// <summary>
        /// Carousel positions remembered per segment (0, 1, 2); written by UpdateSelectedIndex and
        /// read back by SelectedIndex.
        /// </summary>
        private int favoritesSelectedIndex = 0;
        private int lastOrderSelectedIndex = 0;
        private int myUsualsSelectedIndex = 0;

        /// <summary>
        /// Loads the nib named after the class. The shopping list controller is resolved here
        /// because ViewDidLoad and Dispose both use it.
        /// </summary>
        public DashboardiPhoneFavouriteViewController(IDashboardiPhoneDelegate inSourceDelegate, bool inFavouriteSection = true)
            : base("DashboardiPhoneFavouriteViewController", null)
        {
            isFavouriteSection = inFavouriteSection;
            dashboardDelegate = inSourceDelegate;

            ShoppingListController = GroceryIOC.Resolve<IShoppingListsController>();
        }

        /// <summary>
        /// Build order matters. The activity view is created first because the loading paths start
        /// it. The header must exist before SetUpArrowAndHeaderInfo touches headerTitle and
        /// viewAllButton. InitialiseWithDelegate must install the data source before anything casts
        /// or reads it.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            activityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.large);

            // Shrinks the card to 242 points high because the segment row is not shown.
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
            {
                View.Frame = new CGRect(0, 0, View.Frame.Width, HeightWithoutFilters);
            }

            if (isFavouriteSection)
            {
                // The seasonal list is looked up only in favourites mode with both options on. The
                // handler is attached before Update so the ProviderUpdated response can set
                // XmasShoppinglistID.
                if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.ShowDashboardShoppingList) && GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.ShowXmasOrder))
                {
                    AddShoppingListEventHandlers(true);
                    ShoppingListController.Update(true);
                }

                // Starts on the default favourites provider, which is the same one segment 0
                // builds in CreateProviderRelatedToFavourite.
                CarouselItems = new DashboardCarouselItems(this);
                CarouselItems.RegisterForEvents();
            }
            else
            {
                // With the filters hidden, a single offers provider is created without an offer ID
                // and no menu is fetched. Otherwise the menu is fetched first, and
                // SpecialOffersReturned creates the provider.
                if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
                {
                    CreateProviderRelatedToSpecialOffer();
                    if (CarouselItems != null)
                        CarouselItems.RegisterForEvents();
                }
                else
                {
                    FetchSpecialOfferList();
                }
            }
            // Centres the spinner horizontally and places it 10 points below the vertical centre.
            activityView.Center = new CGPoint(View.Bounds.Width / 2, View.Bounds.Height / 2 + 10);
            loadingView.AddSubview(activityView);
            activityView.Hidden = true;
            AddEventHandlers(true);
            SetupHeader();
            // SetupFavouritesInfoPanel, called from InitialiseWithDelegate, runs AddTopLineToPanel
            // again, so accessoryArrow ends up holding the arrow from that later call.
            AddTopLineToPanel();

            InitialiseWithDelegate();

            // Starts the first product fetch. In offers mode with filters shown, CarouselItems is
            // still null here, so nothing is sent until the menu returns.
            ReloadCarouselItems();
            SetUpArrowAndHeaderInfo();
            // Empty and error views are created hidden and placed over backgroundImageView.
            SetUpEmptyState();
            SetUpErrorState();
        }

        /// <summary>
        /// Refreshes the info panel on every appearance so quantity changes made on other screens
        /// are shown.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            DisplayCurrentProductDetails();
        }

        /// <summary>
        /// Before any response, shows the loading header with an empty title. After the first
        /// response, it shows the title and view-all button and, once only, creates the segment
        /// control. The control is centred on the view, then shifted 2 points right, placed at y 53
        /// and set 30 points high. The "View all" button becomes visible only in the same branch
        /// that guarantees the segment control exists, which ViewAllForFavourites relies on.
        /// </summary>
        private void SetUpArrowAndHeaderInfo()
        {
            SetHeaderBackgroundColor(DashboardUIColorExtensions.DashboardContextualCellHeaderBackground());
            if (hasCheckedForFavourites)
            {
                viewAllButton.Hidden = false;
                headerTitle.Text = Grocery.Resources.GroceryResources.DASHBOARD_SHOP_YOUR_FAVORITES;
                if (filterSegmentControl == null)
                {
                    CreateSegmentController();
                    filterSegmentControl.ResizeWidthToFitSegments();
                    filterSegmentControl.Center = View.Center;
                    filterSegmentControl.Frame = new CGRect(filterSegmentControl.Frame.X + 2, 53f, filterSegmentControl.Frame.Width, 30);
                    View.AddSubview(filterSegmentControl);
                    filterSegmentControl.ValueChanged += HandleFilterChanged;
                    filterSegmentControl.SelectedSegment = 0;
                }
                // Offers mode switches the button, arrow images and title to the red offer
                // styling; this runs on every call.
                if (!isFavouriteSection)
                {
                    viewAllButton.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Normal);
                    viewAllButton.SetTitleColor(UIColorExtensions.GaltatiaRedTapped(), UIControlState.Highlighted);
                    viewAllButton.SetImage(UIImage.FromBundle("Images/Dashboard/red_arrow.png"), UIControlState.Normal);
                    viewAllButton.SetImage(UIImage.FromBundle("Images/Dashboard/offer_arrow_icon_tap.png"), UIControlState.Highlighted);
                    headerTitle.Text = Grocery.Resources.GroceryResources.DASHBOARD_SHOP_SPECIAL_OFFERS;
                    headerTitle.TextColor = UIColorExtensions.GaltatiaRed();
                }
            }
            else
            {
                SetHeaderBackgroundColor(DashboardUIColorExtensions.DashboardContextualCellHeaderBackgroundLoading());
                headerTitle.Text = string.Empty;
            }
        }

        /// <summary>
        /// Segment indexes 0, 1 and 2 are the values the provider switches, UpdateSelectedIndex and
        /// HandleEmptyState test. The title of segment 1 is fixed here from XmasShoppinglistID, and
        /// HandleShoppingListUpdated retitles it if the ID arrives later. With the option on, the
        /// control is still created but hidden, so its SelectedSegment stays readable.
        /// </summary>
        public void CreateSegmentController()
        {
            if (isFavouriteSection)
            {
                filterSegmentControl = new GrocerySegmentedControl(SegmentControlColor.Blue, 98.333336f);
                filterSegmentControl.InsertSegment(Grocery.Resources.GroceryResources.Favourites_Title, 0, false);
                filterSegmentControl.InsertSegment(string.IsNullOrEmpty(XmasShoppinglistID) ? Grocery.Resources.GroceryResources.Last_Order_Title : Grocery.Resources.GroceryResources.DashboardXmasTitleForiPhone, 1, false);
                filterSegmentControl.InsertSegment(Grocery.Resources.GroceryResources.Avocado_My_usuals_Title, 2, false);
            }
            else
            {
                filterSegmentControl = new GrocerySegmentedControl(SegmentControlColor.Red, 98.333336f);
                filterSegmentControl.InsertSegment(Grocery.Resources.GroceryResources.DASHBOARD_OFFERS_HALFPRICE_LABEL, 0, false);
                filterSegmentControl.InsertSegment(Grocery.Resources.GroceryResources.DASHBOARD_OFFERS_ONLY1_LABEL, 1, false);
                filterSegmentControl.InsertSegment(Grocery.Resources.GroceryResources.DASHBOARD_OFFERS_TOPOFFERS_LABEL, 2, false);
            }
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
            {
                filterSegmentControl.Hidden = true;
            }
        }

        /// <summary>
        /// Favourites mode opens the matching list or hub itself; offers mode hands off to the
        /// dashboard delegate.
        /// </summary>
        public void HandleViewAllTapped(object sender, EventArgs e)
        {
            if (isFavouriteSection)
            {
                ViewAllForFavourites();
            }
            else
            {
                dashboardDelegate.ShowAllSpecialOffers();
            }
        }

        /// <summary>
        /// With SkipFavouritesHub on, each segment opens its own list screen: 0 opens favourites, 2
        /// opens usuals and 1 opens the order screen. Without it, segments 0 and 2 both open the
        /// hub without animation, and segment 1 still opens the order screen.
        /// </summary>
        public void ViewAllForFavourites()
        {
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SkipFavouritesHub))
            {
                if (filterSegmentControl.SelectedSegment == 0)
                {
                    FavouritesViewController favouritesController = new FavouritesViewController(new FavouritesProvider());
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(favouritesController, true);
                }
                else if (filterSegmentControl.SelectedSegment == 2)
                {
                    MyUsualsViewController usualsController = new MyUsualsViewController(new UsualsProvider());
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(usualsController, true);
                }
                else
                {
                    ShowOrderPLP();
                }
            }
            else
            {
                if (filterSegmentControl.SelectedSegment == 0 || filterSegmentControl.SelectedSegment == 2)
                {
                    FavouriteHubViewController hubController = new FavouriteHubViewController();
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(hubController, false);
                }
                else
                {
                    ShowOrderPLP();
                }
            }
        }

        /// <summary>
        /// Opens the last order unless a seasonal list ID is known. In that case the list entity
        /// with that ID is looked up in the shopping list controller to supply the screen title.
        /// </summary>
        private void ShowOrderPLP()
        {
            if (string.IsNullOrEmpty(XmasShoppinglistID))
            {
                LastOrderViewController lastOrderController = new LastOrderViewController(new ListLastOrderProvider());
                GaltatiaAppDelegate.Instance().NavController.PushViewController(lastOrderController, true);
            }
            else
            {
                ShoppingListProductsProvider provider = new ShoppingListProductsProvider(XmasShoppinglistID);
                ShoppingListEntity shoppingList = ShoppingListController.EntityList().ToList().Find(list => list.ShoppingListId.Equals(XmasShoppinglistID));
                ShoppingListViewController shoppingListController = new ShoppingListViewController(provider, shoppingList.Name);
                GaltatiaAppDelegate.Instance().NavController.PushViewController(shoppingListController, true);
            }
        }

        /// <summary>
        /// Replaces the carousel delegate with a fresh one. The old provider is unregistered and
        /// dropped before the new one is built, so only the provider for the chosen segment reports
        /// back. In offers mode the new provider may be null while a menu fetch runs, and then
        /// nothing is reloaded here.
        /// </summary>
        public void HandleFilterChanged(object sender, EventArgs e)
        {
            if (favouritesCarouselView.Delegate != null)
            {
                favouritesCarouselView.Delegate.Dispose();
                favouritesCarouselView.Delegate = null;
                favouritesCarouselView.Delegate = new FavouritesCarouselDelegate(this);
            }
            if (CarouselItems != null)
            {
                CarouselItems.UnregisterForEvents();
                CarouselItems = null;
            }
            if (isFavouriteSection)
            {
                CreateProviderRelatedToFavourite();
            }
            else
            {
                CreateProviderRelatedToSpecialOffer();
            }
            if (CarouselItems != null)
            {
                CarouselItems.RegisterForEvents();
                ReloadCarouselItems();
            }
        }

        /// <summary>
        /// Each case rewinds the carousel to its first item. A segment value outside 0 to 2 leaves
        /// CarouselItems null, so HandleFilterChanged reloads nothing.
        /// </summary>
        private void CreateProviderRelatedToFavourite()
        {
            switch ((long)filterSegmentControl.SelectedSegment)
            {
                case 0:
                    favouritesCarouselView.CurrentItemIndex = 0;
                    CarouselItems = new DashboardCarouselItems(this);
                    break;
                case 1:
                    favouritesCarouselView.CurrentItemIndex = 0;
                    if (string.IsNullOrEmpty(XmasShoppinglistID))
                    {
                        CarouselItems = new DashboardCarouselItems(new ListLastOrderProvider(), this);
                    }
                    else
                    {
                        // Records the analytics event only when segment 1 shows the seasonal list.
                        GroceryIOC.Resolve<IAnalyticsController>().TrackHomePageClick("Christmas Order");
                        CarouselItems = new DashboardCarouselItems(new DashboardShoppingListProductsProvider(XmasShoppinglistID), this);
                    }
                    break;
                case 2:
                    favouritesCarouselView.CurrentItemIndex = 0;
                    CarouselItems = new DashboardCarouselItems(new UsualsProvider(), this);
                    break;
            }
        }

        /// <summary>
        /// Puts the card into its loading state and sends the menu command asynchronously; the
        /// reply arrives in SpecialOffersReturned.
        /// </summary>
        public void FetchSpecialOfferList()
        {
            hasCheckedForFavourites = false;
            loadingView.Hidden = false;
            activityView.Hidden = false;
            activityView.StartAnimating();
            ListSpecialOffersMenuCmdParamVO paramVO = new ListSpecialOffersMenuCmdParamVO();
            NorleVio.Core.Controller.Controller.Instance().ExecuteCommand(new ActionRequest("ListSpecialOffersMenu", paramVO, SpecialOffersReturned, false));
        }

        /// <summary>
        /// Hides the loader and marks a response as received before the status is checked, so both
        /// success and failure leave the header out of its loading state.
        /// </summary>
        public void SpecialOffersReturned(ActionResponse response)
        {
            GaltatiaStatus status = (GaltatiaStatus)response.ResponseVO.StatusCode;
            loadingView.Hidden = true;
            activityView.Hidden = true;
            hasCheckedForFavourites = true;
            if (status == GaltatiaStatus.Success)
            {
                ListSpecialOffersMenuCmdResponse offersResponse = response.ResponseVO as ListSpecialOffersMenuCmdResponse;
                List<ListSpecialOffersMenuEntity> offers = offersResponse.ListSpecialOffersMenuList.ToList();
                // Keeps only entries whose Name equals one of the three constants. For example, a
                // menu of "Half Price", "Bakery" and "Top Offers" keeps two entries, so segment 1
                // later finds no match and gets no provider.
                for (int i = 0; i < offers.Count; i++)
                {
                    ListSpecialOffersMenuEntity offer = offers[i];
                    if (offer.Name == Only1 || offer.Name == HalfPrice || offer.Name == TopOffers)
                    {
                        specialOffersList.Add(offer);
                    }
                }
                if (CarouselItems != null)
                {
                    CarouselItems.UnregisterForEvents();
                    CarouselItems = null;
                }
                // On the first successful response the segment control does not exist yet.
                // CreateProviderRelatedToSpecialOffer reads its SelectedSegment, so the control is
                // created first.
                if (filterSegmentControl == null)
                {
                    SetUpArrowAndHeaderInfo();
                }
                CreateProviderRelatedToSpecialOffer();
                if (CarouselItems != null)
                {
                    CarouselItems.RegisterForEvents();
                    // Hides any error views left from an earlier failed attempt before reloading.
                    HandleErrorState(true);
                    ReloadCarouselItems();
                }
            }
            else
            {
                // On failure, the header is still set up, which creates the segment control, and
                // the error views with the retry button are shown.
                SetUpArrowAndHeaderInfo();
                HandleErrorState(false);
            }
        }

        /// <summary>
        /// With filters hidden, a provider is used without an offer ID. Otherwise the selected
        /// segment maps to an offer name (0 to half price, 1 to only £1, 2 to top offers), and the
        /// matching menu entry's Id initialises the provider. If no entry matches and no response
        /// has arrived yet, the menu is fetched and this method runs again from
        /// SpecialOffersReturned. If a response has already arrived, CarouselItems simply stays
        /// null.
        /// </summary>
        public void CreateProviderRelatedToSpecialOffer()
        {
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
            {
                IProductsForSpecialOfferProvider offerProvider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider>();
                CarouselItems = new DashboardCarouselItems(offerProvider, this);
            }
            else
            {
                string offerString = string.Empty;
                switch ((long)filterSegmentControl.SelectedSegment)
                {
                    case 0:
                        offerString = HalfPrice;
                        favouritesCarouselView.CurrentItemIndex = 0;
                        break;
                    case 1:
                        offerString = Only1;
                        favouritesCarouselView.CurrentItemIndex = 0;
                        break;
                    case 2:
                        offerString = TopOffers;
                        favouritesCarouselView.CurrentItemIndex = 0;
                        break;
                }
                ListSpecialOffersMenuEntity selectedOffer = specialOffersList.Find(offer => offer.Name == offerString);
                if (selectedOffer != null)
                {
                    IProductsForSpecialOfferProvider offerProvider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider>();
                    offerProvider.InitialiseWithOfferId(selectedOffer.Id);
                    CarouselItems = new DashboardCarouselItems(offerProvider, this);
                }
                else
                {
                    if (!hasCheckedForFavourites)
                        FetchSpecialOfferList();
                }
            }
        }

        /// <summary>
        /// Detaches the basket and shopping list handlers and unregisters the provider so none of
        /// them call back into this controller. It then removes the views it created itself and
        /// finally releases the nib outlets. loadingView is still used here, so
        /// ReleaseDesignerOutlets has to come last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                AddEventHandlers(false);

                if (ShoppingListController != null)
                {
                    AddShoppingListEventHandlers(false);
                    ShoppingListController = null;
                }

                if (CarouselItems != null)
                {
                    CarouselItems.UnregisterForEvents();
                    CarouselItems = null;
                }

                if (activityView != null)
                {
                    loadingView.Hidden = true;
                    activityView.StopAnimating();
                    activityView.RemoveFromSuperview();
                    activityView.Dispose();
                    activityView = null;
                }
                if (emptyFavouriteInstructionLabel != null)
                {
                    emptyFavouriteInstructionLabel.RemoveFromSuperview();
                    emptyFavouriteInstructionLabel.Dispose();
                    emptyFavouriteInstructionLabel = null;
                }
                if (emptyStateImageview != null)
                {
                    emptyStateImageview.RemoveFromSuperview();
                    emptyStateImageview.Dispose();
                    emptyStateImageview = null;
                }
                if (errorTextLabel != null)
                {
                    errorTextLabel.RemoveFromSuperview();
                    errorTextLabel.Dispose();
                    errorTextLabel = null;
                }
                if (emptyStateImageview != null)
                {
                    emptyStateImageview.RemoveFromSuperview();
                    emptyStateImageview.Dispose();
                    emptyStateImageview = null;
                }
                ReleaseDesignerOutlets();
            }
        }

        /// <summary>
        /// The image sits at y = 40 - offset, so 40 normally and 0 without filters. The label sits
        /// at y = 176 - offset, so 176 or 136. Both stay hidden until HandleEmptyState(false) fills
        /// in the label text for the current segment.
        /// </summary>
        private void SetUpEmptyState()
        {
            string imagePath = string.Empty;
            float offset = 0f;
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
            {
                offset = OffsetWithoutFilters;
            }
            if (isFavouriteSection)
            {
                imagePath = "Images/Dashboard/fav_empty.png";
            }
            else
            {
                imagePath = "Images/Dashboard/offers_empty.png";
            }
            UIImage emptyImage = UIImage.FromFile(imagePath);
            emptyStateImageview = new UIImageView();
            emptyStateImageview.Frame = new CGRect(5, OffsetWithoutFilters - offset, emptyImage.Size.Width, emptyImage.Size.Height);
            emptyStateImageview.Image = emptyImage;
            emptyStateImageview.BackgroundColor = UIColor.Clear;
            emptyStateImageview.Hidden = true;
            backgroundImageView.AddSubview(emptyStateImageview);

            emptyFavouriteInstructionLabel = new UILabel();
            emptyFavouriteInstructionLabel.Frame = new CGRect(61, 176f - offset, 200, 45);
            emptyFavouriteInstructionLabel.BackgroundColor = UIColor.Clear;
            emptyFavouriteInstructionLabel.TextAlignment = UITextAlignment.Center;
            emptyFavouriteInstructionLabel.Lines = 2;
            emptyFavouriteInstructionLabel.Hidden = true;
            emptyFavouriteInstructionLabel.Font = UIFontExtensions.HelveticaNeueFont(13f);
            emptyFavouriteInstructionLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
            backgroundImageView.AddSubview(emptyFavouriteInstructionLabel);
        }

        /// <summary>
        /// Each element's y drops by 40 when the filters are hidden: icon 75 to 35, label 117 to
        /// 77, button 173 to 133.
        /// </summary>
        private void SetUpErrorState()
        {
            float offset = 0f;
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
            {
                offset = OffsetWithoutFilters;
            }
            UIImage errorImage = UIImage.FromFile(ErrorImagePath);
            errorIconView = new UIImageView();
            // Centres the icon horizontally plus 1 point. For a 320-wide background and a 60-wide
            // image, x = 160 - 30 + 1 = 131.
            errorIconView.Frame = new CGRect(backgroundImageView.Frame.Width / 2 - errorImage.Size.Width / 2 + 1, 75f - offset, errorImage.Size.Width, errorImage.Size.Height);
            errorIconView.Image = errorImage;
            errorIconView.BackgroundColor = UIColor.Clear;
            errorIconView.Hidden = true;
            backgroundImageView.AddSubview(errorIconView);

            errorTextLabel = new UILabel();
            errorTextLabel.BackgroundColor = UIColor.Clear;
            errorTextLabel.Frame = new CGRect(5, 117f - offset, 311, 45);
            errorTextLabel.BackgroundColor = UIColor.Clear;
            errorTextLabel.TextAlignment = UITextAlignment.Center;
            errorTextLabel.Lines = 0;
            errorTextLabel.Text = defaultLabelText;
            errorTextLabel.Hidden = true;
            errorTextLabel.Font = UIFontExtensions.HelveticaNeueFont(14f);
            errorTextLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
            backgroundImageView.AddSubview(errorTextLabel);

            CGSize buttonSize = new CGSize(136, 31);
            // Centres the 136-by-31 button: on a 320-wide background, x = 160 - 68 = 92.
            CGPoint buttonOrigin = new CGPoint(backgroundImageView.Frame.Width / 2 - buttonSize.Width / 2, 173f - offset);
            retryButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton(defaultButtonTitle, buttonSize);
            retryButton.Frame = new CGRect(buttonOrigin, buttonSize);
            retryButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14f);
            retryButton.Hidden = true;
            retryButton.TouchUpInside += RetryButtonHandler;
            backgroundImageView.AddSubview(retryButton);
            backgroundImageView.BringSubviewToFront(retryButton);
        }

        /// <summary>
        /// With an existing provider, the button registers it again and refetches. With none in
        /// offers mode, it retries the menu request, whose response builds the provider. In
        /// favourites mode with no provider, it does nothing.
        /// </summary>
        private void RetryButtonHandler(object sender, EventArgs e)
        {
            if (CarouselItems != null)
            {
                CarouselItems.RegisterForEvents();
                ReloadCarouselItems();
            }
            else
            {
                if (!isFavouriteSection)
                    FetchSpecialOfferList();
            }
        }

        /// <summary>
        /// True hides the icon, text and retry button together; false shows all three.
        /// </summary>
        private void HandleErrorState(bool hiddenState)
        {
            errorIconView.Hidden = hiddenState;
            errorTextLabel.Hidden = hiddenState;
            retryButton.Hidden = hiddenState;
        }

        /// <summary>
        /// Builds a layer without adding it; the caller attaches it. Its y is the view height plus
        /// the offset, so passing minus the height puts the line at the top: height 100 and offset
        /// -100 give y 0.
        /// </summary>
        protected CALayer AddBorderLayer(UIView vw, nfloat offsetBottomPosition, UIColor color, float height = 1f)
        {
            CALayer border = new CALayer();
            border.Frame = new CGRect(0f, vw.Frame.Size.Height + offsetBottomPosition, vw.Frame.Size.Width, height);
            border.BackgroundColor = color.CGColor;
            return border;
        }

        /// <summary>
        /// Does nothing without a provider. Otherwise it enters the loading state and asks the
        /// provider for products; the result comes back through AddProducts or FetchProductsFailed.
        /// </summary>
        public void ReloadCarouselItems()
        {
            if (CarouselItems != null)
            {
                hasCheckedForFavourites = false;
                loadingView.Hidden = false;
                activityView.Hidden = false;
                activityView.StartAnimating();
                CarouselItems.SendFavouritesReq(false);
            }
        }

        /// <summary>
        /// hasCheckedForFavourites is set before the header refresh so the real title replaces the
        /// loading header. Then the carousel is filled, the panel is shown for the centred item and
        /// any error views are hidden.
        /// </summary>
        public void AddProducts(List<ProductEntity> productList)
        {
            favouritesProductList = productList;
            hasCheckedForFavourites = true;
            SetUpArrowAndHeaderInfo();
            ReloadCarouselData(favouritesProductList);
            DisplayCurrentProductDetails();
            HandleErrorState(true);
        }

        /// <summary>
        /// An empty list is loaded so CurrentlySelectedProduct returns null and
        /// DisplayCurrentProductDetails hides the panel while the error views are shown.
        /// </summary>
        public void FetchProductsFailed()
        {
            hasCheckedForFavourites = true;
            SetUpArrowAndHeaderInfo();
            HandleErrorState(false);
            ReloadCarouselDataForErrorState(new List<ProductEntity>());
            DisplayCurrentProductDetails();
        }

        /// <summary>
        /// The offset of minus the panel height turns AddBorderLayer's bottom position into a
        /// 3-point line along the top of the info panel, coloured per mode. The arrow is centred 7
        /// points left of the background's middle and placed 43 points above its own height over
        /// the panel. It starts hidden, and DisplayCurrentProductDetails toggles it.
        /// </summary>
        protected void AddTopLineToPanel()
        {
            nfloat borderOffset = favouriteInfoDashView.Frame.Height * -1;
            string arrowImagePath = "Images/Dashboard/favouritesarrow.png";
            UIImage arrowImage = UIImage.FromFile(arrowImagePath);
            UIImageView arrowView = new UIImageView(arrowImage);
            nfloat arrowX = backgroundImageView.Frame.Width / 2 - 7;
            nfloat arrowY = favouriteInfoDashView.Frame.Y - arrowView.Frame.Height - 43;
            arrowView.Frame = new CGRect(arrowX, arrowY, arrowImage.Size.Width, arrowImage.Size.Height);
            backgroundImageView.AddSubview(arrowView);
            backgroundImageView.BringSubviewToFront(arrowView);
            arrowView.Hidden = true;
            if (isFavouriteSection)
            {
                CALayer topLine = AddBorderLayer(favouriteInfoDashView, borderOffset, DashboardUIColorExtensions.FavouritesArrowColor(), 3f);
                favouriteInfoDashView.Layer.AddSublayer(topLine);
            }
            else
            {
                CALayer topLine = AddBorderLayer(favouriteInfoDashView, borderOffset, UIColorExtensions.GaltatiaRed(), 3f);
                favouriteInfoDashView.Layer.AddSublayer(topLine);
                arrowView.Image = UIImage.FromFile("Images/Dashboard/offersarrow.png");
            }
            accessoryArrow = arrowView;
        }

        /// <summary>
        /// Clips the info panel to rounded corners with a mask built from its current bounds. It
        /// also makes the carousel snap to item boundaries and centre a tapped item. A tap on the
        /// offer button goes through a gesture recognizer to OfferSelected.
        /// </summary>
        protected void SetupFavouritesInfoPanel()
        {
            CAShapeLayer maskLayer = new CAShapeLayer();
            UIBezierPath maskPath = UIBezierPath.FromRoundedRect(favouriteInfoDashView.Layer.Bounds, DashboardUIColorExtensions.DashboardCellOuterCornerRadius());
            maskLayer.Path = maskPath.CGPath;
            AddTopLineToPanel();
            favouriteInfoDashView.Layer.Mask = maskLayer;
            View.BackgroundColor = UIColor.Clear;
            favouriteInfoDashView.BackgroundColor = UIColorExtensions.GaltatiaPaleBlueColor();
            favouritesCarouselView.Bounces = false;
            favouritesCarouselView.CenterItemWhenSelected = true;
            favouritesCarouselView.StopAtItemBoundary = true;
            favouritesCarouselView.ClipsToBounds = true;
            favouritesCarouselView.BackgroundColor = UIColor.Clear;
            favouritesCarouselView.ContentOffset = new CGSize(0f, -2f);
            favouritesCarouselView.DecelerationRate = 0.68f;
            productPriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            productPriceLabel.TextAlignment = UITextAlignment.Right;
            productDescriptionButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16f);
            productDescriptionButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
            productDescriptionButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Selected);
            productDescriptionButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Highlighted);
            productDescriptionButton.TitleLabel.TextAlignment = UITextAlignment.Left;
            productDescriptionButton.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
            productDescriptionButton.TitleLabel.Lines = 2;
            productDescriptionButton.Enabled = true;
            productOfferButton.TitleLabel.Font = UIFontExtensions.GaltatiaFont(13f);
            productOfferButton.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Normal);
            productOfferButton.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Highlighted);
            productOfferButton.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Selected);
            productOfferButton.TitleLabel.TextAlignment = UITextAlignment.Left;
            UITapGestureRecognizer offerTap = new UITapGestureRecognizer();
            offerTap.AddTarget(() =>
            {
                OfferSelected();
            });
            productOfferButton.AddGestureRecognizer(offerTap);
            productDescriptionButton.TitleLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            productPricePerWeightLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            productPriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(19f);
        }

        public void ShowFavourites()
        {
            dashboardDelegate.ShowFavourites();
        }

        /// <summary>
        /// Signed-out users are sent to login. Signed-in users go on only when an item is centred
        /// and it carries a non-empty OfferID.
        /// </summary>
        public void OfferSelected()
        {
            ProductEntity product = CurrentlySelectedProduct();
            if (GroceryIOC.Resolve<IGroceryController>().SignedIn())
            {
                if (product != null && !string.IsNullOrEmpty(product.OfferID))
                {
                    FavouritesCarouselOfferSelected(product);
                }
            }
            else
            {
                GroceryIOC.Resolve<IUserManager>().ShowLogin();
            }
        }

        public void FavouritesCarouselOfferSelected(ProductEntity Product)
        {
            dashboardDelegate.FavouritesCarouselOfferSelected(Product);
        }

        /// <summary>
        /// An empty data source is installed so every later cast to FavouritesCarouselDataSource
        /// and every TableItems.Count check work before the first fetch returns. The description
        /// tap is bound by selector name to the exported DisplayCurrentPdp, so the two strings must
        /// match. The add/remove control receives this controller as its delegate, which routes its
        /// buttons to AddButtonPressed and RemoveButtonPressed.
        /// </summary>
        public void InitialiseWithDelegate()
        {
            List<ProductEntity> emptyList = new List<ProductEntity>();
            favouritesCarouselView.Delegate = new FavouritesCarouselDelegate(this);
            favouritesCarouselView.DataSource = new FavouritesCarouselDataSource(emptyList);
            View.ClipsToBounds = true;
            favouritesCarouselView.Type = iCarouselType.Linear;
            backgroundImageView.BackgroundColor = UIColor.White;
            backgroundImageView.UserInteractionEnabled = true;
            SetupFavouritesInfoPanel();
            UITapGestureRecognizer descriptionTap = new UITapGestureRecognizer();
            descriptionTap.NumberOfTapsRequired = 1;
            descriptionTap.AddTarget(this, new Selector("DisplayCurrentPdp:"));
            productDescriptionButton.AddGestureRecognizer(descriptionTap);
            addAndRemoveComponentView = new AddRemoveReuseableComponent.AddRemoveReusableComponent();
            addAndRemoveComponentView.Frame = new CGRect(146, 50, 140, 30);
            favouritesInfoDashDataContainer.AddSubview(addAndRemoveComponentView);
            addAndRemoveComponentView.Initialise(this, 0, 99, false, false);
        }

        /// <summary>
        /// The export name is the selector InitialiseWithDelegate binds the description tap to. The
        /// handler reads the item at the carousel's current index and opens its details through
        /// DisplayPdpViewForProductAtIndex.
        /// </summary>
        [Export("DisplayCurrentPdp:")]
        public void DisplayCurrentPdp(UIGestureRecognizer sender)
        {
            List<ProductEntity> tableItems = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
            ProductEntity product = tableItems[(int)favouritesCarouselView.CurrentItemIndex];
            if (product != null)
            {
                DisplayPdpViewForProductAtIndex((int)favouritesCarouselView.CurrentItemIndex);
            }
        }

        /// <summary>
        /// Returns null for an empty carousel, which callers treat as "hide the panel"; otherwise
        /// it returns the item at the carousel's current index.
        /// </summary>
        public ProductEntity CurrentlySelectedProduct()
        {
            List<ProductEntity> tableItems = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
            if (tableItems.Count == 0)
            {
                return null;
            }
            else
            {
                ProductEntity product = tableItems[(int)favouritesCarouselView.CurrentItemIndex];
                return product;
            }
        }

        /// <summary>
        /// Passes both the product and its carousel position to the dashboard delegate.
        /// </summary>
        public void DisplayPdpViewForProductAtIndex(int index)
        {
            List<ProductEntity> tableItems = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
            ProductEntity product = tableItems[index];
            dashboardDelegate.FavouritesCarouselProductSelected(product, index);
        }

        /// <summary>
        /// Stores the index under the active segment; other segment values are ignored.
        /// </summary>
        public void UpdateSelectedIndex(int index)
        {
            if (filterSegmentControl.SelectedSegment == 0)
            {
                favoritesSelectedIndex = index;
            }
            else if (filterSegmentControl.SelectedSegment == 1)
            {
                lastOrderSelectedIndex = index;
            }
            else if (filterSegmentControl.SelectedSegment == 2)
            {
                myUsualsSelectedIndex = index;
            }
        }

        /// <summary>
        /// Returns 0 before the segment control exists or for a segment outside 0 to 2.
        /// </summary>
        public int SelectedIndex()
        {
            if (filterSegmentControl != null)
            {
                if (filterSegmentControl.SelectedSegment == 0)
                {
                    return favoritesSelectedIndex;
                }
                if (filterSegmentControl.SelectedSegment == 1)
                {
                    return lastOrderSelectedIndex;
                }
                if (filterSegmentControl.SelectedSegment == 2)
                {
                    return myUsualsSelectedIndex;
                }
            }
            return 0;
        }

        /// <summary>
        /// Hides the panel, its data container, the add/remove control and the arrow when nothing
        /// is centred. Otherwise it fills the panel from the centred product and the basket
        /// controller.
        /// </summary>
        public void DisplayCurrentProductDetails()
        {
            ProductEntity product = CurrentlySelectedProduct();
            if (product == null)
            {
                addAndRemoveComponentView.Hidden = true;
                favouriteInfoDashView.Hidden = true;
                favouritesInfoDashDataContainer.Hidden = true;
                accessoryArrow.Hidden = true;
            }
            else
            {
                addAndRemoveComponentView.Hidden = false;
                favouriteInfoDashView.Hidden = false;
                favouritesInfoDashDataContainer.Hidden = false;
                productPriceLabel.Text = GroceryFormatter.FormatCurrency(product.Price);
                productDescriptionButton.SetTitle(product.Name, UIControlState.Normal);
                productDescriptionButton.SetNeedsLayout();
                productOfferButton.SetTitle(product.OfferPromotion, UIControlState.Normal);
                productOfferButton.SetNeedsLayout();
                string priceDescription = product.PriceDescription;
                // Strips brackets and spaces from the unit price, so "(£1.20 / kg)" becomes
                // "£1.20/kg".
                priceDescription = priceDescription.Replace("(", string.Empty);
                priceDescription = priceDescription.Replace(")", string.Empty);
                priceDescription = priceDescription.Replace(" ", string.Empty);
                productPricePerWeightLabel.Text = priceDescription;
                // The shown quantity adds any pending update to the confirmed basket quantity: 2
                // in the basket plus a pending 1 shows 3.
                int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId);
                quantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(product.ProductId);
                bool isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(product.ProductId);
                addAndRemoveComponentView.UpdateQuantity(quantity, product.MaximumPurchaseQuantity, isUpdating, product.IsAvailable);
                int basketIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(product.ProductId);
                // Button enablement comes from the basket line when the product is in the basket,
                // and from the product entity otherwise.
                if (basketIndex >= 0)
                {
                    BasketLineItemEntity basketItem = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(basketIndex);
                    addAndRemoveComponentView.SetAddButtonState(basketItem.IsAddEnabled);
                    addAndRemoveComponentView.SetRemoveButtonState(basketItem.IsDeleteEnabled);
                }
                else
                {
                    addAndRemoveComponentView.SetAddButtonState(product.IsAddEnabled);
                    addAndRemoveComponentView.SetRemoveButtonState(product.IsDeleteEnabled);
                }
                accessoryArrow.Hidden = false;
                // A zero quantity uses the default panel colour, pink in offers mode. Any non-zero
                // quantity, updating or not, uses the selected colour.
                if (quantity == 0)
                {
                    favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColor();
                    if (!isFavouriteSection)
                    {
                        favouriteInfoDashView.BackgroundColor = UIColorExtensions.GaltatiaPink();
                    }
                }
                else if (isUpdating)
                {
                    favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColorSelected();
                }
                else
                {
                    favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColorSelected();
                }
            }
        }

        /// <summary>
        /// Picks the empty-state message for the current mode and segment before toggling. With no
        /// segment control yet, the label keeps its previous text.
        /// </summary>
        private void HandleEmptyState(bool hiddenState)
        {
            if (filterSegmentControl != null)
            {
                if (isFavouriteSection)
                {
                    if (filterSegmentControl.SelectedSegment == 0)
                    {
                        emptyFavouriteInstructionLabel.Text = Grocery.Resources.GroceryResources.FAVOURITES_NO_FAVOURITES;
                    }
                    else if (filterSegmentControl.SelectedSegment == 1)
                    {
                        emptyFavouriteInstructionLabel.Text = Grocery.Resources.GroceryResources.LASTORDER_NO_LIST;
                    }
                    else if (filterSegmentControl.SelectedSegment == 2)
                    {
                        emptyFavouriteInstructionLabel.Text = Grocery.Resources.GroceryResources.USUALS_NO_USUALS;
                    }
                }
                else
                {
                    if (filterSegmentControl.SelectedSegment == 0)
                    {
                        emptyFavouriteInstructionLabel.Text = Grocery.Resources.GroceryResources.SPECIALOFFER_HALFPRICE_EMPTY;
                    }
                    else if (filterSegmentControl.SelectedSegment == 1)
                    {
                        emptyFavouriteInstructionLabel.Text = Grocery.Resources.GroceryResources.SPECIALOFFER_ONLY1_EMPTY;
                    }
                    else if (filterSegmentControl.SelectedSegment == 2)
                    {
                        emptyFavouriteInstructionLabel.Text = Grocery.Resources.GroceryResources.SPECIALOFFER_TOPOFFER_EMPTY;
                    }
                }
            }
            emptyFavouriteInstructionLabel.Hidden = hiddenState;
            emptyStateImageview.Hidden = hiddenState;
        }

        /// <summary>
        /// Stops the loader, swaps in the new items and reloads the carousel. An empty list shows
        /// the empty state. Otherwise it removes any view tagged 9988 and hides the empty state.
        /// The add/remove control is hidden first and shown again by DisplayCurrentProductDetails
        /// once a product is centred.
        /// </summary>
        public void ReloadCarouselData(List<ProductEntity> productList)
        {
            loadingView.Hidden = true;
            activityView.Hidden = true;
            activityView.StopAnimating();
            ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems = productList;
            favouritesCarouselView.ReloadData();
            if (productList.Count < 1)
            {
                addAndRemoveComponentView.Hidden = true;
                HandleEmptyState(false);
            }
            else
            {
                UIView taggedView = View.ViewWithTag(9988);
                if (taggedView != null)
                {
                    taggedView.RemoveFromSuperview();
                }
                addAndRemoveComponentView.Hidden = true;
                favouriteInfoDashView.Hidden = false;
                favouritesInfoDashDataContainer.Hidden = false;
                HandleEmptyState(true);
                DisplayCurrentProductDetails();
            }
        }

        /// <summary>
        /// Same reload as ReloadCarouselData, but it shows the error views instead of the empty
        /// state.
        /// </summary>
        public void ReloadCarouselDataForErrorState(List<ProductEntity> productList)
        {
            loadingView.Hidden = true;
            activityView.Hidden = true;
            activityView.StopAnimating();
            ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems = productList;
            favouritesCarouselView.ReloadData();
            addAndRemoveComponentView.Hidden = true;
            HandleErrorState(false);
        }

        public void UpdateCurrentItemData()
        {
            DisplayCurrentProductDetails();
        }

        /// <summary>
        /// The product ID only decides whether the product has a loaded item view; the wobble is
        /// ended on the carousel's current item view, which must be a FavouritesCarouselItemView.
        /// </summary>
        public void EndCurrentItemWobble(string productId)
        {
            UIView itemView = GetCarouselViewForProductId(productId);
            if (itemView != null)
            {
                ((FavouritesCarouselItemView)favouritesCarouselView.CurrentItemView).EndItemViewWobble();
            }
        }

        /// <summary>
        /// Returns the item view for the first item with a matching ID, or null when no item
        /// matches.
        /// </summary>
        public UIView GetCarouselViewForProductId(string productId)
        {
            UIView itemView = null;
            List<ProductEntity> tableItems = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
            for (int i = 0; i < tableItems.Count; i++)
            {
                ProductEntity product = tableItems[i];
                if (product.ProductId == productId)
                {
                    itemView = favouritesCarouselView.GetItemViewAt(i);
                    break;
                }
            }
            return itemView;
        }

        /// <summary>
        /// The header is 44 points high. The title is inset 12 points from the left and 5 from the
        /// top, and is 30 points narrower and 1 point shorter than the header image. The view-all
        /// button spans the header and is right-aligned. It is created hidden until
        /// SetUpArrowAndHeaderInfo shows it.
        /// </summary>
        public void SetupHeader()
        {
            string headerImagePath = "Images/Dashboard/dashboard_header.png";
            UIImage headerImage = UIImage.FromFile(headerImagePath);
            headerView = new UIImageView(headerImage);
            headerView.UserInteractionEnabled = true;
            headerView.Frame = new CGRect(0, 0f, headerImage.Size.Width, 44);
            View.AddSubview(headerView);

            CGRect titleFrame = headerView.Frame;
            titleFrame.Height = headerImage.Size.Height - 1f;
            titleFrame.Width = headerImage.Size.Width - 30f;
            titleFrame.X = 12f;
            titleFrame.Y = 5f;
            headerTitle = new UILabel(titleFrame);
            headerTitle.BackgroundColor = UIColor.Clear;
            headerTitle.TextColor = UIColorExtensions.GaltatiaBlue();
            headerTitle.Font = UIFontExtensions.GaltatiaBoldFont(18f);
            View.AddSubview(headerTitle);
            AddAccessibilityIDs();

            viewAllButton = new UIButton(UIButtonType.Custom);
            viewAllButton.Frame = new CGRect(0, 1, 320, 44);
            viewAllButton.SetTitle(Grocery.Resources.GroceryResources.DASHBOARD_VIEW_ALL, UIControlState.Normal);
            viewAllButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14f);
            viewAllButton.SetTitleColor(UIColorExtensions.GaltatiaBlue(), UIControlState.Normal);
            viewAllButton.SetTitleColor(UIColorExtensions.GaltatiaSegmentedBlueTapped(), UIControlState.Highlighted);
            viewAllButton.SetImage(UIImage.FromBundle("Images/Dashboard/blue_arrow.png"), UIControlState.Normal);
            viewAllButton.SetImage(UIImage.FromBundle("Images/Dashboard/arrow_icon_tap.png"), UIControlState.Highlighted);
            viewAllButton.ImageEdgeInsets = new UIEdgeInsets(-1, 69, 0, 0);
            viewAllButton.TitleEdgeInsets = new UIEdgeInsets(0, 0, 0, 24);
            viewAllButton.BackgroundColor = UIColor.Clear;
            viewAllButton.Hidden = true;
            headerView.AddSubview(viewAllButton);
            viewAllButton.TouchUpInside += HandleViewAllTapped;
            viewAllButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;
            CGSize titleSize = StringHelpers.SizeWithoutBounds(Grocery.Resources.GroceryResources.DASHBOARD_VIEW_ALL, viewAllButton.Font);
            // The arrow image is pulled right by the title width minus 10, rounded up. A
            // 52.3-point title gives a right inset of -ceil(42.3) = -43.
            viewAllButton.ImageEdgeInsets = new UIEdgeInsets(-1, 0, 0, (nfloat)(-Math.Ceiling((double)(titleSize.Width - 10f))));
        }

        /// <summary>
        /// Stable identifiers for UI automation on the header and the product description button.
        /// </summary>
        private void AddAccessibilityIDs()
        {
            headerView.SetAccessibilityId("dashboard_context_card_title_bar");
            productDescriptionButton.SetAccessibilityId("dashboard_favourite_product_description");
        }

        public void SetTitle(string title)
        {
            headerTitle.Text = title;
        }

        public void SetHeaderBackgroundColor(UIColor headerColor)
        {
            headerView.BackgroundColor = UIColor.White;
        }

        /// <summary>
        /// Attaches or detaches all four basket handlers as a group and records the state, so
        /// repeated calls with the same value do nothing. Item updates, basket resets and update
        /// errors all lead to UpdateCarouselDisplay and a panel refresh.
        /// </summary>
        private void AddEventHandlers(bool addHandlers)
        {
            if (handlersAdded != addHandlers)
            {
                if (addHandlers)
                {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated += UpdateSlotDisplay;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += UpdateCarouselDisplay;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += BasketWasReset;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError += AddItemToBasketError;
                }
                else
                {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated -= UpdateSlotDisplay;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= UpdateCarouselDisplay;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= BasketWasReset;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError -= AddItemToBasketError;
                }
                handlersAdded = addHandlers;
            }
        }

        /// <summary>
        /// Same guard pattern as AddEventHandlers, for the single shopping list event.
        /// </summary>
        private void AddShoppingListEventHandlers(bool shoppingListEvents)
        {
            if (shoppingListHandlers != shoppingListEvents)
            {
                if (shoppingListEvents)
                {
                    ShoppingListController.ProviderUpdated += HandleShoppingListUpdated;
                }
                else
                {
                    ShoppingListController.ProviderUpdated -= HandleShoppingListUpdated;
                }
                shoppingListHandlers = shoppingListEvents;
            }
        }

        /// <summary>
        /// Reads the previous seasonal list ID on each shopping list update. If the segment control
        /// already exists, segment 1 is retitled now; otherwise CreateSegmentController picks the
        /// title when it builds the control.
        /// </summary>
        public void HandleShoppingListUpdated(ActionResponse response)
        {
            XmasShoppinglistID = ShoppingListController.PreviousXmasListID();
            if (!string.IsNullOrEmpty(XmasShoppinglistID) && filterSegmentControl != null)
            {
                filterSegmentControl.SetTitle(Grocery.Resources.GroceryResources.DashboardXmasTitleForiPhone, 1);
            }
        }

        /// <summary>
        /// Adds the centred product to the basket and tracks the action with its carousel index.
        /// The analytics context is "Home - Christmas Order" only when segment 1 shows the seasonal
        /// list. It then refreshes the quantity control and button states straight from the basket
        /// controller, pending update included, without waiting for a basket event.
        /// </summary>
        public void AddButtonPressed()
        {
            ProductEntity productEntity = CurrentlySelectedProduct();
            List<ProductEntity> tableItems = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
            int productIndex = tableItems.FindIndex(item => item.ProductId == productEntity.ProductId);
            if (productEntity != null)
            {
                GroceryIOC.Resolve<IBasketController>().AddToBasket(productEntity);
                if (!string.IsNullOrEmpty(XmasShoppinglistID) && filterSegmentControl.SelectedSegment == 1)
                {
                    GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productEntity.ProductId, productIndex.ToString(), "scAdd", "Quantity", "Home - Christmas Order");
                }
                else
                {
                    GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productEntity.ProductId, productIndex.ToString(), "scAdd", "Quantity", "");
                }
                int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(productEntity.ProductId);
                quantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(productEntity.ProductId);
                bool isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(productEntity.ProductId);
                addAndRemoveComponentView.UpdateQuantity(quantity, productEntity.MaximumPurchaseQuantity, isUpdating, productEntity.IsAvailable);
                int basketIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productEntity.ProductId);
                if (basketIndex >= 0)
                {
                    BasketLineItemEntity basketItem = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(basketIndex);
                    addAndRemoveComponentView.SetAddButtonState(basketItem.IsAddEnabled);
                    addAndRemoveComponentView.SetRemoveButtonState(basketItem.IsDeleteEnabled);
                }
                else
                {
                    addAndRemoveComponentView.SetAddButtonState(productEntity.IsAddEnabled);
                    addAndRemoveComponentView.SetRemoveButtonState(productEntity.IsDeleteEnabled);
                }
                favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColorSelected();
            }
        }

        /// <summary>
        /// Tracks and removes the centred product; the panel updates when the basket controller
        /// raises its item events.
        /// </summary>
        public void RemoveButtonPressed()
        {
            ProductEntity productEntity = CurrentlySelectedProduct();
            List<ProductEntity> tableItems = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
            int productIndex = tableItems.FindIndex(item => item.ProductId == productEntity.ProductId);
            if (productEntity != null)
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productEntity.ProductId, productIndex.ToString(), "scRemove", "Quantity", "");
                GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(productEntity);
            }
        }

        /// <summary>
        /// Subscribed to BasketUpdated so the handler pairing in AddEventHandlers is complete; it
        /// takes no action.
        /// </summary>
        public void UpdateSlotDisplay(ActionResponse response)
        {
        }

        /// <summary>
        /// The response is ignored; an update error only refreshes the panel so it shows the
        /// basket's actual state again.
        /// </summary>
        public void AddItemToBasketError(ActionResponse response)
        {
            UpdateCarouselDisplay(string.Empty);
        }

        /// <summary>
        /// After a basket reset the panel is refreshed for whatever item is centred.
        /// </summary>
        public void BasketWasReset(ActionResponse response)
        {
            UpdateCarouselDisplay(null);
        }

        /// <summary>
        /// Any exception from refreshing the panel is caught and written to the console, so it does
        /// not leave this basket event handler.
        /// </summary>
        public void UpdateCarouselDisplay(string itemId)
        {
            try
            {
                UpdateCurrentItemData();
            }
            catch (Exception)
            {
                Console.WriteLine("******************** Exception");
            }
        }

        /// <summary>
        /// Outlets connected from the nib; ReleaseDesignerOutlets disposes them at the end of
        /// Dispose.
        /// </summary>
        [Outlet]
        UIImageView backgroundImageView { get; set; }

        [Outlet]
        UIImageView favouriteInfoDashView { get; set; }

        [Outlet]
        iCarousel favouritesCarouselView { get; set; }

        [Outlet]
        UIView favouritesInfoDashDataContainer { get; set; }

        [Outlet]
        UIView loadingView { get; set; }

        [Outlet]
        UIButton productDescriptionButton { get; set; }

        [Outlet]
        UIButton productOfferButton { get; set; }

        [Outlet]
        UILabel productPriceLabel { get; set; }

        [Outlet]
        UILabel productPricePerWeightLabel { get; set; }

        /// <summary>
        /// Disposes and clears each nib outlet that is still set. It runs last in Dispose because
        /// the earlier cleanup still uses loadingView.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (backgroundImageView != null)
            {
                backgroundImageView.Dispose();
                backgroundImageView = null;
            }
            if (favouriteInfoDashView != null)
            {
                favouriteInfoDashView.Dispose();
                favouriteInfoDashView = null;
            }
            if (favouritesCarouselView != null)
            {
                favouritesCarouselView.Dispose();
                favouritesCarouselView = null;
            }
            if (favouritesInfoDashDataContainer != null)
            {
                favouritesInfoDashDataContainer.Dispose();
                favouritesInfoDashDataContainer = null;
            }
            if (productDescriptionButton != null)
            {
                productDescriptionButton.Dispose();
                productDescriptionButton = null;
            }
            if (productOfferButton != null)
            {
                productOfferButton.Dispose();
                productOfferButton = null;
            }
            if (productPriceLabel != null)
            {
                productPriceLabel.Dispose();
                productPriceLabel = null;
            }
            if (productPricePerWeightLabel != null)
            {
                productPricePerWeightLabel.Dispose();
                productPricePerWeightLabel = null;
            }
            if (loadingView != null)
            {
                loadingView.Dispose();
                loadingView = null;
            }
        }
    }
}
