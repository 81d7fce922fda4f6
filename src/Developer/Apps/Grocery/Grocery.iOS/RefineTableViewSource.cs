/*
 * Drives a two-section table: section 0 lists five sort options and section 1 lists three filter
 * options. Every data question is passed on to the IRefineTableViewSource delegate given at
 * construction, which owns all sort and filter state. The source itself keeps only that delegate
 * and the hideSortBy flag. Sort cells call back into this object through ISortSubOptionCell, which
 * relays to the same delegate, while filter cells are handed the delegate directly. A tap calls
 * SelectIndex or ToggleIndex on the delegate before UIKit selects the row.
 */
using System;
using UIKit;
using Foundation;


using Grocery.Common;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public class RefineTableViewSource : UITableViewSource, SortOptionCell.ISortSubOptionCell
    {
        #region Private constants

        /// <summary>
        /// Row height shared by every sort row and by each filter row whose availability is
        /// applicable; header heights are set separately in GetHeightForHeader.
        /// </summary>
        private const float AvailableHeight = 44f;

        #endregion

        #region Private Constants

        const string SortCellId = "SortCellId";
        const string SortCellNibName = "SortOptionCell";
        const string FilterCellId = "FilterCellId";
        /// <summary>
        /// Must match the row cases handled in GetCell (0 to 4); a row beyond those would get no
        /// accessibility id.
        /// </summary>
        const int NumberOfRows = 5;

        #endregion

        #region Private members

        IRefineTableViewSource sourceDelegate;
        /// <summary>
        /// When true, section 0 reports zero rows and a zero-height header, so the sort part
        /// collapses while the filters stay visible.
        /// </summary>
        bool hideSortBy = false;

        #endregion

        #region Constructors

        public RefineTableViewSource(IRefineTableViewSource sourceDelegate, bool hideSortBy)
        {
            this.sourceDelegate = sourceDelegate;
            this.hideSortBy = hideSortBy;
        }

        #endregion


        #region UITableViewDataSource & UITableViewDelegate

        public override nint NumberOfSections(UITableView tableView)
        {
            return 2;
        }

        /// <summary>
        /// Section 0 gives NumberOfRows sort rows, or 0 when hideSortBy is set; any other section
        /// gives 3 filter rows, matching the filter indices 0 to 2 the delegate handles.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            if (section == 0)
            {
                if(hideSortBy)
                {
                    return 0;
                }

                return NumberOfRows;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// A cell is reused by identifier or else loaded from its nib; only freshly loaded cells
        /// are initialised, so Initialise runs once per cell instance and reused cells keep their
        /// earlier wiring.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            if (indexPath.Section == 0)
            {
                SortOptionCell sortOptionCell = tableView.DequeueReusableCell(SortCellId) as SortOptionCell;
                if (sortOptionCell == null)
                {
                    sortOptionCell = UIViewExtensions.LoadViewFromNib(SortCellNibName, tableView) as SortOptionCell;
                    // Sort cells get this source as their ISortSubOptionCell, so their
                    // CurrentSelectedIndex and TitleForIndex calls reach the delegate through the
                    // two relay methods further down.
                    sortOptionCell.Initialise(this);
                }

                // The accessibility id is set on every call because a reused cell may last have
                // shown a different row.
                switch (indexPath.Row)
                {
                    case 0:
                        sortOptionCell.SetAccessibilityId("default_btn");
                        break;
                    case 1:
                        sortOptionCell.SetAccessibilityId("lowtohigh_btn");
                        break;
                    case 2:
                        sortOptionCell.SetAccessibilityId("hightolow_btn");
                        break;
                    case 3:
                        sortOptionCell.SetAccessibilityId("atoz_btn");
                        break;
                    case 4:
                        sortOptionCell.SetAccessibilityId("ztoa_btn");
                        break;
                }

                sortOptionCell.UpdateCell(indexPath.Row);

                return sortOptionCell;
            }
            else
            {
                FilterOptionCell filterOptionCell = tableView.DequeueReusableCell(FilterCellId) as FilterOptionCell;
                if (filterOptionCell == null)
                {
                    filterOptionCell = UIViewExtensions.LoadViewFromNib("FilterOptionCell", tableView) as FilterOptionCell;
                    // Filter cells are given the delegate itself, not this source. Clipping
                    // matters because GetHeightForRow can return 0 for a filter row; without it
                    // the cell's content could draw outside a zero-height row.
                    filterOptionCell.Initialise(sourceDelegate);
                    filterOptionCell.ClipsToBounds = true;
                }

                filterOptionCell.SetAccessibilityId("title");
                filterOptionCell.UpdateCell(indexPath.Row);

                return filterOptionCell;
            }
        }

        /// <summary>
        /// Routes the tap by section: sort rows set the chosen sort index and filter rows flip that
        /// filter. Returning indexPath unchanged lets the selection go ahead.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == 0)
            {
                sourceDelegate.SelectIndex(indexPath.Row);
            }
            else
            {
                sourceDelegate.ToggleIndex(indexPath.Row);
            }
            return indexPath;
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == 0)
            {
                return AvailableHeight;
            }
            else
            {
                // A filter row collapses to 0 when its availability reports Applicable as false;
                // otherwise it gets the same 44-point height as a sort row.
                var filterAvailablity = sourceDelegate.FilterAvailabilityForIndex(indexPath.Row);
                if (filterAvailablity.Applicable)
                {
                    return AvailableHeight;
                }

                return 0;
            }
        }
        #endregion


        #region UITableViewDelegate

        /// <summary>
        /// Headers are 34 points, except the sort header, which drops to 0 when hideSortBy is set,
        /// matching the zero rows in that section.
        /// </summary>
        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            if(hideSortBy && section == 0)
            {
                return 0.0f;
            }
            return 34.0f;
        }

        /// <summary>
        /// A new header view is built on every call rather than reused; section 0 gets the sort
        /// label and any other section gets the filter label.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            string title = string.Empty;

            if (section == 0)
            {
                title = Grocery.Resources.GroceryResources.SortHeaderLabel;
            }
            else
            {
                title = Grocery.Resources.GroceryResources.FilterHeaderLabel;
            }

            TableViewHeaderView headerView = new TableViewHeaderView(title);
            headerView.Initialise();
            return headerView;
        }

        #endregion

        #region SortOptionCell.ISortSubOptionCell

        /// <summary>
        /// Both ISortSubOptionCell members simply relay to the delegate, so sort cells never hold
        /// sort state themselves.
        /// </summary>
        public int CurrentSelectedIndex()
        {
            return sourceDelegate.CurrentSelectedIndex();
        }

        public string TitleForIndex(int index)
        {
            return sourceDelegate.SortTitleForIndex(index);
        }

        #endregion

        #region Source Delegate

        /// <summary>
        /// What the table source needs from its owner: sort methods take section 0 row indices and
        /// filter methods take section 1 row indices.
        /// </summary>
        public interface IRefineTableViewSource
        {
            int CurrentSelectedIndex();
            void SelectIndex(int index);
            string SortTitleForIndex(int index);
            string FilterTitleForIndex(int index);
            bool FilterSelectedForIndex(int index);
            FilterAvailability FilterAvailabilityForIndex(int index);
            void ToggleIndex(int index);
        }

        #endregion
    }
}
