using UIKit;
using Foundation;
using System.CodeDom.Compiler;

namespace Grocery.iOS
{
	[Register ("ListDeliveryAddressViewController")]
	partial class ListDeliveryAddressViewController
	{
		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UILabel instructionLabel { get; set; }

		[Outlet]
		[GeneratedCode ("iOS Designer", "1.0")]
		UITableView listDeliveryAddressTableView { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (instructionLabel != null) {
				instructionLabel.Dispose ();
				instructionLabel = null;
			}

			if (listDeliveryAddressTableView != null) {
				listDeliveryAddressTableView.Dispose ();
				listDeliveryAddressTableView = null;
			}
		}
	}
}
