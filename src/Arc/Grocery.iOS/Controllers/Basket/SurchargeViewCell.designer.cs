using Foundation;
using UIKit;

namespace Grocery.iOS
{
	[Register ("SurchargeViewCell")]
	partial class SurchargeViewCell
	{
		[Outlet]
		UIImageView iconSlingShotImage { get; set; }

		[Outlet]
		UIImageView rightArrow { get; set; }

		[Outlet]
		UIButton surchargeInfoButton { get; set; }

		[Outlet]
		UILabel surchargeMessage { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (surchargeMessage != null) {
				surchargeMessage.Dispose ();
				surchargeMessage = null;
			}

			if (iconSlingShotImage != null) {
				iconSlingShotImage.Dispose ();
				iconSlingShotImage = null;
			}

			if (rightArrow != null) {
				rightArrow.Dispose ();
				rightArrow = null;
			}

			if (surchargeInfoButton != null) {
				surchargeInfoButton.Dispose ();
				surchargeInfoButton = null;
			}
		}
	}
}
