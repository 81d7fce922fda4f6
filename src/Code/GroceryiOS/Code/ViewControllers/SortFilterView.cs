/*
 * Shows a title and a refine button above a product list and relays refine results to an owning
 * delegate. Initialise must be called once the outlets are loaded: it stores the delegate, styles
 * the title and builds the button in code. Pressing the button asks the delegate for the current
 * sort and filter, gets a refine controller from the factory with this view as its callback
 * target, and shows it modally. Refine callbacks are forwarded to the delegate. Provider results
 * close the modal or hide its progress only while a refine controller is held.
 */
using System;

using Foundation;
using UIKit;

using NorleVio.Core.Common;
using NorleVio.Clubcard.Core.Entities;
using Galtatia.iOS.UI;
using Galtatia.iOS.Analytics;

using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register("SortFilterView")]
    public class SortFilterView : UIView, RefineViewController.IRefineViewController
    {
        /// <summary>
        /// Set as soon as the refine panel is opened, whether or not anything is then applied. Only
        /// ResetSortFilterState clears it.
        /// </summary>
        private bool isSortFilterApplied = false;

        /// <summary>
        /// Passed to the factory on the next button press. Setting it does not change a refine
        /// panel that is already open.
        /// </summary>
        private bool isSortHidden = false;

        public string Title
        {
            set
            {
                titleLabel.Text = value;
            }
        }

        public interface ISortFilterView
        {
            SortOrder CurrentSortOption();

            IFilterOption CurrentFilterOption();

            void SelectedFiltersUpdated(IFilterSelectedState selectedState);

            void SortOptionUpdated(SortOrder sortOrder);
            void SortFilterOptionUpdated(SortOrder sortOrder, IFilterSelectedState selectedState);

            void CancelUpdatingRequests();

            void ToggleEditMode(object sender, EventArgs e);
        }
        private ISortFilterView sortFilterDelegate;
        /// <summary>
        /// Non-null only while a refine panel opened from this view is showing. Once it is cleared,
        /// provider results are ignored.
        /// </summary>
        private IRefineController refineController;

        [Outlet]
        private UIButton filterButton { get; set; }

        [Outlet]
        private UIButton sortButton { get; set; }

        [Outlet]
        private UILabel titleLabel { get; set; }

        public bool SortFilterApplied()
        {
            return isSortFilterApplied;
        }

        public void ResetSortFilterState()
        {
            isSortFilterApplied = false;
        }

        public SortFilterView(IntPtr handle)
            : base(handle)
        {
        }

        public void Initialise(ISortFilterView sortFilterDelegate)
        {
            this.sortFilterDelegate = sortFilterDelegate;

            // Configure the title label.
            titleLabel.Font = UIFontExtensions.GaltatiaBoldFont(19.0f);
            titleLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour();

            // The button is 25 points wider than the title text in 14 point medium font and 30
            // points high. It sits 5 points in from the right edge and 7 from the top. For
            // example, 60 point text gives an 85 by 30 button at x equal to the bounds width minus
            // 90.
            string buttonText = GroceryResources.RefineTitle;
            // Button size should dynamically resize according to the text.
            NSString text = new NSString(buttonText);
            CoreGraphics.CGSize size = text.StringSize(UIFontExtensions.HelveticaNeueMediumFont(14.0f));
            CoreGraphics.CGSize buttonSize = new CoreGraphics.CGSize(size.Width + 25.0f, 30.0f);

            // This replaces whatever the filterButton outlet held with a button built in code.
            filterButton = GaltatiaButtonExtensions.GaltatiaGreyButton(buttonText, buttonSize);
            filterButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
            filterButton.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(this.Bounds.Width - buttonSize.Width - 5, 7), buttonSize);
            AddSubview(filterButton);

            filterButton.TouchUpInside += HandleFilterPressed;

            SizeTitleLabel();
            AddAccessibilityIDs();
        }

        /// <summary>
        /// The title stretches to 5 points left of the button. For example, a title at x 10 and a
        /// button at x 230 gives a width of 215. With the button hidden, the title takes the view's
        /// full frame width. Run this again whenever the button's frame or hidden state changes.
        /// </summary>
        private void SizeTitleLabel()
        {
            nfloat width = filterButton.Frame.X - titleLabel.Frame.X - 5;
            if(filterButton.Hidden)
            {
                width = this.Frame.Width;
            }

            titleLabel.Frame = new CoreGraphics.CGRect(titleLabel.Frame.X, titleLabel.Frame.Y, width, titleLabel.Frame.Height);
        }

        public void FilterUpdated(IFilterSelectedState selectedState)
        {
            sortFilterDelegate.SelectedFiltersUpdated(selectedState);
        }

        public void SortOrderUpdated(SortOrder sortOrder)
        {
            sortFilterDelegate.SortOptionUpdated(sortOrder);
        }

        public void SortOrderFilterUpdated(SortOrder sortOrder, IFilterSelectedState selectedState)
        {
            sortFilterDelegate.SortFilterOptionUpdated(sortOrder, selectedState);
        }

        /// <summary>
        /// The panel is going away, so the reference is dropped and the delegate cancels any
        /// request still running for it.
        /// </summary>
        public void ClosingRefineViewController()
        {
            refineController = null;
            sortFilterDelegate.CancelUpdatingRequests();
        }

        /// <summary>
        /// Closes the modal only if this view still holds the refine controller. The reference is
        /// then cleared, so a second result does nothing.
        /// </summary>
        public void ProviderResultSuccess()
        {
            if (refineController != null)
            {
                refineController = null;
                GaltatiaAppDelegate.Instance().CloseModalViewController(false);
            }
        }

        /// <summary>
        /// On failure the panel stays open and only its progress overlay is hidden.
        /// </summary>
        public void ProviderResultError()
        {
            if (refineController != null)
            {
                refineController.ShowProgress(false);
            }
        }

        public void ClosingFilterViewController()
        {
            refineController = null;
            sortFilterDelegate.CancelUpdatingRequests();
        }

        /// <summary>
        /// The title is resized afterwards so that it fills the space the button leaves.
        /// </summary>
        public void HideSortFilter(Boolean hide)
        {
            filterButton.Hidden = hide;
            SizeTitleLabel();
        }

        public void HideSortByButton()
        {
            isSortHidden = true;
        }

        public void DisableSortFilterButtons()
        {
            filterButton.Enabled = false;
        }

        public void EnableSortFilterButtons()
        {
            filterButton.Enabled = true;
        }

        private void AddAccessibilityIDs()
        {
            titleLabel.SetAccessibilityId("title_label");
            filterButton.SetAccessibilityId("filter_by");
        }

        #region Action Handlers

        private void HandleFilterPressed(object sender, EventArgs e)
        {
            this.isSortFilterApplied = true;
            SortOrder sortOrder = sortFilterDelegate.CurrentSortOption();
            IFilterOption filterOption = sortFilterDelegate.CurrentFilterOption();
            refineController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().RefineViewController(this, sortOrder, filterOption, isSortHidden);
            AppDelegate.Instance().ShowModalViewController(refineController.ViewController(), true, false);
        }

        private void HandleSortPressed(object sender, EventArgs e)
        {
        }

        #endregion

        private void ReleaseDesignerOutlets()
        {
            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (sortButton != null)
            {
                sortButton.Dispose();
                sortButton = null;
            }

            if (filterButton != null)
            {
                filterButton.Dispose();
                filterButton = null;
            }
        }
    }
}
