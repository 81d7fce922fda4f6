using Foundation;
using System.CodeDom.Compiler;

namespace Galtatia.iOS.UI
{
	partial class MenuCell
	{
		[Outlet]
		UIKit.UILabel countLabel { get; set; }

		[Outlet]
		UIKit.UIImageView externalAppLinkImageView { get; set; }

		[Outlet]
		UIKit.UIImageView iconImageView { get; set; }

		[Outlet]
		UIKit.UILabel titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (iconImageView != null) {
				iconImageView.Dispose ();
				iconImageView = null;
			}

			if (countLabel != null) {
				countLabel.Dispose ();
				countLabel = null;
			}

			if (externalAppLinkImageView != null) {
				externalAppLinkImageView.Dispose ();
				externalAppLinkImageView = null;
			}
		}
	}
}
