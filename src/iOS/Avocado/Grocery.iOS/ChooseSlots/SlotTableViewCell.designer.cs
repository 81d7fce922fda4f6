using Foundation;

namespace Grocery.iOS
{
	[Register ("SlotTableViewCell")]
	partial class SlotTableViewCell
	{
		[Outlet]
		UIKit.UIImageView backgroundImageView { get; set; }

		[Outlet]
		UIKit.UILabel timeLabel { get; set; }

		[Outlet]
		UIKit.UILabel priceLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}

			if (timeLabel != null) {
				timeLabel.Dispose ();
				timeLabel = null;
			}

			if (priceLabel != null) {
				priceLabel.Dispose ();
				priceLabel = null;
			}
		}
	}
}
