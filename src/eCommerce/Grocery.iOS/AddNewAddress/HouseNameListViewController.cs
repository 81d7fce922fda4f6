/*
 * Shows the delegate's items as a selectable list in a popover-sized view controller, with row
 * display and taps handled by HouseNameTableViewSource. The title depends on whether the delegate
 * reports address selection or some other input type. After loading, the row whose Value equals
 * the delegate's selected item is highlighted so the current choice is visible. A page view is
 * tracked each time the view appears.
 */
using CoreGraphics;
using Galtatia.iOS.UI;
using UIKit;
using Grocery.Resources;
using Foundation;
using Common.Resources;
using Grocery.Common;


namespace Grocery.iOS
{
	[Register("HouseNameListViewController")]
	public class HouseNameListViewController : GroceryViewController
	{
		private IAddNewAddressDelegate newAddressDelegate;

		public HouseNameListViewController (IAddNewAddressDelegate newAddressDelegate)
			: base("HouseNameListViewController",null)
		{
            this.newAddressDelegate = newAddressDelegate;
            // Sets a preferred popover content size of 442 by 644 points.
            SetPreferedPopoverSize(new CGSize(442, 644));
		}

		[Outlet]
		private UITableView houseNameListTableView { get; set; }
			
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			this.View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground ();

            if (newAddressDelegate.GetInputType() == AddNewAddressDetailViewController.InputScreenType.AddressSelection)
            {
                Title = GroceryResources.Add_New_Address_Choose_Address;
            }
            else
            {
                Title = GroceryResources.Add_New_Address_Choose_Property;
            }

			houseNameListTableView.Source = new HouseNameTableViewSource (newAddressDelegate);
			// A zero-size footer stops the table from drawing empty separator rows below the last
			// item.
			houseNameListTableView.TableFooterView = new UIView (new CGRect (0, 0, 0, 0));

			// Rows are loaded before the selection loop, so the rows it selects exist.
			houseNameListTableView.ReloadData ();

            var itemList = newAddressDelegate.GetItemList();
            var selectedAddress = newAddressDelegate.SelectedItem();
            // Every item whose Value matches the selected item's Value is selected in section 0,
            // without animation or scrolling. Nothing is selected when SelectedItem is null.
            for (int i = 0; i < itemList.Count; i++)
            {
                var address = itemList[i];
                if (selectedAddress != null && selectedAddress.Value == address.Value)
                {
                    houseNameListTableView.SelectRow(NSIndexPath.FromRowSection(i,0), false, UITableViewScrollPosition.None);
                }
            }

            AddAccessibilityIDs();

		}

        private void AddAccessibilityIDs()
        {
            this.View.SetAccessibilityId("Address_List_home_accessibility_id");
        }

        public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Choose an address", false);
		}

		protected override void Dispose (bool disposing)
		{
			// Only this reference to the delegate is dropped; the delegate itself is not disposed
			// here.
			if (disposing) 
			{
                if (newAddressDelegate != null)
                {
                    newAddressDelegate = null;
                }
			}

			base.Dispose (disposing);
		}

		private void ReleaseDesignerOutlets ()
		{
			if (houseNameListTableView != null)
			{
				houseNameListTableView.Dispose ();
				houseNameListTableView = null;
			}
		}

	}
}
