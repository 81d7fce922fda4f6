using System;
using Foundation;
using UIKit;

namespace Grocery.iOS
{
    /// <summary>
    /// GroceryLazyLoadTableViewSource is override the method WillDisplay of UITableViewSource
    /// and this will cause the GroceryLazyLoadTableViewSource invokes SendNextPageRequest when the last cell is displaying in TableView
    /// </summary>
    public class GroceryLazyLoadTableViewSource : UITableViewSource
    {
        IGroceryLazyLoadTableViewSourceDelegate sourceDelegate;
        bool isLazyLoadingRequired;

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public GroceryLazyLoadTableViewSource() {
        }

        /// <summary>
        /// constructor with paramaters
        /// </summary>
        /// <param name="delegateParm">  of type IGroceryLazyLoadTableViewSourceDelegate. 
        /// This is used to call SendNextPageRequest and GetTableDataCount methods</param>
        /// <param name="lazyLoadingRequired"> boolean to determine LazyLoading </param>
        public GroceryLazyLoadTableViewSource(IGroceryLazyLoadTableViewSourceDelegate delegateParm, bool lazyLoadingRequired)
        {
            this.sourceDelegate = delegateParm;
            this.isLazyLoadingRequired = lazyLoadingRequired;
        }

        /// <summary>
        ///  This method is overridden from the UITableViewSource
        /// and the call is triggered by the iOS when the cell is displaying in the TableView
        /// </summary>
        /// <param name="tableView"> instance of class UITableView </param>
        /// <param name="cell"> UITableViewCell instace</param>
        /// <param name="indexPath">Instance of NSIndexPath</param>
        public override void WillDisplay (UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
            int count = sourceDelegate.GetTableDataCount ();

            // Fires only when the last data row (count - 1) is displayed. It fires again each time
            // that row comes back on screen, so the delegate has to cope with repeated requests.
            if ((count - 1) == indexPath.Row) {
                if (isLazyLoadingRequired) {
                    sourceDelegate.SendNextPageRequest ();
                }
            }
        }

        /// <summary>
        /// The base supplies no cells or rows; subclasses override both.
        /// </summary>
        public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
        {
            return null;
        }

        public override nint RowsInSection (UITableView tableview, nint section)
        {
            return 0;
        }

    }
}
