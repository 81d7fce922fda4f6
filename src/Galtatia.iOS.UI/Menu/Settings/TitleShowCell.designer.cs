using Foundation;
using System.CodeDom.Compiler;

namespace Galtatia.iOS.UI
{
	[Register ("TitleShowCell")]
	partial class TitleShowCell
	{
		[Outlet]
		UIKit.UIImageView backgroundImage { get; set; }

		[Outlet]
		UIKit.UIButton titleButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (backgroundImage != null) {
				backgroundImage.Dispose ();
				backgroundImage = null;
			}

			if (titleButton != null) {
				titleButton.Dispose ();
				titleButton = null;
			}
		}
	}
}
