/*
 * Shows the products of one seasonal buy list category on the shared base product screen, with the
 * buy list controller as the product source. The table height depends on amend-order mode and
 * screen size. The first appearance starts a forced update, or shows progress if one is already
 * running. Each appearance logs a page name that includes the category.
 */
using System;

using CoreGraphics;
using Foundation;
using UIKit;

using NorleVio.Core.ActionVOs;
using Grocery.Common;
using Galtatia.Common.Providers;
using NorleVio.Core.UI.iOS;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    [Register("BuyListViewController")]
    public class BuyListViewController : BaseProductViewController
    {
        #region fields
        private bool initialised = false;

        private string buylistCategory = string.Empty;
        #endregion

        #region constructors
        /// <summary>
        /// A null or empty category is stored as an empty string. BuyListMenuSelected also passes
        /// an empty string for "All".
        /// </summary>
        public BuyListViewController(string buylistCategory) : 
        base (GroceryIOC.Resolve<IBuyListController>("G00004704"), "BuyListViewController", null, new GroceryNavBar(), true, true)
            {
                this.buylistCategory = buylistCategory;

                if (string.IsNullOrEmpty(buylistCategory))
                {
                    this.buylistCategory = string.Empty;
                }
            }
        #endregion

        #region UIViewController overrides

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Amend-order mode shortens the table: 433 instead of 506 points on the taller phone
            // (73 less), and 353 instead of 418 otherwise (65 less).
            if (groceryController.IsInAmendOrderMode())
            {
                this.productTableView.Frame = new CGRect(0, 0, 320, iOSUtils.UserInterfaceIsPhone5 ? 433 : 353);
            }
            else
            {
                this.productTableView.Frame = new CGRect(0, 0, 320, iOSUtils.UserInterfaceIsPhone5 ? 506 : 418);
            }
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // Unlike the container, the flag is set at once, so only the first appearance updates
            // or shows progress, whatever the outcome.
            if (!initialised)
            {
                initialised = true;

                if (this.productProvider.State() == ProviderState.Updating)
                {
                    this.ShowProgress(true, false);
                }
                else
                {
                    this.productProvider.Update(true);
                }
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // For an empty category the page name ends in "Seasonal Buylists - ".
            GroceryIOC.Resolve<IAnalyticsController>(null).TrackPageName("Seasonal Buylists - " + buylistCategory, false);
        }

        #endregion

        #region IDisposable implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseDesignerOutlets();
            }
            base.Dispose(disposing);
        }

        void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
