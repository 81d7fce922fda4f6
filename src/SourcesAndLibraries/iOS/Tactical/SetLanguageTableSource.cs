/*
 * Table source for a one-section, two-row language picker. Each cell shows a flag image and the
 * display name of a language taken from the ILanguageController resolved through GroceryIOC: row 0
 * is the other language and row 1 is the default. A tap passes the row index to the delegate as a
 * DisplayLanguage value.
 */
using System;
using UIKit;
using Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
namespace Grocery.iOS
{
	public class SetLanguageTableSource:UITableViewSource
	{
		
		private const string selectedCellBackgroundImagePath = @"Galtatia.UI/General/subnav_background.png";
		private const string defaultCellBackgroundImagePath = @"Images/Backgrounds/background_selectable_white_120px.png";
		private const string OtherLanguageFlagImage = @"Images/Flag/flag_other.png";
		private const string DefaultLanguageFlagImage = @"Images/Flag/flag_default.png";
		
		private ISetLanguageTableSourceDelegate setLanguageTableSourceDelegate;
		
		/// <summary>
		/// RowsInSection and NumberOfSections return these fixed counts, whatever section is asked
		/// for.
		/// </summary>
		private const int numberOfRows = 2;
		private const int numberOfSections = 1;
		public SetLanguageTableSource (ISetLanguageTableSourceDelegate tableSourceDelegate)
		{
			this.setLanguageTableSourceDelegate = tableSourceDelegate;
		}
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// Styling is applied only when a new cell is created. Reused cells keep it, and only
			// the per-row content below is set on every call.
			UITableViewCell cell = tableView.DequeueReusableCell ("SetLanguageCell");
			if (cell == null) {   
				
				cell = new UITableViewCell (UITableViewCellStyle.Default, "SetLanguageCell");
				
				cell.AccessoryView = new UIImageView(new UIImage("Images/Dashboard/blue_arrow.png"));
				
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
				cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
				
				// The 2-point bottom inset keeps the bottom edge unstretched while the rest of the
				// image is stretched to the cell height.
				cell.BackgroundView = new UIImageView (UIImage.FromBundle (defaultCellBackgroundImagePath).CreateResizableImage (new UIEdgeInsets (0, 0, 2, 0)));
				cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle (selectedCellBackgroundImagePath).CreateResizableImage (new UIEdgeInsets (0, 0, 2, 0)));
				
			}
			
			// Rows other than 0 and 1 would keep the content of a reused cell, but RowsInSection
			// limits the table to these two.
			switch (indexPath.Row)
			{
				case 0:
					// The controller is resolved on every call, so the names reflect its current
					// OtherLanguage and DefaultLanguage results.
					ILanguageController controller = GroceryIOC.Resolve<ILanguageController>();
					Language otherLanguage = controller.OtherLanguage();
					cell.ImageView.Image = new UIImage(OtherLanguageFlagImage);
					cell.SetAccessibilityId("set_language_other_accessibility_id");
					cell.TextLabel.Text = otherLanguage.DisplayName;
				break;
				case 1:
					ILanguageController controller1 = GroceryIOC.Resolve<ILanguageController>();
					Language defaultLanguage = controller1.DefaultLanguage();
					cell.ImageView.Image = new UIImage(DefaultLanguageFlagImage);
					cell.SetAccessibilityId("set_language_other_accessibility_id");
					cell.TextLabel.Text = defaultLanguage.DisplayName;
				break;
			}
			
			return cell;
		}
		
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			return numberOfRows;
		}
		
		public override nint NumberOfSections (UITableView tableView)
		{
			return numberOfSections;
		}
		
		public override nfloat GetHeightForRow (UITableView tableView, Foundation.NSIndexPath indexPath)
		{
			// Every row is a fixed 44 points tall.
			return 44f; //note this is a hack for devices that use the iOS 7 spacing convention
		}
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// The row index is cast directly to DisplayLanguage: row 0 gives the enum value 0 and
			// row 1 gives 1. The row order in GetCell must therefore match the enum's underlying
			// values.
			setLanguageTableSourceDelegate.LanguageSelected ((DisplayLanguage)indexPath.Row);
		}	
	}
}
