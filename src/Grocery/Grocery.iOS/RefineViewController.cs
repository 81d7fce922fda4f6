/*
 * Runs a screen where the user picks a sort order and toggles three product filters, and serves as
 * the delegate behind RefineTableViewSource. It keeps a working filter selection and sort order
 * apart from the values it started with, and recomputes filter availability from the FilterOption
 * after each filter change. Apply is enabled only while the working values differ from the
 * starting ones; pressing it shows a progress overlay and passes both values to the
 * IRefineViewController delegate. On iPad, a sort choice goes to the delegate at once instead of
 * waiting for Apply.
 */
using System;
using CoreGraphics;

using Common.Resources;
using Foundation;
using UIKit;
using NorleVio.Core.Common;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Galtatia.iOS.Core.Data;
using Galtatia.iOS.MVC;
using Galtatia.iOS.ServiceLayer;
using Galtatia.iOS.ServiceLayer.Routing;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    public partial class RefineViewController : GaltatiaModalViewController, RefineTableViewSource.IRefineTableViewSource, IRefineController
    {
        #region Private Properties

        GroceryProgressView progressView;
        /// <summary>
        /// Owner that receives sort and filter results and close requests.
        /// </summary>
        RefineViewController.IRefineViewController viewControllerDelegate;

        /// <summary>
        /// Guards ShowProgress so only one overlay is added, and removal happens only when one is
        /// showing.
        /// </summary>
        bool showingProgress = false;

        /// <summary>
        /// initialSortOrder is the baseline for the Apply state, currentSortOrder is the working
        /// choice, and lastSortOrder is the last order already sent to the delegate on iPad.
        /// </summary>
        SortOrder initialSortOrder;
        SortOrder currentSortOrder;
        SortOrder lastSortOrder;
        FilterOption filterOption;
        /// <summary>
        /// Working filter selection; the FilterOption's own CurrentSelectedState stays the baseline
        /// it is compared with.
        /// </summary>
        FilterSelectedState currentSelectedState;
        FilterAvailabilityOption currentAvailabilityOption;
        UIButton applyButton;
        UIButton clearAllButton;
        bool hideSortBy = false;

        #endregion

        #region Constructors

        public RefineViewController (IRefineViewController viewControllerDelegate, SortOrder sortOrder, IFilterOption filterOption, bool hideSortBy) : base ("RefineViewController", null)
        {
            this.hideSortBy = hideSortBy;
            this.viewControllerDelegate = viewControllerDelegate;

            initialSortOrder = sortOrder;
            currentSortOrder = sortOrder;
            lastSortOrder = sortOrder;
            // Precondition: the argument must be a FilterOption, since the next lines read this
            // field directly.
            this.filterOption = filterOption as FilterOption;
            // The working state is a separate object initialised from the option's current state;
            // Apply and CheckApplyState compare the two with Equals.
            currentSelectedState = new FilterSelectedState();
            currentSelectedState.Initialise(this.filterOption.CurrentSelectedState);
            currentAvailabilityOption = this.filterOption.AvailabilityForSelectedState(currentSelectedState);
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear (animated);

            // On phones in amend order mode, the amend bar is hidden while this screen shows and
            // restored in ViewWillDisappear.
            if(!iOSUtils.IsiPad)
            {
                if(GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
                {
                    AppDelegate.Instance().ShowAmendOrderBar(false);
                }
            }
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear (animated);

            if(!iOSUtils.IsiPad)
            {
                if(GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
                {
                    AppDelegate.Instance().ShowAmendOrderBar(true);
                }
            }
        }

        #endregion

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.Title = GroceryResources.RefineTitle;

            closeButton.TouchUpInside += HandleClosePressed;

            var buttonSize = new CGSize(115, 30);

            clearAllButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton(GroceryResources.ClearAllLabel, buttonSize);
            clearAllButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            clearAllButton.SetTitleColor(UIColorExtensions.GaltatiaBlue(), UIControlState.Normal);
            // Vertical position is chosen by the phone screen-size flag.
            clearAllButton.Frame = new CGRect(103, iOSUtils.UserInterfaceIsPhone5 ? 467 : 379, buttonSize.Width, buttonSize.Height);
            View.AddSubview(clearAllButton);
            clearAllButton.TouchUpInside += HandleClearAllPressed;
            // Starts disabled; CheckFilterState at the end of ViewDidLoad enables it if a filter
            // is already selected.
            clearAllButton.Enabled = false;

            applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Apply_Button, new CGSize(65, 30));
            applyButton.TouchUpInside += HandleApplyPressed;
            SetRightButton(applyButton);

            // Must run after applyButton is created, since it writes applyButton.Enabled.
            CheckApplyState();
            AddAccessibilityIDs();

            refineTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            refineTableView.SeparatorColor = UIColor.Red;
            // The table source holds this controller as its delegate; Dispose detaches the source
            // again.
            refineTableView.Source = new RefineTableViewSource(this, hideSortBy);
            CheckFilterState();
        }

        private void AddAccessibilityIDs()
        {
            applyButton.SetAccessibilityId("header_apply_btn");
            clearAllButton.SetAccessibilityId("clear_all_filters");
        }

        private void HandleApplyPressed(object sender, EventArgs args)
        {
            // Does nothing when neither the filters nor the sort differ from their starting
            // values; otherwise the overlay stays up until ShowProgress(false) is called.
            if (!currentSelectedState.Equals(filterOption.CurrentSelectedState) || currentSortOrder != initialSortOrder)
            {
                ShowProgress(true);
                viewControllerDelegate.SortOrderFilterUpdated(currentSortOrder, currentSelectedState);
            }
        }

        private void HandleClosePressed(object sender, EventArgs e)
        {
            viewControllerDelegate.ClosingRefineViewController();
        }

        private void HandleClearAllPressed(object sender, EventArgs e)
        {
            // A new FilterSelectedState serves as the cleared state; the clear is tracked on every
            // press, but the table is reloaded only when the working selection differs from it.
            FilterSelectedState filterSelectedState = new FilterSelectedState();
            GroceryIOC.Resolve<IAnalyticsController>().TrackClearAllFilters();

            if (!currentSelectedState.Equals(filterSelectedState))
            {
                currentSelectedState = filterSelectedState;
                currentAvailabilityOption = filterOption.AvailabilityForSelectedState(currentSelectedState);

                refineTableView.ReloadData();
                CheckFilterState();
            }
        }

        #region Sort Methods

        /// <summary>
        /// Maps a sort order to its row in section 0, with unknown values falling back to row 0;
        /// SortOrderForIndex is the reverse, so the row order must change in both and in the table
        /// source's accessibility ids.
        /// </summary>
        static int IndexForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Relevence:
                    return 0;

                case SortOrder.PriceAsc:
                    return 1;

                case SortOrder.PriceDesc:
                    return 2;

                case SortOrder.AtoZ:
                    return 3;

                case SortOrder.ZtoA:
                    return 4;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Out-of-range indices such as 7 or -1 map to Relevence.
        /// </summary>
        static SortOrder SortOrderForIndex(int index)
        {
            switch (index)
            {
                case 1:
                    return SortOrder.PriceAsc;

                case 2:
                    return SortOrder.PriceDesc;

                case 3:
                    return SortOrder.AtoZ;

                case 4:
                    return SortOrder.ZtoA;

                case 0:
                default:
                    return SortOrder.Relevence;
            }
        }

        /// <summary>
        /// Row titles for section 0; an unknown order gets the default label.
        /// </summary>
        static string TextForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Relevence:
                    return GroceryResources.Avocado_Default;

                case SortOrder.PriceAsc:
                    return GroceryResources.Avocado_Low_to_High;

                case SortOrder.PriceDesc:
                    return GroceryResources.Avocado_High_to_Low;

                case SortOrder.AtoZ:
                    return GroceryResources.Avocado_A_t0_Z;

                case SortOrder.ZtoA:
                    return GroceryResources.Avocado_Z_to_A;

                default:
                    return GroceryResources.Avocado_Default;
            }
        }

        #endregion

        #region RefineTableViewSource.IRefineTableViewSource

        public int CurrentSelectedIndex()
        {
            return IndexForSortOrder(currentSortOrder);
        }

        /// <summary>
        /// Tracks the tapped title, stores the new order and reloads the table. On iPad the order
        /// goes to the delegate straight away, but only when it differs from lastSortOrder, so
        /// tapping the same row twice sends it once; on phones only the Apply state is refreshed.
        /// </summary>
        public void SelectIndex(int index)
        {
            AnalyticsManager.Instance().TrackSortApplied(SortTitleForIndex(index));
            currentSortOrder = SortOrderForIndex(index);
            refineTableView.ReloadData();
            if (iOSUtils.IsiPad)
            {
                if (currentSortOrder != lastSortOrder)
                {
                    lastSortOrder = currentSortOrder;
                    viewControllerDelegate.SortOrderUpdated(currentSortOrder);
                }
            }
            else
                CheckApplyState();
        }

        public string SortTitleForIndex(int index)
        {
            return TextForSortOrder(SortOrderForIndex(index));
        }

        /// <summary>
        /// Apply is disabled only when the working selection Equals the option's current state and
        /// the sort still equals initialSortOrder; a change to either enables it.
        /// </summary>
        void CheckApplyState()
        {
            bool applyEnabled = true;

            if (currentSelectedState.Equals(filterOption.CurrentSelectedState) && currentSortOrder == initialSortOrder)
            {
                applyEnabled = false;
            }

            applyButton.Enabled = applyEnabled;
        }

        /// <summary>
        /// Changes only the working order and the table; lastSortOrder is left alone, so a later
        /// iPad tap on this same order is still sent if lastSortOrder differs.
        /// </summary>
        public void SetSortOrder(SortOrder sortOrder)
        {
            currentSortOrder = sortOrder;

            refineTableView.ReloadData();
        }

        /// <summary>
        /// Resets both orders without reloading the table or refreshing the Apply state.
        /// </summary>
        public void ResetSortOrder()
        {
            lastSortOrder = SortOrder.Relevence;
            currentSortOrder = SortOrder.Relevence;
        }

        #endregion

        #region RefineTableViewSource.IRefineTableViewSource

        /// <summary>
        /// Filter rows are 0 special offer, 1 new product and 2 favourite;
        /// FilterAvailabilityForIndex, ToggleIndex, FilterTitleForIndex and the analytics labels
        /// use the same index order.
        /// </summary>
        public bool FilterSelectedForIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return currentSelectedState.SpecialOffer;
                case 1:
                    return currentSelectedState.NewProduct;
                case 2:
                    return currentSelectedState.Favourite;
                default:
                    return false;
            }
        }

        public FilterAvailability FilterAvailabilityForIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return currentAvailabilityOption.SpecialOfferAvailability;
                case 1:
                    return currentAvailabilityOption.NewProductAvailability;
                case 2:
                    return currentAvailabilityOption.FavouriteAvailability;
                default:
                    // Indices outside 0 to 2 get a new default FilterAvailability.
                    return new FilterAvailability();
            }
        }

        public void ToggleIndex(int index)
        {
            // Taps on filters that are not available are ignored, with no toggle, tracking or
            // reload.
            if (FilterAvailabilityForIndex(index).Available)
            {
                switch (index)
                {
                    case 0:
                        currentSelectedState.SpecialOffer = !currentSelectedState.SpecialOffer;
                        break;
                    case 1:
                        currentSelectedState.NewProduct = !currentSelectedState.NewProduct;
                        break;
                    case 2:
                        currentSelectedState.Favourite = !currentSelectedState.Favourite;
                        break;
                    default:
                        // An available index outside 0 to 2 returns here before tracking or
                        // reloading.
                        return;
                }
                GroceryIOC.Resolve<IAnalyticsController>().TrackFilterApplied(OmnitureFilterTitleForIndex(index));
               
                // Availability is computed from the whole selection, so it is refreshed after each
                // toggle before the table reloads.
                currentAvailabilityOption = filterOption.AvailabilityForSelectedState(currentSelectedState);
                refineTableView.ReloadData();
                CheckFilterState();
            }

        }

        public string FilterTitleForIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return GroceryResources.Avocado_Special_offers;
                case 1:
                    return GroceryResources.Avocado_New_products;
                case 2:
                    return GroceryResources.Favourites_Title;
                default:
                    return GroceryResources.Avocado_Default;
            }
        }

        /// <summary>
        /// Fixed labels for analytics; unlike FilterTitleForIndex they are not resource strings, so
        /// they stay the same in every language.
        /// </summary>
        private string OmnitureFilterTitleForIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "Offers";
                case 1:
                    return "New Products";
                case 2:
                    return "Favourites";
                default:
                    return "All";
            }
        }

        /// <summary>
        /// Clear All is enabled when at least one of the three filters is on, and the Apply state
        /// is then refreshed, so every filter change updates both buttons.
        /// </summary>
        void CheckFilterState()
        {

            bool clearAllEnabled = true;

            if (!currentSelectedState.Favourite && !currentSelectedState.NewProduct && !currentSelectedState.SpecialOffer)
            {
                clearAllEnabled = false;
            }

            clearAllButton.Enabled = clearAllEnabled;

            CheckApplyState();
        }

        #endregion

        #region IRefineController

        public UIViewController ViewController()
        {
            return this;
        }

        /// <summary>
        /// Repeat calls with the same value do nothing, because of showingProgress. The overlay
        /// covers the view plus the navigation bar height, so a NavigationController is required,
        /// and Apply is disabled while it shows. Hiding removes and disposes the overlay and
        /// re-enables Apply without rechecking for changes.
        /// </summary>
        public void ShowProgress(bool show)
        {
            if (show)
            {
                if (!showingProgress)
                {
                    progressView = (GroceryProgressView)UIViewExtensions.LoadViewFromNib("GroceryProgressView", null);

                    CGRect newFrame = new CGRect(View.Frame.Left, 0, View.Frame.Width, View.Frame.Height + NavigationController.NavigationBar.Frame.Height);
                    progressView.Frame = newFrame;
                    progressView.Initialise(string.Empty, string.Empty, false);
                    View.AddSubview(progressView);
                    progressView.ShowProgress(true);
                    showingProgress = true;
                    applyButton.Enabled = false;
                }
            }
            else
            {
                if (showingProgress)
                {
                    progressView.ShowProgress(false);
                    progressView.RemoveFromSuperview();
                    progressView.Dispose();
                    progressView = null;
                    showingProgress = false;
                    applyButton.Enabled = true;
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the source drops the table's reference to it, and with it the source's
                // reference back to this controller.
                refineTableView.Source = null;
            }

            base.Dispose(disposing);
        }

        #region Refine Controller Delegate

        /// <summary>
        /// Callbacks to the owner: here SortOrderUpdated comes from iPad sort taps,
        /// SortOrderFilterUpdated from Apply, and ClosingRefineViewController from the close
        /// button.
        /// </summary>
        public interface IRefineViewController
        {
            void SortOrderUpdated(SortOrder sortOrder);
            void FilterUpdated(IFilterSelectedState selectedState);
            void SortOrderFilterUpdated(SortOrder sortOrder, IFilterSelectedState selectedState);
            void ClosingRefineViewController();
        }

        #endregion
    }
}
