/*
 * A two-line settings-menu cell: InitCell sets the title and detail fonts and colours, and
 * UpdateCell sets the text and loads the icon by bundle name.
 */
using System;

using Foundation;
using UIKit;
using Galtatia.Common;

namespace Galtatia.iOS.UI
{
	[Register ("MenuCellDetailed")]
	public partial class MenuCellDetailed : UITableViewCell
	{
		public static int CellHeight = 44;

		public MenuCellDetailed ()
		{
		}

		public MenuCellDetailed (IntPtr handle) : base (handle)
		{
		}

		public void InitCell()
		{
			titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			titleLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16f);

			detailLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			detailLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (12f);
		}

		/// <summary>
		/// Unlike MenuCell, the icon name goes straight to UIImage.FromBundle with no path
		/// splitting.
		/// </summary>
		public void UpdateCell(string title, string detail, string iconImage)
		{
			titleLabel.Text = title;
			detailLabel.Text = detail;
			iconImageView.Image = UIImage.FromBundle (iconImage);
		}
	
	}
}
