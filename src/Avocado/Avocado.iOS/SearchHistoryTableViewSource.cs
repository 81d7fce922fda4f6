/*
 * Feeds a UITableView with the user's search history, reading the terms on every call from the
 * ISearchHistoryController resolved through GroceryIOC instead of keeping its own copy. Each row
 * shows a history term in title case next to a fixed icon. Picking a row passes the stored term to
 * the ISearchHistoryDelegate given at construction. On iPad only, section 0 gets a 34-point header
 * with a clear-all button that calls the delegate's ClearHistory. Row count and cell contents
 * index the same controller sequence, so they agree only while that sequence stays unchanged
 * between calls.
 */
using System;
using UIKit;
using Grocery.Resources;
using Grocery.Common;
using System.Linq;
using System.Globalization;
using Galtatia.iOS.UI;
using CoreGraphics;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public class SearchHistoryTableViewSource : UITableViewSource
    {
        /// <summary>
        /// Created on the first iPad header request and reused for every later header, so its
        /// TouchUpInside handler is attached once.
        /// </summary>
        private UIButton clearHistoryButton;
        private ISearchHistoryDelegate sourceDelegate;

        /// <summary>
        /// Guards the one-time setup of clearHistoryButton in GetViewForHeader.
        /// </summary>
        private bool buttonInitialised = false;

        readonly string searchHistoryCellId = "searchHistoryCellId";

        public SearchHistoryTableViewSource(ISearchHistoryDelegate sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

        public override UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            // The cast assumes any cell dequeued under this identifier is an iPhoneSearchCell; a
            // null result falls through to creating one below.
            var cell = (iPhoneSearchCell)tableView.DequeueReusableCell(searchHistoryCellId);

            if (cell == null)
            {
                cell = new iPhoneSearchCell(new Foundation.NSString(searchHistoryCellId));
            }

            cell.SetAccessibilityId("search_history_item");
            var icon = UIImage.FromBundle("Images/Search/search_histror_icon.png");
            // The row index maps straight to a position in the controller's sequence, matching the
            // count given by RowsInSection.
            var historyTerm = GroceryIOC.Resolve<ISearchHistoryController>().SearchHistoryItems().ElementAt(indexPath.Row);
            // Title casing follows the current culture, so "green apples" shows as "Green Apples";
            // the stored term itself is unchanged.
            var searchHistoryTerm = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(historyTerm.SearchTerm);
            cell.UpdateCell(icon, searchHistoryTerm);

            return cell;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            var searchHistoryController = GroceryIOC.Resolve<ISearchHistoryController>();

            // A null sequence gives zero rows instead of throwing on Count.
            if (searchHistoryController.SearchHistoryItems() != null)
            {
                return searchHistoryController.SearchHistoryItems().Count();
            }
            else
            {
                return 0;
            }
        }

        public override nfloat GetHeightForRow(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            return 44;
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            // Phones get no header: height 0 here and null from GetViewForHeader.
            if (iOSUtils.IsiPad)
            {
                if (section == 0)
                {
                    return 34;
                }
            }

            return 0;
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            if (iOSUtils.IsiPad)
            {
                if (section == 0)
                {
                    TableViewHeaderView tableViewHeader = new TableViewHeaderView(GroceryResources.AVOCADO_SEARCH_HISTORY_HEADER, UIColorExtensions.GaltatiaDarkGrey(),
                                                                                  new CGSize(378, 34));
                    tableViewHeader.Initialise();

                    // Each new header view receives the same button instance, because AddSubview
                    // moves a view out of any earlier superview.
                    if (!buttonInitialised)
                    {
                        clearHistoryButton = new UIButton(UIButtonType.Custom);
                        // At x 300 with width 64 inside the 378-point header, the button ends 14
                        // points short of the right edge.
                        clearHistoryButton.Frame = new CGRect(300, 0, 64, 30);
                        clearHistoryButton.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
                        clearHistoryButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
                        clearHistoryButton.TouchUpInside += new EventHandler(HandleTouchUpInside);
                        clearHistoryButton.SetTitle(GroceryResources.ClearAllLabel, UIControlState.Normal);
                        clearHistoryButton.SetAccessibilityId("clear_searches_text");

                        buttonInitialised = true;
                    }

                    tableViewHeader.AddSubview(clearHistoryButton);

                    tableViewHeader.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

                    return tableViewHeader;
                }
            }

            return null;
        }

        void HandleTouchUpInside(object sender, EventArgs e)
        {
            sourceDelegate.ClearHistory();
        }

        /// <summary>
        /// The delegate gets the raw term, not the title-cased one shown in the cell, before the
        /// selection happens. Returning indexPath lets the selection go ahead.
        /// </summary>
        public override Foundation.NSIndexPath WillSelectRow(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            var searchHistoryController = GroceryIOC.Resolve<ISearchHistoryController>();
            sourceDelegate.HistoryTermSelected(searchHistoryController.SearchHistoryItems().ElementAt(indexPath.Row).SearchTerm);

            return indexPath;
        }

        /// <summary>
        /// Implemented by the owner of this source to react to a chosen term and to the clear-all
        /// button.
        /// </summary>
        public interface ISearchHistoryDelegate
        {
            void HistoryTermSelected(string historyTerm);
            void ClearHistory();
        }
    }
}
