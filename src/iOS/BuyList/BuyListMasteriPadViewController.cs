/*
 * Shows the category names supplied by the container in a nib-loaded table and forwards choices to
 * an IBuyListMenuDelegate. The table source reads the row count and names back through the
 * IBuyListiPadTableView methods here and reports taps by index. On iPad, row 0 is highlighted at
 * load and, on the first appearance only, its category is sent to the delegate so a list opens
 * without a tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;


using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    [Register("BuyListMasteriPadViewController")]
    public class BuyListMasteriPadViewController : UIViewController, IBuyListiPadTableView
    {
        private IBuyListMenuDelegate buyListMenuDelegate;
        private List<string> menuList = null;
        private bool initialised = false;

        /// <summary>
        /// The list and delegate are stored as given. The container passes a list with "All" at
        /// index 0.
        /// </summary>
        public BuyListMasteriPadViewController(List<string> theCategoryList, IBuyListMenuDelegate theBuyListMenuDelegate) : base("BuyListMasteriPadViewController", null)
        {
            menuList = theCategoryList;
            buyListMenuDelegate = theBuyListMenuDelegate;
        }

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                buyListMenuDelegate = null;
                menuList = null;

                // The table source is disposed and detached before the outlets are released.
                if (menuTableView != null && menuTableView.Source != null) {
                    menuTableView.Source.Dispose();
                    menuTableView.Source = null;
                }

                this.ReleaseDesignerOutlets();
            }
            base.Dispose(disposing);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            menuTableView.Source = new BuyListMenuiPadTableViewSource(this);
            menuTableView.ReloadData();

            // On iPad, row 0 is selected without animation. SelectRow does not go through the
            // source's WillSelectRow, so the delegate is notified separately in ViewDidAppear.
            if (iOSUtils.IsiPad)
            {
                menuTableView.SelectRow(NSIndexPath.FromRowSection(0, 0), false, UITableViewScrollPosition.None);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // The flag limits auto-selection to the first appearance, although ViewDidAppear runs
            // on every return. menuList[0] relies on the list being non-empty, which the
            // container's inserted "All" entry provides.
            if (!initialised)
            {
                initialised = true;
                if (iOSUtils.IsiPad)
                {
                    buyListMenuDelegate.BuyListMenuSelected(this.menuList[0]);
                }
            }
        }

        #region IBuyListiPadTableView implementation

        public void BuyListMenuSelectedWithIndex(int index)
        {
            // Indexes at or beyond Count, or a null list, are ignored.
            if (menuList != null && index < menuList.Count)
            {
                this.buyListMenuDelegate.BuyListMenuSelected(menuList[index]);
            }
        }

        public int BuyListMenuCount()
        {
            // A null list yields zero rows.
            if (menuList != null)
            {
                return menuList.Count;

            }

            return 0;
        }

        public string BuyListMenuWithIndex(int index)
        {
            // An out-of-range index yields an empty string instead of throwing.
            if (menuList != null && index < menuList.Count)
            {
                return menuList[index];
            }

            return string.Empty;
        }

        #endregion

        #region Outlets

        [Outlet]
        private UITableView menuTableView { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (menuTableView != null)
            {
                menuTableView.Dispose();
                menuTableView = null;
            }
        }

        #endregion
    }
}
