/*
 * Shows the products of one pending order in a paged, sortable and filterable list, titled with
 * the order's delivery day. The given PreviousOrderProvider supplies the products through the base
 * class, which exposes it as productProvider. The view asks it for data when it loads. On the
 * first appearance it either shows progress if an update is still running or asks for data again.
 * The title is built from deliveryDate, which must have at least two space-separated words, the
 * first being the day number.
 */
using System;
using MonoTouch.Dialog;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Grocery.Resources;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Foundation;
using UIKit;
using MonoTouch.Dialog.Utilities;
using Grocery.Common;
using CoreGraphics;
using Galtatia.Common.Network;
using NorleVio.Grocery.Service;
using NorleVio.Grocery.Entity;

namespace Grocery.iOS
{
    [Register("PendingOrdersViewController")]
    public class PendingOrdersViewController : BaseSortFilterPagedViewController
    {
		private bool initialised = false;
        private string deliveryDate;

        [Outlet]
        private UIView buttonView { get; set; }

		/// <summary>
		/// The same provider is passed twice to the base constructor, together with a new
		/// GroceryNavBar and two true flags.
		/// </summary>
		public PendingOrdersViewController(PreviousOrderProvider previousOrderProvider, string deliveryDate) : base(previousOrderProvider, previousOrderProvider, null, null, new GroceryNavBar(), true, true) {
            this.deliveryDate = deliveryDate;
        }

        /// <summary>
        /// Returning false keeps the base class from showing its network error panel on this
        /// screen.
        /// </summary>
        protected override bool ShouldShowNetworkErrorPanel()
        {
            return false;
        }
        
        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

		public override void ViewDidLoad()
        {
			base.ViewDidLoad();
            productProvider.Update(true);

            string[] words = deliveryDate.Split(' ');
            string day = words[0];
            // A day counts as a teen when its tens digit is '1', so 11, 12 and 13 take "th"; a
            // one-digit day such as "3" is never a teen.
            bool isTeen = day.Length > 1 && day[day.Length - 2] == '1';
            string theSuffix;
            // Worked through: "21" has tens digit '2' and ends in 1, giving "21st"; "12" is a
            // teen, giving "12th"; "3" gives "3rd"; "30" gives "30th".
            if (!isTeen && day.EndsWith("1"))
                theSuffix = ("st");
            else if (!isTeen && day.EndsWith("2"))
                theSuffix = ("nd");
            else if (!isTeen && day.EndsWith("3"))
                theSuffix = ("rd");
            else
                theSuffix = ("th");

            // The title is the resource text, a space, the day with its suffix, a space, and the
            // second word of deliveryDate unchanged; later words are dropped.
            string title = GroceryResources.Avocado_Orderdetails_Title + " " + words[0] + theSuffix + ' ' + words[1];
            sortFilterView.Title = title;

            // In amend order mode the table keeps its 48-point top offset but is given less
            // height: 385 instead of 458 when UserInterfaceIsPhone5, otherwise 305 instead of 418.
            if(groceryController.IsInAmendOrderMode()){
                productTableView.Frame = new CGRect(0, 48, 320, iOSUtils.UserInterfaceIsPhone5 ? 385 : 305);
            }else{
                productTableView.Frame = new CGRect(0, 48, 320, iOSUtils.UserInterfaceIsPhone5 ? 458 : 418);
            }
        }

        protected override UIView ViewToAutoHide()
        {
            return sortFilterView;
        }

		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);

            // The flag limits this step to the first appearance; if an update is already running,
            // only the progress indicator is shown, so a second request is not started.
            if (!initialised)
			{
				initialised = true;
				if (productProvider.State() == ProviderState.Updating)
				{
					ShowProgress(true);
				}
				else
				{
					productProvider.Update(true);
				}
			}
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
            // Runs on each appearance, so returning to this screen records the page name again.
            AnalyticsManager.Instance().TrackPageName("Pending order");
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Outlets are released only when disposing is true, before the base class
                // disposes.
                ReleaseDesignerOutlets();
            }

            base.Dispose(disposing);
        }

        private void ReleaseDesignerOutlets()
        {
            if (buttonView != null)
            {
                buttonView.Dispose();
                buttonView = null;
            }
        }
    }
}
