/*
 * A section header for the side menu: InitView sets a stretchable background image and a bold
 * dark-grey 13-point title, and CellHeight gives the fixed 33-point height.
 */
using System;
using UIKit;
using Foundation;

namespace Galtatia.iOS.UI
{
	[Register ("MenuCellHeader")]
	public class MenuCellHeader : UIView
	{
		public static int CellHeight = 33;
		
		public MenuCellHeader ()
		{
		}

		public MenuCellHeader (nint handle) : base (handle)
		{
		}

		public void InitView (string title)
		{
			// The insets keep the bottom 1-point row of the image fixed and stretch the rest to
			// fit the view.
			this.backgroundView.Image = UIImage.FromBundle ("Galtatia.UI/Sidemenu/sidemenu_header.png")
				.CreateResizableImage (new UIEdgeInsets(0, 0, 1, 0));
			this.titleLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			titleLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (13);
			this.titleLabel.Text = title;
		}

		[Outlet]
		UIImageView backgroundView { get; set; }

		[Outlet]
		UILabel titleLabel { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (backgroundView != null) {
				backgroundView.Dispose ();
				backgroundView = null;
			}
		}
	}
}
