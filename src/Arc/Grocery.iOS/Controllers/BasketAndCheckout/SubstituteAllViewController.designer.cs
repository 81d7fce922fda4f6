using Foundation;
using UIKit;

namespace Grocery.iOS
{
	[Register ("SubstituteAllViewController")]
	partial class SubstituteAllViewController
	{
		[Outlet]
		UILabel substituteAllMessage { get; set; }

		[Outlet]
		UILabel substituteAllTitle { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (substituteAllTitle != null) {
				substituteAllTitle.Dispose ();
				substituteAllTitle = null;
			}

			if (substituteAllMessage != null) {
				substituteAllMessage.Dispose ();
				substituteAllMessage = null;
			}
		}
	}
}
