/*
 * Address chooser shown in a 442 by 650 popover. ViewDidLoad attaches a table source that gets
 * this controller as its delegate, then preselects each row whose house entry value matches the
 * registering user's street info. AddressSelected, the delegate callback, pops back to the
 * previous screen.
 */
using NorleVio.Core.Common.ViewContext;
using NorleVio.Grocery.VO;
using NorleVio.Clubcard.VO;
using Foundation;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using UIKit;

namespace Galtatia.iOS.UI
{
	[Register ("AddressChooseController")]
	public class AddressChooseController : GaltatiaModalViewController, IAddressChooseDelegate
	{
		[Outlet]
		private UITableView addressListView { get; set; }

		public AddressChooseController () : base ("AddressChooseController", null)
		{
			SetPreferedPopoverSize(new CoreGraphics.CGSize(442, 650));
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			// Perform any additional setup after loading the view, typically from a nib.
			this.Title = Galtatia.Common.Resources.CommonResources.Registration_ChooseAddress_Title;
			
			addressListView.Source = new AddressChooseTableSource(this);
			addressListView.SeparatorStyle = UITableViewCellSeparatorStyle.None;

            NorleVio.Grocery.Entity.TextValueEntity streetInfo = GaltatiaAppDelegate.Instance().registerUser.StreetInfo;

            // Selects row i of section 0 for HouseList entry i. With no street info, no row is
            // selected.
            for (int i = 0; i < GaltatiaAppDelegate.Instance().registerUser.HouseList.Count; i++)
			{
                NorleVio.Grocery.Entity.TextValueEntity cachedAddress = GaltatiaAppDelegate.Instance().registerUser.HouseList[i];
				
				if(streetInfo != null && streetInfo.Value == cachedAddress.Value)
				{
					addressListView.SelectRow (Foundation.NSIndexPath.FromRowSection(i, 0), false, UITableViewScrollPosition.None);
				}
			}
		}

		public void AddressSelected ()
		{
			this.NavigationController.PopViewController(true);
		}

		private void ReleaseDesignerOutlets ()
		{
			if (addressListView != null)
			{
				addressListView.Dispose ();
				addressListView = null;
			}
		}
	}
}
