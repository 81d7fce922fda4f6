/*
 * Shows the products of one shopping list under a fixed 46-point title header, and switches
 * between the product table and an error state depending on what the product provider returns.
 * ViewDidLoad builds the header, sizes the table to sit below it and starts a provider update. The
 * result arrives in HandleProviderUpdated or HandleProviderUpdateError. On most errors an OK or
 * retry alert is shown, and its callbacks check the product count again to pick the error state or
 * the table. The retry button hands control back to the provider.
 */
using System;
using NorleVio.Clubcard.Entity;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.IAPIServiceGateways;
using NorleVio.Core.IOC;
using NorleVio.CustomException;
using NorleVio.Grocery.API;
using NorleVio.Grocery.API.SHCOrder;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Lib.Core;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using Grocery.iOS.Analytics;
using Grocery.Resources;
using Galtatia.Common.Analytics;
using Galtatia.Common.General;
using Galtatia.Common.Providers;
using Galtatia.iOS.BusinessLayer.Analytics.LiveLabels;
using Galtatia.iOS.Common.PopUps;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using UIKit;
using System.Drawing;
using System.Linq;

namespace Grocery.iOS
{
    public class ShoppingListViewController : BasePagedProductViewController
    {
        /// <summary>
        /// Holds the background image and title label; it is built in ViewDidLoad and pinned to the
        /// top of the view.
        /// </summary>
        UIView headerView;
        /// <summary>
        /// Set only by the constructor and shown in the header label; it does not change the
        /// navigation title.
        /// </summary>
        string title;

        public ShoppingListViewController (ShoppingListProductsProvider shoppingListProductsProvider, string title)
            : base (shoppingListProductsProvider, null, null, new GroceryNavBar (), true, true)
        {
            this.title = title;
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            // The header is a fixed 320 by 46 points, and the table below is placed at y = 46 to
            // start exactly where the header ends.
            headerView = new UIView (new CGRect (0, 0, 320, 46));
            headerView.BackgroundColor = UIColor.Clear;
            headerView.ClipsToBounds = false;

            var headerImageView = new UIImageView (new CGRect (0, 0, 320, 46));
            headerImageView.Image = UIImage.FromFile ("Images/BookASlot/background_non_selectable_grey.png");

            // The label sits one point above the header's top and is 45 points tall, so it still
            // ends inside the 46-point header.
            var headerLabel = new UILabel (new CGRect (10, -1, 244, 45));
            headerLabel.Font = UIFontExtensions.GaltatiaBoldFont (19f);
            headerLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();
            headerLabel.Text = title;

            headerView.AddSubview (headerImageView);
            headerView.AddSubview (headerLabel);
            View.AddSubview (headerView);

            // In amend-order mode the table is 73 points shorter on both screen sizes (457 − 384 =
            // 73 and 370 − 297 = 73), leaving that much space free below it.
            if (GroceryIOC.Resolve <IGroceryController> ().IsInAmendOrderMode ())
                this.productTableView.Frame = new CGRect (0, 46, 320, iOSUtils.UserInterfaceIsPhone5 ? 384 : 297);
            else
                this.productTableView.Frame = new CGRect (0, 46, 320, iOSUtils.UserInterfaceIsPhone5 ? 457 : 370);
            // The update runs only after the table frame is set, so the first results are drawn at
            // the final size.
            productProvider.Update (true);
        }

        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear (animated);
            GroceryIOC.Resolve <IAnalyticsController> ().TrackPageName ("Shopping Lists");
        }

        protected override void HandleProviderUpdated (ActionResponse response)
        {
            base.HandleProviderUpdated (response);
            // A null list and an empty list are treated alike: both show the error state instead
            // of an empty table.
            if (productProvider.ProductList () == null || productProvider.ProductList ().Count () == 0)
                ShowErrorState ();
            else
                RemoveErrorState ();       
        }

        protected override void HandleProviderUpdateError (ActionResponse response)
        {
            ShowProgress (false);
            var showOnErrorView = false;
            // With no products on screen, status code 2230 shows only the error state and no
            // alert. Any other code clears the error state and falls through to an alert.
            if (this.productProvider.ProductCount () == 0) {
                if (response.ResponseVO.StatusCode == 2230)
                    ShowErrorState ();
                else {
                    RemoveErrorState ();
                    showOnErrorView = true;
                }
            } else {
                // When products are already shown, the base class handles the error first and the
                // existing list stays visible behind the alert.
                base.HandleProviderUpdateError (response);
                showOnErrorView = true;
            }

            if (showOnErrorView) {
                // The status code chooses between an alert with a retry button and a plain OK
                // alert. Both alerts use the same error and application contexts.
                if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode (response.ResponseVO.StatusCode))
                    AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ListFavourites, ApplicationContext.Lastorder, HandleLastOrderRetryAlert);
                else
                    AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListFavourites, ApplicationContext.Lastorder, HandleLastOrderNormalAlert);
            }
        }

        /// <summary>
        /// Runs after the OK alert is dismissed, so the error state reflects whatever products the
        /// provider holds at that moment.
        /// </summary>
        void HandleLastOrderNormalAlert (object sender, UIButtonEventArgs e)
        {
            if (productProvider.ProductCount () == 0) {
                ShowErrorState ();
            } else {
                RemoveErrorState ();
            }
        }

        void HandleLastOrderRetryAlert (object sender, UIButtonEventArgs e)
        {
            // Button index 1 asks the provider to retry. Any other button behaves like the OK
            // alert and rechecks the product count.
            if (e.ButtonIndex == 1) {
                productProvider.Retry ();
            } else {
                if (productProvider.ProductCount () == 0) {
                    ShowErrorState ();
                } else {
                    RemoveErrorState ();
                }
            }
        }
    }
}
