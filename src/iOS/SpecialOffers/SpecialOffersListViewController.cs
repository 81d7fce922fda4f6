/*
 * Lists special-offer menu entities in a nib-loaded table. A SpecialOffersMenuTableViewSource
 * reads the count and entries through the ISpecialOffersTableView methods here and reports taps by
 * index. Those taps become OfferMenuSelected(name, id) calls on the delegate. On iPad, the row at
 * initialIndex is preselected at load and, on the first appearance only, reported to the delegate
 * so its offers open without a tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    [Register("SpecialOffersListViewController")]
    public class SpecialOffersListViewController : UIViewController, ISpecialOffersTableView
    {
        private ISpecialOffersMenuDelegate specialOffersMenuDelegate;
        private List<ListSpecialOffersMenuEntity> menuEntityList = null;
        private bool initialised = false;
        private int initialIndex;

        /// <summary>
        /// On iPad, initialIndex is used to index the list without a range check, so it must be a
        /// valid row.
        /// </summary>
        public SpecialOffersListViewController(List<ListSpecialOffersMenuEntity> theMenuEntityList,
            int initialIndex,
            ISpecialOffersMenuDelegate theDelegate) : base("SpecialOffersListViewController", null)
        {
            this.initialIndex = initialIndex;
            menuEntityList = theMenuEntityList;
            specialOffersMenuDelegate = theDelegate;
        }

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.SetAccessibilityId("promotion_home_accessibility_id");
            this.menuTableView.Source = new SpecialOffersMenuTableViewSource(this);
            this.menuTableView.ReloadData();

            if (iOSUtils.IsiPad)
            {
                // Selects the starting row without animation. This does not trigger the source's
                // selection callbacks, so ViewDidAppear notifies the delegate itself.
                this.menuTableView.SelectRow(NSIndexPath.FromRowSection(this.initialIndex, 0), false,
                    UITableViewScrollPosition.None);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // The flag limits the automatic selection to the first appearance.
            if (!initialised)
            {
                initialised = true;
                if (iOSUtils.IsiPad)
                {
                    this.specialOffersMenuDelegate.OfferMenuSelected(this.menuEntityList[this.initialIndex].Name,
                        this.menuEntityList[this.initialIndex].Id);
                }
            }
        }

        #region ISpecialOffersTableView implementation

        public void SpecialOfferMenuSelectedWithIndex(int index)
        {
            // A null list or an index at or beyond Count is ignored.
            if ((menuEntityList != null) && (index < menuEntityList.Count))
            {
                ListSpecialOffersMenuEntity menuEntity = this.menuEntityList[index];
                specialOffersMenuDelegate.OfferMenuSelected(menuEntity.Name, menuEntity.Id);
            }
        }

        public int SpecialOfferMenuCount()
        {
            // A null list yields zero rows.
            if (menuEntityList != null)
            {
                return menuEntityList.Count;
            }
            return 0;
        }

        public ListSpecialOffersMenuEntity SpecialOfferMenuWithIndex(int index)
        {
            // An out-of-range index returns null, which callers must handle.
            if ((menuEntityList != null) && (index < menuEntityList.Count))
            {
                return menuEntityList[index];
            }
            return null;
        }

        #endregion

        #region Outlets

        [Outlet]
        private UITableView menuTableView { get; set; }

        /// <summary>
        /// Disposes the table outlet if set and clears its reference.
        /// </summary>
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
