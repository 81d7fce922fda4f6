using System.CodeDom.Compiler;

using Foundation;

using UIKit;



namespace Grocery.iOS
{
	[Register ("MoveiPadUsersToiPadAppViewController")]
	public partial class MoveiPadUsersToiPadAppViewController
	{
		[Outlet]
		UIKit.UIImageView aNewRibbon { get; set; }
		[Outlet]
		UIKit.UIButton crossButton { get; set; }
		[Outlet]
		UIKit.UIImageView iPadAppImage { get; set; }
		[Outlet]
		UIKit.UILabel moveToiPadLabel { get; set; }
		[Outlet]
		UIKit.UILabel moveToiPadLabelLineTwo { get; set; }
		[Outlet]
		UIKit.UIImageView moveView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (aNewRibbon != null) {
				aNewRibbon.Dispose ();
				aNewRibbon = null;
			}

			if (crossButton != null) {
				crossButton.Dispose ();
				crossButton = null;
			}

			if (iPadAppImage != null) {
				iPadAppImage.Dispose ();
				iPadAppImage = null;
			}

			if (moveToiPadLabel != null) {
				moveToiPadLabel.Dispose ();
				moveToiPadLabel = null;
			}

			if (moveToiPadLabelLineTwo != null) {
				moveToiPadLabelLineTwo.Dispose ();
				moveToiPadLabelLineTwo = null;
			}

			if (moveView != null) {
				moveView.Dispose ();
				moveView = null;
			}
		}
	}
}
