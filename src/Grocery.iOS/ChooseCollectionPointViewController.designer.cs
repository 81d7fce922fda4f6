using Foundation;
using UIKit;

namespace Grocery.iOS
{
	[Register ("ChooseCollectionPointViewController")]
	partial class ChooseCollectionPointViewController
	{
		[Outlet]
		UIButton chooseAdressButton { get; set; }

		[Outlet]
		UITableView collectionPointList { get; set; }

		[Outlet]
		UIView postcodeSearchBarBG { get; set; }

		[Outlet]
		UIImageView postcodeSearchBarBGImageView { get; set; }

		[Outlet]
		UITextField postcodeTextField { get; set; }

		[Outlet]
		UIImageView searchIcon { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (chooseAdressButton != null) {
				chooseAdressButton.Dispose ();
				chooseAdressButton = null;
			}

			if (collectionPointList != null) {
				collectionPointList.Dispose ();
				collectionPointList = null;
			}

			if (postcodeTextField != null) {
				postcodeTextField.Dispose ();
				postcodeTextField = null;
			}

			if (postcodeSearchBarBG != null) {
				postcodeSearchBarBG.Dispose ();
				postcodeSearchBarBG = null;
			}

			if (postcodeSearchBarBGImageView != null) {
				postcodeSearchBarBGImageView.Dispose ();
				postcodeSearchBarBGImageView = null;
			}

			if (searchIcon != null) {
				searchIcon.Dispose ();
				searchIcon = null;
			}
		}
	}
}
