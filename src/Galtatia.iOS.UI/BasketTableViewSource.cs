/*
 * Feeds the basket list from IBasketTableViewDelegate. When the delegate reports a surcharge,
 * section 0 is a single surcharge message row and the lines move to section 1. The height of each
 * line row comes from that line's message label size. Scrolling passes the previous and current
 * vertical offsets to the delegate.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Grocery.iOS;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The basket's lines as a list: a BasketTableViewCell a line, after the surcharge message when there is one.
	/// </summary>
	public class BasketTableViewSource : UITableViewSource
	{
		#region Members

		const float ProductMessageYOrigin = 121f;
		const float CellSpacing = 6f;
		const float SurchargeRowHeight = 40f;

		IBasketTableViewDelegate basketTableViewDelegate;
		bool shouldShowSurcharge = false;
		nfloat lastOffset = 0.0f;

		#endregion

		#region Constructor

		public BasketTableViewSource(IBasketTableViewDelegate basketTableViewDelegate)
		{
			this.basketTableViewDelegate = basketTableViewDelegate;
		}

		#endregion

		#region UITableViewSource

		public override nint NumberOfSections(UITableView tableView)
		{
			// The surcharge flag is refreshed only here, so the row count, cell and height calls
			// rely on NumberOfSections having run first after each reload.
			shouldShowSurcharge = basketTableViewDelegate.ShouldShowSurcharge();

			if (shouldShowSurcharge)
			{
				return 2;
			}
			return 1;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			if (IsSurchargeSection(section))
			{
				return 1;
			}
			return basketTableViewDelegate.GetBasketItemsCount();
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			if (IsSurchargeSection(indexPath.Section))
			{
				// A fresh surcharge cell is made each time instead of being dequeued.
				SurchargeViewCell surchargeViewCell = SurchargeViewCell.Create();
				surchargeViewCell.Initialize(UIColorExtensions.GaltatiaGreyBackground(), SurchargeButtonTapped);
				surchargeViewCell.UpdateSurchargeMessage(basketTableViewDelegate.SurchargeHeaderText());
				return surchargeViewCell;
			}

			BasketTableViewCell cell = (BasketTableViewCell)tableView.DequeueReusableCell(BasketTableViewCell.Key, indexPath);
			// The delegate and fields are set once per cell instance; a reused cell keeps them and
			// only gets UpdateCell.
			if (!cell.initialised)
			{
				cell.initialised = true;
				cell.InitialiseCellWithDelegate(basketTableViewDelegate);
				cell.SetUpFields();
			}

			CGSize messageLabelSize = basketTableViewDelegate.GetLabelSizeForBasketItemMessageAtIndex(indexPath.Row);
			cell.Frame = new CGRect(0, 0, tableView.Frame.Width, GetHeightForRow(tableView, indexPath));
			cell.UpdateCell(basketTableViewDelegate.GetBasketItemForIndex(indexPath.Row), indexPath);
			cell.SetMessageLabelSize(messageLabelSize, new CGRect(0, 0, cell.Frame.Width, cell.Frame.Height - CellSpacing));
			cell.SelectionStyle = UITableViewCellSelectionStyle.None;
			return cell;
		}

		public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			if (IsSurchargeSection(indexPath.Section))
			{
				return SurchargeRowHeight;
			}

			// the cell's message panel starts under the buttons, and grows as BasketTableViewCell.SetMessageLabelSize grows it
			nfloat messageHeight = basketTableViewDelegate.GetLabelSizeForBasketItemMessageAtIndex(indexPath.Row).Height;
			// A non-zero message adds one point, and above 35 it adds eight more: a 40-point
			// message gives 121 + 49 + 6 = 176, and no message gives 127.
			if (messageHeight != 0)
			{
				messageHeight = messageHeight + 1;
			}
			if (messageHeight > 35)
			{
				messageHeight = messageHeight + 8;
			}
			return ProductMessageYOrigin + messageHeight + CellSpacing;
		}

		public override void Scrolled(UIScrollView scrollView)
		{
			// lastOffset is updated after the call, so the delegate gets both the offset from the
			// previous scroll event and the current one.
			basketTableViewDelegate.Scrolled(lastOffset, scrollView.ContentOffset.Y);
			lastOffset = scrollView.ContentOffset.Y;
		}

		#endregion

		#region Surcharge

		bool IsSurchargeSection(nint section)
		{
			return shouldShowSurcharge && section == 0;
		}

		void SurchargeButtonTapped(object sender, EventArgs e)
		{
			basketTableViewDelegate.PushSurchargeInformationViewController();
		}

		#endregion
	}
}
