/*
 * A scan-barcode screen for the club card that adds only setup to its base class: the constructor
 * sets a localized title and a 442 by 447 popover size, and the lifecycle overrides just call the
 * base.
 */
using Foundation;
using UIKit;
using Galtatia.Common.Resources;
using Galtatia.Clubcard;
using Galtatia.iOS.Common;

namespace Galtatia.iOS.UI
{
	public partial class ScanClubcardViewController : Galtatia.iOS.UI.ScanBarcodeViewController
	{
		public ScanClubcardViewController (IDelegate scanDelegate)
	         :base(scanDelegate)
		{
			Title = CommonResources.Registration_ScanClucard;

			SetPreferedPopoverSize (new CoreGraphics.CGSize (442, 447));
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
		}

		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
		}

		/// <summary>
		/// Returning false turns this drag behaviour off for this screen.
		/// </summary>
		public override bool ShouldAllowLHNDrag ()
		{
			return false;
		}
	}
}
