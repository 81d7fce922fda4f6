/*
 * Shows a modal list of five sort orders and reports the chosen order to a delegate. It tracks
 * three values: the order it opened with, the order currently ticked, and the last order sent out.
 * On iPad each new row selection goes to the delegate at once and is logged to analytics. On
 * iPhone the choice waits for Apply, which is enabled only when the choice differs from the
 * opening order. The table source calls back into the index and title methods, which convert
 * between rows 0 to 4 and SortOrder values.
 */
using System;

using Foundation;
using UIKit;

using NorleVio.Core.Common;
using Galtatia.iOS.UI;

using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    [Register ("SortViewController")]
    public class SortViewController : GaltatiaModalViewController, SortTableViewSource.ISortTableViewSource
    {
        public interface ISortViewController
        {
            void SortOrderUpdated(SortOrder sortOrder);
        }

        private ISortViewController viewControllerDelegate;

        /// <summary>
        /// The order at open. Apply enabling and ExecuteSortAction compare against it, and nothing
        /// in this class changes it.
        /// </summary>
        private SortOrder initialSortOrder;

        private SortOrder currentSortOrder;

        /// <summary>
        /// The last order reported live on iPad, so reselecting the same row does not notify the
        /// delegate twice.
        /// </summary>
        private SortOrder lastSortOrder;

        private UIButton applyButton;

        [Outlet]
        private UITableView sortOptionTableView { get; set; }

        public SortViewController(ISortViewController viewControllerDelegate, SortOrder sortOrder)
            : base ("SortViewController", null)
        {
            this.viewControllerDelegate = viewControllerDelegate;
            this.initialSortOrder = sortOrder;
            this.lastSortOrder = sortOrder;
            this.currentSortOrder = sortOrder;
        }        

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // Hide AmendOrderBar if in amend order mode and on iPhone (will display below this VC, i.e. filter panel so we need to remove it)
            if (!iOSUtils.IsiPad && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(false);
            }

            // The reload makes the ticked row match currentSortOrder, including changes made
            // through SetSortOrder before the view appeared.
            sortOptionTableView.ReloadData();
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);

            // Show AmendOrderBar if in amend order mode and on iPhone (Must be showed again since it will be hiding behind subsequent VC)
            if (!iOSUtils.IsiPad && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(true);
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.Title = GroceryResources.Avocado_Sort_by_Title;

            applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton("Apply", new CoreGraphics.CGSize(65, 30));
            applyButton.TouchUpInside += HandleApplyPressed;
            SetRightButton(applyButton);

            sortOptionTableView.Source = new SortTableViewSource(this);

            CheckApplyState();

            // On iPad the table does not scroll, and the preferred content size is set to the size
            // of the table's only section.
            if (iOSUtils.IsiPad)
            {
                sortOptionTableView.ScrollEnabled = false;
                this.PreferredContentSize = sortOptionTableView.RectForSection(0).Size;
            }

            AddAccessibilityIDs();
        }

        private void AddAccessibilityIDs()
        {
            applyButton.SetAccessibilityId("header_apply_btn");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                viewControllerDelegate = null;
                sortOptionTableView.Source = null;
            }

            base.Dispose(disposing);
        }

        protected virtual void HandleNetworkAvailabilityUpated(bool available)
        {
            if (!available)
            {
                ShowErrorPanelWithMessage(GroceryResources.NETWORK_UNAVAILABLE, true);
            }
            else
            {
                HideErrorPanel(true);
            }
        }

        #region Action Handlers

        /// <summary>
        /// The modal is closed straight away on both devices. On iPad the order is sent before the
        /// close. On iPhone it is sent when a TaskTimer created with 100 fires, after the close
        /// call has been made.
        /// </summary>
        private void HandleApplyPressed(object sender, EventArgs args)
        {
            if (iOSUtils.IsiPad)
            {
                ExecuteSortAction();
            }
            else
            {
                TaskTimer taskTimer = new TaskTimer(100);
                taskTimer.TimerEvent +=HandleTimerEvent;
                taskTimer.Start();
            }

            AppDelegate.Instance().CloseModalViewController(false);
        }

        private void HandleTimerEvent(object sender, System.EventArgs e)
        {
            ExecuteSortAction();
        }

        #endregion

        #region View Logic

        /// <summary>
        /// Reports only when the order differs from the opening one, so pressing Apply without a
        /// change sends nothing.
        /// </summary>
        private void ExecuteSortAction()
        {
            if (this.currentSortOrder != initialSortOrder)
            {
                this.viewControllerDelegate.SortOrderUpdated(this.currentSortOrder);
            }
        }

        /// <summary>
        /// Inverse of SortOrderForIndex for the five known orders. For example, NameAscending maps
        /// to row 3 and row 3 maps back to NameAscending. Any other value falls back to row 0.
        /// </summary>
        private static int IndexForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Default:
                    return 0;
                case SortOrder.PriceAscending:
                    return 1;
                case SortOrder.PriceDescending:
                    return 2;
                case SortOrder.NameAscending:
                    return 3;
                case SortOrder.NameDescending:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Row 0 and any index outside 1 to 4 give SortOrder.Default.
        /// </summary>
        private static SortOrder SortOrderForIndex(int index)
        {
            switch (index)
            {
                case 1:
                    return SortOrder.PriceAscending;
                case 2:
                    return SortOrder.PriceDescending;
                case 3:
                    return SortOrder.NameAscending;
                case 4:
                    return SortOrder.NameDescending;

                default:
                    return SortOrder.Default;
            }
        }

        private static string TextForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Default:
                    return GroceryResources.Avocado_Default;
                case SortOrder.PriceAscending:
                    return GroceryResources.Avocado_Low_to_High;
                case SortOrder.PriceDescending:
                    return GroceryResources.Avocado_High_to_Low;
                case SortOrder.NameAscending:
                    return GroceryResources.Avocado_A_t0_Z;
                case SortOrder.NameDescending:
                    return GroceryResources.Avocado_Z_to_A;
                default:
                    return GroceryResources.Avocado_Default;
            }
        }

        #endregion

        #region ISortTableViewSource

        public int CurrentSelectedIndex()
        {
            return IndexForSortOrder(currentSortOrder);
        }

        /// <summary>
        /// The table source calls this before the row is selected. The table reloads so the tick
        /// moves. Then iPad sends the change at once, while iPhone only refreshes the Apply button.
        /// </summary>
        public void SelectIndex(int index)
        {
            this.currentSortOrder = SortOrderForIndex(index);
            this.sortOptionTableView.ReloadData();

            // update the selection live if it is the tablet
            if (iOSUtils.IsiPad)
            {
                if (currentSortOrder != lastSortOrder)
                {
                    lastSortOrder = currentSortOrder;
                    this.viewControllerDelegate.SortOrderUpdated(this.currentSortOrder);
                    // Track anayltics
                    GroceryIOC.Resolve<IAnalyticsController>().TrackSortApplied(TitleForIndex(index));
                }
               
            }
            else
            {
               CheckApplyState();
            }
        }

        /// <summary>
        /// Goes through SortOrderForIndex, so rows outside 0 to 4 get the default title.
        /// </summary>
        public string TitleForIndex(int index)
        {
            return SortViewController.TextForSortOrder(SortViewController.SortOrderForIndex(index));
        }

        #endregion

        private void CheckApplyState()
        {
            applyButton.Enabled = this.currentSortOrder != this.initialSortOrder;
        }

        /// <summary>
        /// Changes only the ticked order. initialSortOrder and lastSortOrder keep their values, and
        /// the delegate is not told.
        /// </summary>
        public void SetSortOrder(SortOrder sortOrder)
        {
            this.currentSortOrder = sortOrder;
            this.sortOptionTableView.ReloadData();
        }

        /// <summary>
        /// Sets both tracked orders to default without reloading the table or touching
        /// initialSortOrder. The tick therefore moves only on the next reload, such as the one in
        /// ViewWillAppear.
        /// </summary>
        public void ResetSortOrder()
        {
            lastSortOrder = SortOrder.Default;
            currentSortOrder = SortOrder.Default;
        }

        private void ReleaseDesignerOutlets()
        {
            if (sortOptionTableView != null)
            {
                sortOptionTableView.Dispose();
                sortOptionTableView = null;
            }
        }
    }
}
