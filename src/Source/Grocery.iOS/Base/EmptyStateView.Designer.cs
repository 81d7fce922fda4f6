// WARNING
//
// This file has been generated automatically by Xamarin Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Grocery.iOS
{
	partial class EmptyStateView
	{
		[Outlet]
		UIKit.UIImageView emptyImageView { get; set; }

		[Outlet]
		UIKit.UILabel emptyMessageDescription { get; set; }

		[Outlet]
		UIKit.UILabel emptyMessageTitle { get; set; }

		[Outlet]
		UIKit.UIButton shopNowButton { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (emptyImageView != null) {
				emptyImageView.Dispose ();
				emptyImageView = null;
			}

			if (emptyMessageDescription != null) {
				emptyMessageDescription.Dispose ();
				emptyMessageDescription = null;
			}

			if (emptyMessageTitle != null) {
				emptyMessageTitle.Dispose ();
				emptyMessageTitle = null;
			}

			if (shopNowButton != null) {
				shopNowButton.Dispose ();
				shopNowButton = null;
			}
		}
	}
}
