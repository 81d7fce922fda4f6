/*
 * Feeds a table from the item list of an IAddNewAddressDelegate. RowsInSection and GetCell both
 * read GetItemList on every call, so the list the delegate returns has to keep the same count
 * between those calls. A tapped row is handed back to the delegate as its row index through
 * DidSelectItemIndex.
 */
using System;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.UI;
using NorleVio.Grocery.Entity;
using Foundation;

namespace Grocery.iOS
{
	public class HouseNameTableViewSource : UITableViewSource
	{
        private IAddNewAddressDelegate newAddressDelegate;

		public HouseNameTableViewSource (IAddNewAddressDelegate newAddressDelegate)
		{
            this.newAddressDelegate = newAddressDelegate;
		}

		public override UITableViewCell GetCell (UITableView tableView, Foundation.NSIndexPath indexPath)
		{
			// Cells are reused under "addresscell". The font, highlight colour, selected
			// background and separator are only added when a new cell is built, so a reused cell
			// keeps them.
			UITableViewCell cell = tableView.DequeueReusableCell("addresscell");
			if(cell == null)
			{
				cell = new UITableViewCell(UITableViewCellStyle.Default, "addresscell");
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueFont(16);
				cell.SelectionStyle = UITableViewCellSelectionStyle.Blue;
				cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaRed();

                cell.SelectedBackgroundView = new UIImageView(UIImage.FromBundle("Galtatia.UI/General/subnav_background.png")
                        .CreateResizableImage(new UIEdgeInsets(20, 1, 20, 1)));

				// A 1-point line at y 43 spans the table width and stretches with it, so on a
				// 44-point row it draws the bottom edge.
				UIImageView separatorView = new UIImageView(new CGRect(0,43,tableView.Frame.Width,1));
				separatorView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
				separatorView.BackgroundColor = UIColorExtensions.CreateColor(213f,213f,213f);
				cell.AddSubview(separatorView);	
			}

            cell.SetAccessibilityId("spinnerTarget");
			cell.TextLabel.Text = this.newAddressDelegate.GetItemList()[indexPath.Row].Text;

			return cell;
		}

		public override nint RowsInSection (UITableView tableview, nint section)
		{
			return this.newAddressDelegate.GetItemList().Count;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
            this.newAddressDelegate.DidSelectItemIndex(indexPath.Row);
		}
	}
}
