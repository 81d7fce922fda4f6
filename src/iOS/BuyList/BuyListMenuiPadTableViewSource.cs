/*
 * Feeds a single-section table from an IBuyListiPadTableView. That object supplies the row count
 * and titles, every row shows the same menu icon, and selection is reported back to it by row
 * index. Row behaviour differs between iPad, where the selection stays, and iPhone, where it is
 * cleared.
 */
using System;
using UIKit;
using Foundation;

using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class BuyListMenuiPadTableViewSource : UITableViewSource
    {
        private IBuyListiPadTableView tableViewDelegate;

        public BuyListMenuiPadTableViewSource(IBuyListiPadTableView theDelegate)
        {
            this.tableViewDelegate = theDelegate;
        }
        #region IDisposable implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.tableViewDelegate = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return this.tableViewDelegate.BuyListMenuCount();
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // Reuses cells by BuyListiPadCell.Key. Only a newly loaded cell is styled by
            // InitialiseCell; reused cells keep that styling and just get new text and icon.
            BuyListiPadCell cell = tableView.DequeueReusableCell(BuyListiPadCell.Key) as BuyListiPadCell;

            if (cell == null)
            {
                cell = UIViewExtensions.LoadViewFromNib((string)BuyListiPadCell.Key, tableView) as BuyListiPadCell;
                cell.InitialiseCell();
            }

            cell.SetAccessibilityId("buylists_listcell");

            string categoryName = tableViewDelegate.BuyListMenuWithIndex((int)indexPath.Row);
        
            cell.UpdateCell(categoryName, "Images/Icons/icon_seasonal_buy_list_menu.png");
            return cell;
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            // Every row uses the cell's shared static height.
            return BuyListiPadCell.CellHeight;
        }

        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            // The delegate is told in WillSelectRow, before the row becomes selected. Returning
            // indexPath lets the selection go ahead.
            this.tableViewDelegate.BuyListMenuSelectedWithIndex((int)indexPath.Row);
            return indexPath;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // On iPhone the highlight is removed so the row acts as a tap. On iPad it stays to
            // mark the current category.
            if (!iOSUtils.IsiPad)
            {
                tableView.DeselectRow(indexPath, true);
            }
        }
    }
}
