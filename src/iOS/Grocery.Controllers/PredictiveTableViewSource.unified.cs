/*
 * Fills a table with predictive search suggestions taken from the IPredictiveSearchController
 * resolved through GroceryIOC, and passes the chosen term to the delegate given to the
 * constructor. Row count, cell content and selection all read that controller's result sequence by
 * row index, so they depend on it holding the same results between calls. Row 0 is handled apart
 * from the rest: it shows no icon, keeps its text as is, and on selection only the text between
 * its first two double quotes is sent.
 */
using System;
using System.Linq;
using System.Globalization;

using Foundation;
using UIKit;
using NorleVio.Grocery.RestResults;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	public class PredictiveTableViewSource : UITableViewSource 
	{
		public interface IPredictiveDelegate
		{
			void PredictiveTermSelected(string predictiveTerm);
		}

		/// <summary>
		/// Receives every selected term, whatever the row.
		/// </summary>
		private IPredictiveDelegate sourceDelegate;

		public PredictiveTableViewSource (IPredictiveDelegate sourceDelegate)
		{
			this.sourceDelegate = sourceDelegate;
		}

        private readonly string predictiveResultCellId = "PredictiveResultCellId";

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			iPhoneSearchCell _cell = (iPhoneSearchCell)tableView.DequeueReusableCell (predictiveResultCellId);
			if (_cell == null) {
				_cell = new iPhoneSearchCell (new NSString(predictiveResultCellId));
			}

			_cell.SetAccessibilityId ("search_history_item");

            // ElementAt walks the result sequence again for each cell; the row must be below the
            // count that RowsInSection reported.
            PredictiveResultItem _item = GroceryIOC.Resolve<IPredictiveSearchController>().PredictiveSearchResults().ElementAt(indexPath.Row);

            UIImage _icon;
			// History entries and plain suggestions get different icons, but row 0 has none either
			// way.
			if (_item.IsHistoryItem) {
                if (indexPath.Row == 0) { _icon = null; }
				else { _icon = UIImage.FromBundle("Images/Search/search_histror_icon.png"); }
			} else {
                if (indexPath.Row == 0) { _icon = null; }
                else { _icon = UIImage.FromBundle("Images/Search/search_icon.png"); }
			}

            string term;
            // Rows after the first are title-cased in the current culture, so "green apples" shows
            // as "Green Apples"; row 0 keeps its own casing.
            if (indexPath.Row == 0) { term = _item.Term; }
            else { term = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_item.Term); }

            _cell.UpdateCell(_icon, term);
			return _cell;
		}

		public override nint RowsInSection (UITableView tableview, nint section)
		{
			var _predictiveSearchController = GroceryIOC.Resolve<IPredictiveSearchController> ();
			// A null result sequence gives an empty table rather than an exception.
			if (_predictiveSearchController.PredictiveSearchResults () != null) {
				return _predictiveSearchController.PredictiveSearchResults().Count();
			}
			else {
				return 0;
			}
		}

		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			return 44;
		}

		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			var _predictiveSearchController = GroceryIOC.Resolve<IPredictiveSearchController> ();
            if (indexPath.Row == 0)
            {
				/*If the selected term is the first item then the term typed must be searched for.
				The term typed is in the format applied as [term typed] for [term typed]
				so this is sent as just [term typed]*/
				var _item = _predictiveSearchController.PredictiveSearchResults().ElementAt(indexPath.Row);
				string searchTerm = _item.Term;
				// For the term "milk" for "milk" (with the quotes), the first quote is at 0, the
				// rest reads milk" for "milk", the next quote is at 4, and "milk" is sent. The
				// term needs at least two double quotes, or Substring throws
				// ArgumentOutOfRangeException.
				int _firstQuote =	searchTerm.IndexOf("\"");
				string _firstOccurrence = searchTerm.Substring (_firstQuote + 1);
				int _secondQuote = _firstOccurrence.IndexOf ("\"");
				string _searchTerm = _firstOccurrence.Substring (0, _secondQuote);
				sourceDelegate.PredictiveTermSelected (_searchTerm);
            }
            else
            {
				sourceDelegate.PredictiveTermSelected (_predictiveSearchController.PredictiveSearchResults().ElementAt(indexPath.Row).Term);
            }
            // Returning the same path lets the table go on to select the row.
            return indexPath;
		}
	}
}
