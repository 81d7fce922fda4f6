/*
 * Feeds a single-section table of catch-weight choices, one 30-point row per entry in the list the
 * delegate returns. Each row shows weight, unit type and price and is ticked when its weight
 * equals the default weight given to the constructor. Tapping a row hands that entry's weight back
 * to the same delegate.
 */
using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

using CGRect=CoreGraphics.CGRect;
using Galtatia.iOS.UI;
using Grocery.Common;
using UIKit;
using CoreGraphics;
using Foundation;

namespace Grocery.iOS
{
	public class CatchWeightTableViewSource:UITableViewSource 
	{
		#region Fields
		/// <summary>
		/// Both images are stretched with 20-point insets; the bottom image closes the dropdown on
		/// the last row.
		/// </summary>
		private const string KTitleCellBackgroundImagePath = "Galtatia.UI/General/button_selection_dropdown_middle.png";
		private const string KTitleLastCellBackgroundImagePath = "Galtatia.UI/General/button_selection_dropdown_bottom.png";

		float defaultCatchWeight;
		string unitType;
		ICatchWeightTableViewDelegate catchWeightDelegate = null;
		#endregion

		public CatchWeightTableViewSource(ICatchWeightTableViewDelegate catchWeightDelegate,string productUnitType,float defaultCatchWeight)
		{	
			this.defaultCatchWeight = defaultCatchWeight;
			this.catchWeightDelegate = catchWeightDelegate;
			unitType = productUnitType;
		}

		#region UITableViewDataSource

		/// <summary>
		/// Styling is applied only when a new cell is made; reused cells keep it, and every cell's
		/// background view is the UIImageView set here.
		/// </summary>
		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var cell = tableView.DequeueReusableCell("titleCell");

			if (cell == null)
			{				
				cell = new UITableViewCell(UITableViewCellStyle.Default, "titleCell");

				cell.TextLabel.TextColor = UIColorExtensions.CreateColor(0x33, 0x33, 0x33);
                cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
                cell.TextLabel.BackgroundColor = UIColor.Gray;
				cell.TextLabel.Frame = new CGRect(0,10,120,30);
				cell.BackgroundView = new UIImageView(UIImage.FromBundle(KTitleCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20)));					
			} 
			cell.TintColor = UIColorExtensions.GaltatiaBlue();
			cell.SetAccessibilityId("spinnerTarget");
			var backgroundImageView = cell.BackgroundView as UIImageView;

			List<CatchWeight> catchWeightList = catchWeightDelegate.GetCatchWeightList();

			// The last row takes the bottom image and every other row the middle one, so a list of
			// 3 gives middle, middle, bottom.
			if (indexPath.Row == catchWeightList.Count - 1)
			{
				backgroundImageView.Image = UIImage.FromBundle(KTitleLastCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20));
			}
			else
			{
				backgroundImageView.Image = UIImage.FromBundle(KTitleCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20));
			}

			// The list is fetched again on each call and indexed by row, so it must hold at least
			// as many entries as RowsInSection reported.
			CatchWeight catchWeight = catchWeightList[indexPath.Row];
			// A weight of 0.5, a unit type of kg and a price of 1.2 show as 0.5kg/1.2.
			cell.TextLabel.Text = String.Format("{0}{1}/{2}", catchWeight.Weight, unitType, catchWeight.Price);			
			var catchWeightValue = (float)catchWeight.Weight;

			//Show tick mark if this value matches to quantity dropdown default value
			if (catchWeightValue == defaultCatchWeight)
			{
				cell.Accessory = UITableViewCellAccessory.Checkmark;
			}
			else
			{
				cell.Accessory = UITableViewCellAccessory.None;
			}

			return cell;
		}

		public override nint RowsInSection(UITableView tableview, nint section)
		{
			// An empty list gives zero rows, so GetCell is never asked for one.
			return catchWeightDelegate.GetCatchWeightList().Count;
		}

		public override nint NumberOfSections(UITableView tableView)
		{
			return 1;
		}
			
		public override nfloat GetHeightForRow(UITableView tableView, Foundation.NSIndexPath indexPath)
		{
			return 30.0f;
		}

		public override void RowSelected(UITableView tableView, Foundation.NSIndexPath indexPath)
		{			
			var catchWeightList = catchWeightDelegate.GetCatchWeightList();
			// Selection passes the weight back unchanged and does nothing to the tick marks here.
			catchWeightDelegate.DidSelectCatchWeight(catchWeightList[indexPath.Row].Weight);
		}
		#endregion
	}
}
