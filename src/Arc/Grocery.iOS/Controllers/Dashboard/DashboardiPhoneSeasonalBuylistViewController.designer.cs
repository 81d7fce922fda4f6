using Foundation;
using UIKit;

namespace Grocery.iOS
{
	[Register ("DashboardiPhoneSeasonalBuylistViewController")]
	partial class DashboardiPhoneSeasonalBuylistViewController
	{
		[Outlet]
		UIButton seasonalBuyListButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (seasonalBuyListButton != null) {
				seasonalBuyListButton.Dispose ();
				seasonalBuyListButton = null;
			}
		}
	}
}
