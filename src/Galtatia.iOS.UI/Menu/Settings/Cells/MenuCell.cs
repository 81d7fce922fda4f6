/*
 * A settings-menu table cell that shows a title, an icon, an optional external-link image and a
 * count label. InitCell applies the fonts, colours and selection look once. UpdateCell then fills
 * in the content each time the cell is shown. Because both touch the outlets, InitCell and
 * UpdateCell need the cell to have been loaded with its designer outlets.
 */
using System;

using Foundation;
using UIKit;
using Galtatia.Common;
using System.IO;

namespace Galtatia.iOS.UI
{
	[Register ("MenuCell")]
	public partial class MenuCell : UITableViewCell
	{
		public static int CellHeight = 44;

		public MenuCell ()
		{
		}

		public MenuCell (IntPtr handle) : base (handle)
		{
		}

		public virtual void InitCell()
		{
			titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			titleLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16f);

			countLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			countLabel.Font = UIFontExtensions.GaltatiaBoldFont (16f);

			SelectionStyle = UITableViewCellSelectionStyle.Blue;
			titleLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
			countLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();

			// The insets keep 20 points at the top and bottom and 1 point at the left and right of
			// the background fixed, while the middle part stretches to fit the selected cell.
			SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (20, 1, 20, 1)));

		}

		/// <summary>
		/// The icon is found through the main bundle's resource lookup. For
		/// "Galtatia.UI/Menu/icon.png" the name is "icon", the extension is "png" with the dot
		/// trimmed, and the directory is "Galtatia.UI/Menu". PathForResource is then asked for
		/// "Galtatia.UI/Menu/icon" of type "png".
		/// </summary>
		public virtual void UpdateCell(string title, string iconImage , string count = null, string externalLinkImage = "")
		{
			string imageFileName = Path.GetFileNameWithoutExtension(iconImage);
			string imageFileExtension = Path.GetExtension(iconImage).TrimStart(new char[] { '.' });
			string imageDirectory = Path.GetDirectoryName(iconImage);

			string filename = Path.Combine(imageDirectory, imageFileName);

			string imagepath = NSBundle.MainBundle.PathForResource(filename, imageFileExtension);

			titleLabel.Text = title;
			iconImageView.Image = UIImage.FromFile(imagepath);
			externalAppLinkImageView.Image = UIImage.FromBundle (externalLinkImage);
			// A null count clears the label, so a reused cell does not keep the count from its
			// previous row.
			if (count != null) {
				countLabel.Text = count;
			} else {
				countLabel.Text = "";
			}
		}
	}
}
