/*
 * Lists the registering user's house list, taken from the app delegate's RegisterUser, as one
 * address text per row in a single section. A tap copies that entry into RegisterUser.StreetInfo
 * and then calls the delegate's AddressSelected. The source holds no data of its own, so the row
 * count and each cell read the shared list at the time they are asked.
 */
using System;
using Foundation;
using UIKit;
using NorleVio.Grocery.Entity;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The addresses of the registering user's postcode (RegisterUser.HouseList), one a row; selecting one makes it
	/// the user's StreetInfo and tells the delegate (AddressChooseController).
	/// </summary>
	public class AddressChooseTableSource : UITableViewSource
	{
		#region Members

		private const string CellIdentifier = "addressCell";

		private IAddressChooseDelegate addressChooseDelegate;

		#endregion

		#region Constructor

		public AddressChooseTableSource(IAddressChooseDelegate addressChooseDelegate)
		{
			this.addressChooseDelegate = addressChooseDelegate;
		}

		#endregion

		#region UITableViewSource

		public override nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			// An empty list gives an empty table, and this count must match the list that GetCell
			// and RowSelected index into.
			return GaltatiaAppDelegate.Instance().RegisterUser.HouseList.Count;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			UITableViewCell cell = tableView.DequeueReusableCell(CellIdentifier);
			if (cell == null)
			{
				// Font and colour are set only when a new cell is made; a reused cell keeps them
				// and only gets new text.
				cell = new UITableViewCell(UITableViewCellStyle.Default, CellIdentifier);
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueFont(16f);
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			}

			TextValueEntity address = GaltatiaAppDelegate.Instance().RegisterUser.HouseList[indexPath.Row];
			cell.TextLabel.Text = address.Text;

			return cell;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			// The entry is stored before the delegate is told, so the delegate can already read
			// the choice.
			GaltatiaAppDelegate.Instance().RegisterUser.StreetInfo = GaltatiaAppDelegate.Instance().RegisterUser.HouseList[indexPath.Row];
			addressChooseDelegate.AddressSelected();
		}

		#endregion
	}
}
