/*
 * Presents a modal panel of three on/off product filters (special offer, new product, favourite)
 * and passes the chosen combination back to a delegate. The controller edits its own
 * FilterSelectedState and keeps the one in the supplied FilterOption as the baseline. The table
 * source reads and toggles the working state through the index methods below. Every change
 * recomputes which filters are available, reloads the table and re-runs CheckFilterState. Apply
 * shows a progress overlay and calls FilterUpdated, and the overlay stays until something calls
 * ShowProgress(false).
 */
using System;

using Foundation;
using UIKit;

using NorleVio.Core.Common;

using Galtatia.iOS.UI;

using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("FilterViewController")]
    public class FilterViewController : GaltatiaModalViewController, FilterTableViewSource.IFilterTableViewSource
    {
        /// <summary>
        /// Callbacks to the owner. FilterUpdated receives the working state when Apply is pressed
        /// after a change. ClosingFilterViewController fires from the close button.
        /// </summary>
        public interface IFilterViewController
        {
            void FilterUpdated(FilterSelectedState selectedState);
            void ClosingFilterViewController();
        }

        private GroceryProgressView progressView;
        /// <summary>
        /// Guards ShowProgress so that repeated show or hide calls add or remove the overlay only
        /// once.
        /// </summary>
        private bool showingProgress = false;

        private IFilterViewController viewControllerDelegate;

        private FilterOption filterOption;

        /// <summary>
        /// Working instance changed by the toggles and by Clear all.
        /// filterOption.CurrentSelectedState is the baseline it is compared against.
        /// </summary>
        private FilterSelectedState currentSelectedState;

        /// <summary>
        /// Availability of each filter for the working state. It is recomputed after every change
        /// so that the rows and ToggleIndex see current values.
        /// </summary>
        private FilterAvailabilityOption currentAvailabilityOption;

        /// <summary>
        /// Built in code in ViewDidLoad rather than bound from the nib, so it is null until then.
        /// </summary>
        private UIButton applyButton;

        [Outlet]
        private UIButton clearAllButton { get; set; }

        [Outlet]
        private UITableView filterOptionTableView { get; set; }

        [Outlet]
        private UILabel headerLabel { get; set; }
        
        /// <summary>
        /// A new FilterSelectedState is seeded through Initialise from the option's current state.
        /// The panel therefore opens showing the filters already in force, and the comparisons in
        /// CheckFilterState start out equal.
        /// </summary>
        public FilterViewController(IFilterViewController viewControllerDelegate, FilterOption filterOption)
            : base ("FilterViewController", null)
        {
            this.viewControllerDelegate = viewControllerDelegate;
            this.filterOption = filterOption;
            this.currentSelectedState = new FilterSelectedState();

            currentSelectedState.Initialise(filterOption.CurrentSelectedState);

            this.currentAvailabilityOption = filterOption.AvailabilityForSelectedState(currentSelectedState);
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // Hide AmendOrderBar if in amend order mode (will display below this VC, i.e. filter panel so we need to remove it)
            if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(false);
            }
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);

            // Show AmendOrderBar if in amend order mode (Must be showed again since it will be hiding behind subsequent VC)
            if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(true);
            }
        }

        /// <summary>
        /// Drops the delegate and detaches the table source, which was built with this controller
        /// as its delegate. This happens before the base class releases the native objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                viewControllerDelegate = null;
                filterOptionTableView.Source = null;
            }

            base.Dispose(disposing);            
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // closeButton comes from the base modal controller. Pressing it only notifies the
            // delegate, which is left to dismiss the panel.
            closeButton.TouchUpInside += HandleClosePressed;

			this.Title = GroceryResources.Avocado_Filter_by_Title;

            headerLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16.0f);
            headerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            headerLabel.Text = GroceryResources.Avocado_Filter_by_Section_Header;

            // Apply must exist before CheckFilterState runs below, because that method sets its
            // Enabled state.
            applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton("Apply", new CoreGraphics.CGSize(65, 30));
            applyButton.TouchUpInside += HandleApplyPressed;
            SetRightButton(applyButton);

            filterOptionTableView.Source = new FilterTableViewSource(this);

            clearAllButton.TouchUpInside += HandleClearAllPressed;

            // the default button state will be disabled so check
            // this in case it should be enabled
            CheckFilterState();

            AddAccessibilityIDs();
        }

        private void AddAccessibilityIDs()
        {
            applyButton.SetAccessibilityId("header_apply_btn");
            clearAllButton.SetAccessibilityId("clear_all_filters");
        }

        #region Logic

        private void HandleClosePressed(object sender, EventArgs e)
        {
              viewControllerDelegate.ClosingFilterViewController();
        }

        /// <summary>
        /// Analytics records every Clear all press. The state is replaced and the table reloaded
        /// only when something was selected, and a freshly constructed FilterSelectedState serves
        /// as the empty state for the comparison.
        /// </summary>
        private void HandleClearAllPressed(object sender, EventArgs e)
        {
			FilterSelectedState clearedState = new FilterSelectedState();
			GroceryIOC.Resolve<IAnalyticsController>().TrackClearAllFilters();

            if (!this.currentSelectedState.Equals(clearedState))
            {
                this.currentSelectedState = clearedState;
                this.currentAvailabilityOption = this.filterOption.AvailabilityForSelectedState(this.currentSelectedState);
                this.filterOptionTableView.ReloadData();
                CheckFilterState();
            }
        }

        /// <summary>
        /// Does nothing when the working state equals the option's current state. Otherwise it
        /// blocks Apply behind the progress overlay while the delegate runs the update.
        /// </summary>
        private void HandleApplyPressed(object sender, EventArgs args)
        {
            if (!this.currentSelectedState.Equals(this.filterOption.CurrentSelectedState))
            {
                ShowProgress(true);
                this.viewControllerDelegate.FilterUpdated(this.currentSelectedState);
            }            
        }

        /// <summary>
        /// Public so the owner can hide the overlay once its update finishes. Showing loads the
        /// progress view from its nib, adds it over this view and disables Apply. Hiding removes
        /// and disposes the view and re-enables Apply.
        /// </summary>
        public void ShowProgress(bool show)
        {
            if (show)
            {
                if (!showingProgress)
                {
                    // Initialise and add progress view, limited to banner to avoid blocking nav bar for cancel button etc...
                    this.progressView = (GroceryProgressView)(UIViewExtensions.LoadViewFromNib("GroceryProgressView", null));
                    // The overlay starts at the top of this view and is as tall as the view plus
                    // the navigation bar. For example, a 600 point view under a 44 point bar gives
                    // a 644 point overlay. This requires the controller to sit inside a navigation
                    // controller.
                    CoreGraphics.CGRect viewFrame = new CoreGraphics.CGRect(this.View.Frame.Left, 0, this.View.Frame.Width,
                                                                            this.View.Frame.Height + this.NavigationController.NavigationBar.Frame.Height);
                    this.progressView.Frame = viewFrame;
                    this.progressView.Initialise(string.Empty, string.Empty, false);

                    this.View.AddSubview(this.progressView);
                    this.progressView.ShowProgress(true);
                    this.showingProgress = true;
                    this.applyButton.Enabled = false;
                }
            }
            else
            {
                if (showingProgress)
                {
                    this.progressView.ShowProgress(false);
                    this.progressView.RemoveFromSuperview();
                    this.progressView.Dispose();
                    this.progressView = null;
                    this.showingProgress = false;
                    this.applyButton.Enabled = true;
                }
            }
        }

        #endregion

        #region IFilterTableViewSource

        /// <summary>
        /// Indices 0, 1 and 2 stand for special offer, new product and favourite in this method and
        /// the next three, so the four must stay in step. Any other index reads as unselected here.
        /// </summary>
        public bool FilterSelectedForIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return this.currentSelectedState.SpecialOffer;
                case 1:
                    return this.currentSelectedState.NewProduct;
                case 2:
                    return this.currentSelectedState.Favourite;
                default:
                    return false;
            }
        }

        /// <summary>
        /// An index outside 0 to 2 gets a freshly constructed FilterAvailability.
        /// </summary>
        public FilterAvailability FilterAvailabilityForIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return this.currentAvailabilityOption.SpecialOfferAvailability;
                case 1:
                    return this.currentAvailabilityOption.NewProductAvailability;
                case 2:
                    return this.currentAvailabilityOption.FavouriteAvailability;
                default:
                    return new FilterAvailability();
            }
        }

        /// <summary>
        /// Only an available filter can be flipped. After the flip, analytics logs the row title,
        /// availability is recomputed for the new combination, and the table reloads so every row
        /// reflects it.
        /// </summary>
        public void ToggleIndex(int index)
        {
			if (FilterAvailabilityForIndex(index).Available)
			{
	            switch (index)
	            {
	                case 0:
	                    this.currentSelectedState.SpecialOffer = !this.currentSelectedState.SpecialOffer;
						break;
	                case 1:
	                    this.currentSelectedState.NewProduct = !this.currentSelectedState.NewProduct;
						break;
	                case 2:
	                    this.currentSelectedState.Favourite = !this.currentSelectedState.Favourite;
	                    break;
	                // For an unknown index the method returns before any tracking, reload or
	                // button update.
	                default:
	                    return;
	            }

				GroceryIOC.Resolve<IAnalyticsController>().TrackFilterAttributeOptions(TitleForIndex(index));
                
				this.currentAvailabilityOption = this.filterOption.AvailabilityForSelectedState(this.currentSelectedState);
                this.filterOptionTableView.ReloadData();

                CheckFilterState();
			}
        }

        public string TitleForIndex(int index)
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

        #endregion

        /// <summary>
        /// Runs after every change to the working state and once in ViewDidLoad. Apply is enabled
        /// only when the working state differs from the baseline. Clear all is enabled only while
        /// at least one of the three filters is on.
        /// </summary>
        private void CheckFilterState()
        {
            bool applyState = true;
            bool clearAllState = true;

            // if you have the same state as the original, then disable the apply button
            if (currentSelectedState.Equals(filterOption.CurrentSelectedState))
            {
                applyState = false;
            }

            // enable or disable the clear all button depending on
            if (currentSelectedState.Favourite == false &&
                currentSelectedState.NewProduct == false &&
                currentSelectedState.SpecialOffer == false)
            {
                // Analytics is told the options are cleared each time this finds nothing selected,
                // including on first load with no filters active.
                GroceryIOC.Resolve<IAnalyticsController>().ClearFilterOptions();
                clearAllState = false;
            }

            applyButton.Enabled = applyState;
            clearAllButton.Enabled = clearAllState;
        }

        /// <summary>
        /// Disposes each nib-bound view that is still set and clears its reference.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (clearAllButton != null)
            {
                clearAllButton.Dispose();
                clearAllButton = null;
            }

            if (filterOptionTableView != null)
            {
                filterOptionTableView.Dispose();
                filterOptionTableView = null;
            }

            if (headerLabel != null)
            {
                headerLabel.Dispose();
                headerLabel = null;
            }
        }

    }
}
