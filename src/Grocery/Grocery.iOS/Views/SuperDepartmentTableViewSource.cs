/*
 * Lists the delegate's ranges by name in a plain table and reports the tapped row index back to
 * the delegate.
 */
using System;
using NorleVio.Grocery.Entity.Tactical;
using Foundation;
using UIKit;

namespace Grocery.iOS
{
    public class SuperDepartmentTableViewSource : UITableViewSource
    {
        ISuperDepartmentTableViewSourceDelegate theSourceDelegate;

        public SuperDepartmentTableViewSource(ISuperDepartmentTableViewSourceDelegate sourceDelegate)
        {
            theSourceDelegate = sourceDelegate;
        }

        /// <summary>
        /// Reads RangeList again for each cell and uses the row index directly as the list index.
        /// </summary>
        public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath){

            UITableViewCell cell = tableView.DequeueReusableCell("SuperDepartmentCell");
            if (cell == null) {
                cell = new UITableViewCell (UITableViewCellStyle.Default, "SuperDepartmentCell");
            }
            string name = theSourceDelegate.RangeList () [indexPath.Row].Name;
            cell.TextLabel.Text = name;

            return cell;
        }

        /// <summary>
        /// A null list gives an empty table.
        /// </summary>
        public override nint RowsInSection (UITableView tableview, nint section){
            if (theSourceDelegate.RangeList () != null) {
                return theSourceDelegate.RangeList().Count;
            }
            return 0;

        }

        /// <summary>
        /// Reports the selection before the row is highlighted; RowSelected then deselects it with
        /// animation, so rows do not stay selected.
        /// </summary>
        public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
        {
            theSourceDelegate.RangeSelected (indexPath.Row);
            return indexPath;
        }

        public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow (indexPath, true);
        }
    }
}
