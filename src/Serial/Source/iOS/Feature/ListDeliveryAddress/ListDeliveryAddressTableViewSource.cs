/*
 * Renders the delivery-address list for a table view, with one row per address from the delegate
 * and, after them, one "add new address" row. Row count, row content and selection handling all
 * read the address list and its count through the delegate. The row whose entry has
 * SelectedForCustomer "Y" is drawn highlighted and remembered. Taps are forwarded to the
 * delegate's SelectedIndexpath once the highlight has been moved.
 */
using System;
using UIKit;
using Grocery.Common;
using CoreGraphics;
using Galtatia.iOS.UI;
using Grocery.Resources;
using Foundation;

namespace Grocery.iOS
{
	public class ListDeliveryAddressTableViewSource : UITableViewSource
	{
		/// <summary>
		/// Every query goes through this reference, so it must be set while the table is drawing or
		/// taking taps.
		/// </summary>
		IListDeliveryAddressDelegate deliveryAddressDelegate;
		/// <summary>
		/// Set only by GetCell when it draws the row marked "Y". It stays null until that row has
		/// been drawn.
		/// </summary>
		NSIndexPath currentSelectedIndexPath = null;

		public ListDeliveryAddressTableViewSource(IListDeliveryAddressDelegate sourceDelegate)
		{
			deliveryAddressDelegate = sourceDelegate;
		}

		/// <summary>
		/// Dropping the delegate on dispose stops the source from holding the view controller.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				deliveryAddressDelegate = null;
			}
			base.Dispose(disposing);
		}

		public override UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
		{
			UITableViewCell cell;
			// A row index equal to the address count is one past the last address, which is where
			// the add-address row sits.
			if (indexPath.Row == deliveryAddressDelegate.DeliveryAddressListCount())
			{
				cell = new UITableViewCell(UITableViewCellStyle.Default, "AddnewAddress");
			}
			else
			{
				cell = new UITableViewCell(UITableViewCellStyle.Default, "ListDeliveryAddess");
			}
			// Draws a 1-point divider at y 43, the full table width, and lets it stretch when the
			// width changes.
			UIImageView line = new UIImageView(new CGRect(0, 43, tableView.Frame.Width, 1));
			line.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
			line.BackgroundColor = UIColorExtensions.CreateColor(213,213,213);
			cell.AddSubview(line);
			// The row check comes first so the list is never indexed at the add-address position.
			if (indexPath.Row != deliveryAddressDelegate.DeliveryAddressListCount() && deliveryAddressDelegate.DeliveryAddressList()[indexPath.Row].SelectedForCustomer == "Y")
			{
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
				cell.SelectionStyle = UITableViewCellSelectionStyle.None;
				cell.TextLabel.BackgroundColor = UIColor.Clear;
				cell.BackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (20, 1, 20, 1)));
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaRed();
				// Remembers this row so RowSelected can restore its default look when another row
				// is tapped.
				currentSelectedIndexPath = indexPath;
			}
			else
			{
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
				// Non-current rows show the red subnav image only while selected or highlighted,
				// through SelectedBackgroundView.
				cell.SelectionStyle = UITableViewCellSelectionStyle.Blue;
				cell.TextLabel.BackgroundColor = UIColor.Clear;
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
				cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaRed();
				cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (20, 1, 20, 1)));
			}

			string identifierString = "";
			if(indexPath.Row != deliveryAddressDelegate.DeliveryAddressListCount())
			{
				// For example, an entry with Nickname "Home" and Postcode "AB1 2CD" shows as
				// "Home, AB1 2CD".
				cell.TextLabel.Text = deliveryAddressDelegate.DeliveryAddressList()[indexPath.Row].Nickname+", "+deliveryAddressDelegate.DeliveryAddressList()[indexPath.Row].Postcode;
				identifierString = "address_info";
			}
			else
			{
				cell.ImageView.Image = UIImage.FromBundle ("Images/BookASlot/+_icon.png");
				cell.TextLabel.Text =  GroceryResources.ADD_NEW_ADDRESS;
				identifierString = "add_new_address";
			}
			cell.SetAccessibilityId(identifierString);
			return cell;
		}

		public override void Scrolled (UIScrollView scrollView)
		{
			deliveryAddressDelegate.Scrolled();
		}

		/// <summary>
		/// While the list is null no rows are shown. In click-and-collect mode the add-address row
		/// is left out.
		/// </summary>
		public override nint RowsInSection(UITableView tableview, nint section)
		{
			if(deliveryAddressDelegate.DeliveryAddressList() != null)
			{
				if(!deliveryAddressDelegate.IsClickAndCollectChangeAddress())
				{
					return deliveryAddressDelegate.DeliveryAddressListCount() + 1;
				}
				else
				{
					return deliveryAddressDelegate.DeliveryAddressListCount();
				}
			}
			return 0;
		}

		/// <summary>
		/// RowSelected does not update currentSelectedIndexPath, so it keeps the row last marked by
		/// GetCell. Tapping that row again does nothing.
		/// </summary>
		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			if(indexPath.Row == deliveryAddressDelegate.DeliveryAddressListCount())
			{
				deliveryAddressDelegate.SelectedIndexpath(indexPath.Row);
			}
			//Condition added as crash was occurring when currentSelectedIndexPath was null.
			else if(currentSelectedIndexPath == null  || (currentSelectedIndexPath.Row != indexPath.Row) )
			{
				tableView.CellAt (indexPath).BackgroundView = new UIImageView (UIImage.FromBundle ("Images/BookASlot/panel_onstate.png"));
				tableView.CellAt (indexPath).TextLabel.TextColor = UIColorExtensions.GaltatiaRed();
				// CellAt returns null for rows that are off screen, so the previous row is
				// restyled only when it is visible.
				if(currentSelectedIndexPath != null && tableView.CellAt(currentSelectedIndexPath)!=null)
				{
					tableView.CellAt (currentSelectedIndexPath).BackgroundView = new UIImageView (UIImage.FromBundle ("Images/BookASlot/panel_default.png"));
					tableView.CellAt (currentSelectedIndexPath).TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
				}
				deliveryAddressDelegate.SelectedIndexpath(indexPath.Row);
			}
		}
	}
}
