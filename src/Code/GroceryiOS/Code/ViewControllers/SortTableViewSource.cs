/*
 * Table source for a fixed five-row sort list that holds no selection state of its own. Selection,
 * titles and the current choice all come from its delegate. It also acts as the delegate of each
 * cell and forwards the cells' questions to that same delegate.
 */
using System;

using Foundation;
using UIKit;


using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class SortTableViewSource : UITableViewSource, SortOptionCell.ISortSubOptionCell
    {
        public interface ISortTableViewSource
        {
            int CurrentSelectedIndex();
            void SelectIndex(int index);

            string TitleForIndex(int index);
        }

        private ISortTableViewSource sourceDelegate;

        private const string SortCellId = "SortCellId";
        const string SortCellNibName = "SortOptionCell";

        /// <summary>
        /// Rows 0 to 4 match default, price low to high, price high to low, name A to Z and name Z
        /// to A, the order used by SortViewController's index mapping.
        /// </summary>
        private const int NumberOfRows = 5;
        
        public SortTableViewSource (ISortTableViewSource sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return NumberOfRows;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // Reused cells are dequeued by identifier. A new cell is loaded from its nib and wired
            // to this source only when it is created.
            SortOptionCell cell = tableView.DequeueReusableCell(SortCellId) as SortOptionCell;
            if (cell == null)
            {
                cell = UIViewExtensions.LoadViewFromNib(SortCellNibName, tableView) as SortOptionCell;
                cell.Initialise(this);
            }

            switch (indexPath.Row)
            {
                case 0:
                    cell.SetAccessibilityId("default_btn");
                    break;
                case 1:
                    cell.SetAccessibilityId("lowtohigh_btn");
                    break;
                case 2:
                    cell.SetAccessibilityId("hightolow_btn");
                    break;
                case 3:
                    cell.SetAccessibilityId("atoz_btn");
                    break;
                case 4:
                    cell.SetAccessibilityId("ztoa_btn");
                    break;
            }

            cell.UpdateCell(indexPath.Row);

            return cell;
        }

        /// <summary>
        /// Notifies the delegate before the row is selected. It returns the same path so that the
        /// table still selects that row.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            sourceDelegate.SelectIndex(indexPath.Row);
            return indexPath;
        }

        #region ISortOptionCell

        public int CurrentSelectedIndex()
        {
            return sourceDelegate.CurrentSelectedIndex();
        }

        public string TitleForIndex(int index)
        {
            return sourceDelegate.TitleForIndex(index);
        }

        #endregion
    }
}
