/*
 * Supplies the rows of the My orders table in two sections, pending orders and then previous
 * orders. It reads both lists from the delegate on every call rather than caching them, so counts,
 * cells and taps always match the delegate's current lists. Pending-order cells carry Change order
 * and Cancel buttons. These buttons keep their row in Tag and report it back to the delegate as a
 * section-0 index path. Row taps, button taps and scroll offsets all go to the delegate, which
 * pushes the screens and does the work.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
	/// <summary>
	/// The My orders list (MyOrdersViewController): the pending orders first, each with Change order and Cancel
	/// buttons, then the previous orders. Selecting an order opens it; scrolling is passed on to the delegate.
	/// </summary>
	public class MyOrdersTableViewSource : UITableViewSource
	{
		#region Constants

		/// <summary>
		/// Section 0 holds the pending orders. Every check compares against this value only, so any
		/// other section number is treated as previous orders.
		/// </summary>
		private const int PendingOrdersSection = 0;

		private const string PendingOrdersHeaderText = "Pending orders";
		private const string PendingOrderCellIdentifier = "PendingOrderCell";
		private const string PreviousOrderPanelImage = "Images/Favourites/last_order_individual_panel.png";
		private const string PreviousOrderBottomPanelImage = "Images/Favourites/last_order_bottom_panel.png";

		private const float HeaderHeight = 33f;
		private const float PendingOrderViewHeight = 130f;
		/// <summary>
		/// 130 for the PendingOrderView plus 40 for the buttons placed directly below it comes to
		/// 170. That leaves 10 points of space under the buttons.
		/// </summary>
		private const float PendingOrderRowHeight = 180f;
		private const float PreviousOrderRowHeight = 61f;

		#endregion

		#region Members

		private IMyOrdersTableViewSourceDelegate myOrdersDelegate;
		/// <summary>
		/// The content offset from the last Scrolled call, starting at 0. It lets the delegate
		/// compare each new offset with the one before it.
		/// </summary>
		private nfloat lastOffset = 0;

		#endregion

		#region Constructor

		public MyOrdersTableViewSource(IMyOrdersTableViewSourceDelegate myOrdersDelegate)
		{
			this.myOrdersDelegate = myOrdersDelegate;
		}

		#endregion

		#region UITableViewSource

		public override nint NumberOfSections(UITableView tableView)
		{
			// Both sections always exist. An empty section just gets zero rows and, through the
			// header methods, no header.
			return 2;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			if (section == PendingOrdersSection)
			{
				// The count is taken from the delegate's list at call time. GetCell indexes that
				// same list, so the list must not change between a reload and the cells being
				// built.
				return myOrdersDelegate.GetPendingOrders().Count;
			}
			return myOrdersDelegate.GetPreviousOrders().Count;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == PendingOrdersSection)
			{
				return CreatePendingOrderCell(indexPath.Row);
			}
			return CreatePreviousOrderCell(tableView, indexPath.Row);
		}

		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == PendingOrdersSection)
			{
				return PendingOrderRowHeight;
			}
			return PreviousOrderRowHeight;
		}

		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			// An empty section returns height 0. This works with GetViewForHeader returning null,
			// so no blank band is left for a section with no orders.
			if (RowsInSection(tableView, section) == 0)
			{
				return 0;
			}
			return HeaderHeight;
		}

		public override UIView GetViewForHeader(UITableView tableView, nint section)
		{
			if (RowsInSection(tableView, section) == 0)
			{
				return null;
			}

			UIView view = new UIView(new CGRect(0, 0, tableView.Frame.Width, HeaderHeight));
			// The label is inset 15 points on each side, which is why its width is the table width
			// minus 30. It sits 9 points down inside the 33-point header.
			UILabel label = new UILabel(new CGRect(15, 9, tableView.Frame.Width - 30, 16));
			label.Font = UIFontExtensions.HelveticaNeueBoldFont(16f);
			label.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			label.BackgroundColor = UIColor.Clear;
			if (section == PendingOrdersSection)
			{
				label.Text = PendingOrdersHeaderText;
			}
			else
			{
				label.Text = GroceryResources.Avocado_My_Recent_Orders_Title;
			}
			view.AddSubview(label);
			return view;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == PendingOrdersSection)
			{
				myOrdersDelegate.PushPendingOrderPlp(indexPath.Row);
			}
			else
			{
				myOrdersDelegate.PushPreviousOrderPlp(indexPath.Row);
			}
		}

		public override void Scrolled(UIScrollView scrollView)
		{
			nfloat previousOffset = lastOffset;
			// The old offset is kept before the field is overwritten, so the delegate receives the
			// pair (previous, current). For example, scrolling from 0 to 40 reports (0, 40).
			lastOffset = scrollView.ContentOffset.Y;
			myOrdersDelegate.Scrolled(previousOffset, lastOffset);
		}

		#endregion

		#region Cells

		/// <summary>
		/// A pending order: its PendingOrderView, and under it Change order and Cancel, whose Tag is the row.
		/// </summary>
		private UITableViewCell CreatePendingOrderCell(int row)
		{
			PendingOrderEntity pendingOrder = myOrdersDelegate.GetPendingOrders()[row];

			// A new cell is built on every call and is never dequeued. Because of that, the Tag
			// given to its buttons below always matches the row being shown.
			UITableViewCell cell = new UITableViewCell(UITableViewCellStyle.Default, PendingOrderCellIdentifier);
			cell.SelectionStyle = UITableViewCellSelectionStyle.None;
			cell.BackgroundColor = UIColor.Clear;

			PendingOrderView orderView = UIViewExtensions.LoadViewFromNib("PendingOrderView", cell) as PendingOrderView;
			// The frame uses a fixed width of 320 and the 130-point view height. The buttons below
			// start at that height.
			orderView.Frame = new CGRect(0, 0, 320, PendingOrderViewHeight);
			orderView.Initialize();
			orderView.SetLabelTitles(pendingOrder);
			cell.ContentView.AddSubview(orderView);

			UIButton amendButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.DASHBOARD_AMEND_ORDER_BUTTON, new CGSize(145, 40));
			amendButton.Frame = new CGRect(10, PendingOrderViewHeight, 145, 40);
			// The handlers read the row back from Tag, so it must be the row index within the
			// pending orders list.
			amendButton.Tag = row;
			amendButton.SetAccessibilityId("amend_order_button");
			amendButton.TouchUpInside += AmendButtonPressed;
			cell.ContentView.AddSubview(amendButton);

			UIButton cancelButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.Cancel, new CGSize(145, 40));
			cancelButton.Frame = new CGRect(165, PendingOrderViewHeight, 145, 40);
			cancelButton.Tag = row;
			cancelButton.SetAccessibilityId("cancel_order_button");
			cancelButton.TouchUpInside += CancelButtonPressed;
			cell.ContentView.AddSubview(cancelButton);

			return cell;
		}

		private UITableViewCell CreatePreviousOrderCell(UITableView tableView, int row)
		{
			List<PreviousOrderEntity> previousOrders = myOrdersDelegate.GetPreviousOrders();
			PreviousOrderEntity previousOrder = previousOrders[row];

			// Previous-order cells are reused when the table has one to give back. Otherwise the
			// cell is loaded from its nib.
			PreviousOrderTableViewCell orderCell = tableView.DequeueReusableCell(PreviousOrderTableViewCell.Key) as PreviousOrderTableViewCell;
			if (orderCell == null)
			{
				orderCell = (PreviousOrderTableViewCell)UIViewExtensions.LoadViewFromNib("PreviousOrderTableViewCell", tableView);
			}

			// The last row gets the bottom panel image and every other row gets the middle panel.
			// For example, with 3 previous orders, only row 2 gets the bottom image.
			string panelImage = row == previousOrders.Count - 1 ? PreviousOrderBottomPanelImage : PreviousOrderPanelImage;
			orderCell.UpdateCell(previousOrder.OrderDate, previousOrder.GuidePrice, new UIImageView(UIImage.FromFile(panelImage)), CellType.OrderCell);

			return orderCell;
		}

		private void AmendButtonPressed(object sender, EventArgs e)
		{
			// The index path is rebuilt from the button's Tag and is always in the pending
			// section.
			myOrdersDelegate.AmendOrder(NSIndexPath.FromRowSection(((UIButton)sender).Tag, PendingOrdersSection));
		}

		private void CancelButtonPressed(object sender, EventArgs e)
		{
			myOrdersDelegate.CancelOrder(NSIndexPath.FromRowSection(((UIButton)sender).Tag, PendingOrdersSection));
		}

		#endregion
	}
}
