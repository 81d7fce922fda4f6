using Foundation;
using System.CodeDom.Compiler;

namespace Galtatia.iOS.UI
{
	partial class MenuCellDetailed
	{
		[Outlet]
		UIKit.UIImageView iconImageView { get; set; }

		[Outlet]
		UIKit.UILabel titleLabel { get; set; }

		[Outlet]
		UIKit.UILabel detailLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (iconImageView != null) {
				iconImageView.Dispose ();
				iconImageView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (detailLabel != null) {
				detailLabel.Dispose ();
				detailLabel = null;
			}
		}
	}
}
