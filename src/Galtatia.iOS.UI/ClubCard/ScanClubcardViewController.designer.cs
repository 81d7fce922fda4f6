using Foundation;
using System.CodeDom.Compiler;

namespace Galtatia.iOS.UI
{
	[Register ("ScanClubcardViewController")]
	partial class ScanClubcardViewController
	{
		[Outlet]
		UIKit.UIImageView barcodeOverlayImageView { get; set; }

		[Outlet]
		UIKit.UIView canvasView { get; set; }

		[Outlet]
		UIKit.UIView hud { get; set; }

		[Outlet]
		UIKit.UILabel instructionLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (canvasView != null) {
				canvasView.Dispose ();
				canvasView = null;
			}

			if (instructionLabel != null) {
				instructionLabel.Dispose ();
				instructionLabel = null;
			}

			if (barcodeOverlayImageView != null) {
				barcodeOverlayImageView.Dispose ();
				barcodeOverlayImageView = null;
			}

			if (hud != null) {
				hud.Dispose ();
				hud = null;
			}
		}
	}
}
