using Foundation;
using UIKit;

namespace Grocery.iOS
{
	[Register ("BasketViewController")]
	public partial class BasketViewController
	{
		[Outlet]
		UICollectionView basketGridCollectionView { get; set; }

		[Outlet]
		UITableView basketTableView { get; set; }

		[Outlet]
		UILabel chosenSlotTypeLabel { get; set; }

		[Outlet]
		UIView chosenSlotView { get; set; }

		[Outlet]
		UILabel clubcardLabel { get; set; }

		[Outlet]
		UILabel collectionLabel { get; set; }

		[Outlet]
		UILabel dayLabel { get; set; }

		[Outlet]
		UILabel dayOfweek { get; set; }

		[Outlet]
		UILabel deliveryDetails { get; set; }

		[Outlet]
		UIButton dropDownButton { get; set; }

		[Outlet]
		UIView dropDownView { get; set; }

		[Outlet]
		UILabel guidePriceLabel { get; set; }

		[Outlet]
		UILabel itemsLabel { get; set; }

		[Outlet]
		UIButton leftBarButton { get; set; }

		[Outlet]
		UILabel monthLabel { get; set; }

		[Outlet]
		UIButton rightBarButton { get; set; }

		[Outlet]
		UILabel savingsLabel { get; set; }

		[Outlet]
		UIImageView slotTypeImageView { get; set; }

		[Outlet]
		UILabel timeLabel { get; set; }

		[Outlet]
		UILabel titleField { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (basketGridCollectionView != null) {
				basketGridCollectionView.Dispose ();
				basketGridCollectionView = null;
			}

			if (basketTableView != null) {
				basketTableView.Dispose ();
				basketTableView = null;
			}

			if (chosenSlotTypeLabel != null) {
				chosenSlotTypeLabel.Dispose ();
				chosenSlotTypeLabel = null;
			}

			if (chosenSlotView != null) {
				chosenSlotView.Dispose ();
				chosenSlotView = null;
			}

			if (clubcardLabel != null) {
				clubcardLabel.Dispose ();
				clubcardLabel = null;
			}

			if (collectionLabel != null) {
				collectionLabel.Dispose ();
				collectionLabel = null;
			}

			if (dayLabel != null) {
				dayLabel.Dispose ();
				dayLabel = null;
			}

			if (dayOfweek != null) {
				dayOfweek.Dispose ();
				dayOfweek = null;
			}

			if (deliveryDetails != null) {
				deliveryDetails.Dispose ();
				deliveryDetails = null;
			}

			if (dropDownButton != null) {
				dropDownButton.Dispose ();
				dropDownButton = null;
			}

			if (dropDownView != null) {
				dropDownView.Dispose ();
				dropDownView = null;
			}

			if (guidePriceLabel != null) {
				guidePriceLabel.Dispose ();
				guidePriceLabel = null;
			}

			if (itemsLabel != null) {
				itemsLabel.Dispose ();
				itemsLabel = null;
			}

			if (leftBarButton != null) {
				leftBarButton.Dispose ();
				leftBarButton = null;
			}

			if (monthLabel != null) {
				monthLabel.Dispose ();
				monthLabel = null;
			}

			if (rightBarButton != null) {
				rightBarButton.Dispose ();
				rightBarButton = null;
			}

			if (savingsLabel != null) {
				savingsLabel.Dispose ();
				savingsLabel = null;
			}

			if (slotTypeImageView != null) {
				slotTypeImageView.Dispose ();
				slotTypeImageView = null;
			}

			if (timeLabel != null) {
				timeLabel.Dispose ();
				timeLabel = null;
			}

			if (titleField != null) {
				titleField.Dispose ();
				titleField = null;
			}
		}
	}
}
