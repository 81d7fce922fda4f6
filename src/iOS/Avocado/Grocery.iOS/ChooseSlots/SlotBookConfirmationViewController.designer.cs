using Foundation;

namespace Grocery.iOS
{
	[Register ("SlotBookConfirmationViewController")]
	partial class SlotBookConfirmationViewController
	{
		[Outlet]
		UIKit.UILabel betweenHeader { get; set; }

		[Outlet]
		UIKit.UILabel dayLabel { get; set; }

		[Outlet]
		UIKit.UILabel deliveryToLabel { get; set; }

		[Outlet]
		UIKit.UILabel deliveryTypeLabel { get; set; }

		[Outlet]
		UIKit.UILabel message { get; set; }

		[Outlet]
		UIKit.UILabel monthLabel { get; set; }

		[Outlet]
		UIKit.UIView responseInfoView { get; set; }

		[Outlet]
		UIKit.UILabel secondMessage { get; set; }

		[Outlet]
		UIKit.UILabel serviceChargeHeader { get; set; }

		[Outlet]
		UIKit.UILabel weekDayLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (betweenHeader != null) {
				betweenHeader.Dispose ();
				betweenHeader = null;
			}

			if (dayLabel != null) {
				dayLabel.Dispose ();
				dayLabel = null;
			}

			if (deliveryToLabel != null) {
				deliveryToLabel.Dispose ();
				deliveryToLabel = null;
			}

			if (deliveryTypeLabel != null) {
				deliveryTypeLabel.Dispose ();
				deliveryTypeLabel = null;
			}

			if (message != null) {
				message.Dispose ();
				message = null;
			}

			if (monthLabel != null) {
				monthLabel.Dispose ();
				monthLabel = null;
			}

			if (responseInfoView != null) {
				responseInfoView.Dispose ();
				responseInfoView = null;
			}

			if (secondMessage != null) {
				secondMessage.Dispose ();
				secondMessage = null;
			}

			if (serviceChargeHeader != null) {
				serviceChargeHeader.Dispose ();
				serviceChargeHeader = null;
			}

			if (weekDayLabel != null) {
				weekDayLabel.Dispose ();
				weekDayLabel = null;
			}
		}
	}
}
