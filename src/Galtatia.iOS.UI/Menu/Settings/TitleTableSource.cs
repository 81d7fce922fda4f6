/*
 * A table source for the list of titles to pick from. Rows and data come from the app delegate's
 * registerUser.TitleList, and the row whose Value matches registerUser.TitleInfo is drawn as
 * selected. Picking a row writes that title back to TitleInfo. It then tells the owning
 * RegistrationTableSource to validate, resign and hide the list.
 */
using System;

using Foundation;
using UIKit;
using Galtatia.Common;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public class TitleTableSource: UITableViewSource
	{
		RegistrationTableSource source;

		public TitleTableSource (RegistrationTableSource source)
		{
			this.source = source;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			var cell = tableView.DequeueReusableCell ("titleCell");

			// Font, selection style and an empty background image view are set only when a new
			// cell is created. Reused cells keep these settings.
			if (cell == null) {
				cell = new UITableViewCell (UITableViewCellStyle.Default, "titleCell");
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16f);
				cell.SelectionStyle = UITableViewCellSelectionStyle.None;
				cell.BackgroundView = new UIImageView ();
			}

			// The as-cast yields null if the background is not an image view. In that case the
			// text and colour are not updated.
			var bgImageView = cell.BackgroundView as UIImageView;

			if (bgImageView != null) {

				var title = GaltatiaAppDelegate.Instance ().registerUser.TitleList [indexPath.Row];
				cell.TextLabel.Text = title.Text;
				var usersTitle = GaltatiaAppDelegate.Instance().registerUser.TitleInfo;
				// Titles are compared by Value, not by reference. A null TitleInfo, meaning no
				// choice yet, draws every row as unselected.
				if (usersTitle != null && usersTitle.Value == title.Value)
				{
					cell.TextLabel.TextColor = UIColorExtensions.GaltatiaRed ();
					bgImageView.Image = UIImage.FromBundle("Galtatia.UI/Registration/registration_title_picker_selected.png");
				} else {
					cell.TextLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
					bgImageView.Image = UIImage.FromBundle("Galtatia.UI/Registration/registration_title_picker.png");
				}
			}

			cell.SetAccessibilityId ("spinnerTarget");

			return cell;
		}

		public override nint RowsInSection (UITableView tableview, nint section)
		{
			return GaltatiaAppDelegate.Instance ().registerUser.TitleList.Count;
		}

		public override nint NumberOfSections (UITableView tableView)
		{
			return 1;
		}

		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			return 44f;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// The chosen title is stored before ValidateFields runs, so validation sees the new
			// value.
			var title = GaltatiaAppDelegate.Instance().registerUser.TitleList[indexPath.Row];

			GaltatiaAppDelegate.Instance().registerUser.TitleInfo = title;

			source.ValidateFields ();
			source.GracefullResign ();
			source.HidesTitleList ();

		}

	}
}
