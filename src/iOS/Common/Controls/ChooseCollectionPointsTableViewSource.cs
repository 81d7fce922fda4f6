/*
 * Lists collection points from a delegate in one section with a fixed header, showing each point's
 * name and distance. The table shows at most ten rows. Tapping a row asks the delegate to push the
 * slots for that row index, and the row is then deselected.
 */
using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;
using Foundation;
using Grocery.Resources;
using Galtatia.iOS.UI;
using UIKit;
using Grocery.Common;

namespace Grocery.iOS
{
    public class ChooseCollectionPointsTableViewSource : UITableViewSource
    {
        /// <summary>
        /// Upper limit on visible rows. Longer lists show only their first ten entries.
        /// </summary>
        private const int TotalRows = 10;
        private const float RowHeight = 44;
        private const float HeaderViewHeight = 34;

        /// <summary>
        /// Supplies the list and handles navigation. The list is read again for every count and
        /// cell, so it must stay the same between calls.
        /// </summary>
        private IChooseCollectionPointSourceDelegate theSourceDelegate;

        public ChooseCollectionPointsTableViewSource(IChooseCollectionPointSourceDelegate theSourceDelegate)
        {
            this.theSourceDelegate = theSourceDelegate;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        /// <summary>
        /// Caps the count at TotalRows: 14 points give 10 rows and 3 points give 3. Row indices
        /// therefore stay within the list.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            int rowCount = theSourceDelegate.CollectionPointList().Count;

            if (rowCount > TotalRows)
            {
                rowCount = TotalRows;
            }
            
            return rowCount;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            UITableViewCell cell = tableView.DequeueReusableCell("CollectionPointCell");

            if (cell == null)
            {
                // Subtitle style gives the cell a DetailTextLabel, which holds the distance.
                cell = new UITableViewCell(UITableViewCellStyle.Subtitle, "CollectionPointCell");
            }

            // Styling is reapplied on every call, covering reused cells too, and fresh image views
            // are created each time.
            cell.AccessoryView = new UIImageView(UIImage.FromBundle("Images/Dashboard/blue_arrow.png"));

            cell.BackgroundView = new UIImageView(UIImage.FromBundle("Images/Search/nav_panel_default.png"));

            cell.SelectedBackgroundView = new UIImageView(UIImage.FromBundle("Images/ShopNavigation/shop_nav_panel_onstate.png"));

            cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();

            cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();

            cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);

            cell.DetailTextLabel.TextColor = UIColorExtensions.GaltatiaGrey();

            cell.DetailTextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaGrey();

            cell.DetailTextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);

            List<CollectionPointEntity> rows = theSourceDelegate.CollectionPointList();

            cell.TextLabel.Text = rows[indexPath.Row].Name;
            cell.DetailTextLabel.Text = rows[indexPath.Row].Distance;
            cell.SetAccessibilityId("collection_point");
            return cell;
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return RowHeight;
        }

        /// <summary>
        /// Asks the delegate to navigate before the selection happens. Returning indexPath lets the
        /// selection go ahead so RowSelected can clear it.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            theSourceDelegate.PushCollectionSlots(indexPath.Row);
            return indexPath;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            // Animated deselection stops the row staying highlighted after navigation.
            tableView.DeselectRow(indexPath, true);
        }

        public override nfloat GetHeightForHeader (UITableView tableView, nint section)
        {
            return HeaderViewHeight;
        }

        public override UIView GetViewForHeader (UITableView tableView, nint section)
        {
            // Builds a new header view on every call. Its height comes from GetHeightForHeader,
            // which returns 34.
            TableViewHeaderView headerView = new TableViewHeaderView(GroceryResources.Avocado_Collection_Points_Header);

            headerView.Initialise();

            return headerView;
        }
       
    }
}
