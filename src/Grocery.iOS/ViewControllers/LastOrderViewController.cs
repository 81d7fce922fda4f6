/*
 * Shows the products of the user's last order in a paged product table and loads them when the
 * view loads. It switches between the list and an empty state depending on the result. On load the
 * table's height is chosen by amend-order mode and screen size, and the designer table outlet is
 * hidden in favour of the base product table. Load errors either show the empty state or an OK or
 * OK/Retry alert, whose button handlers re-check the product count.
 */
using NorleVio.Grocery.Action;
using NorleVio.Grocery.Entity.Tactical;
using Foundation;
using System;
using System.Linq;
using Galtatia.Common.Providers;
using UIKit;

namespace Grocery.iOS
{
    using CoreGraphics;
    using NorleVio.Core.ActionVOs;
    using Grocery.Common;
    using Grocery.Resources;
    using NorleVio.Core;
    using NorleVio.Grocery.Dao;
    using NorleVio.Grocery.Entity.Dao;
    using NorleVio.Grocery.Util;
    using Galtatia.Common.Model;
    using Galtatia.iOS.Utils;

    [Register("LastOrderViewController")]
    public class LastOrderViewController : BasePagedProductViewController
	{
		/// <summary>
		/// Only the product provider is passed; the base class gets null for its second and third
		/// arguments.
		/// </summary>
		public LastOrderViewController (ListLastOrderProvider lastOrderProvider) : base(lastOrderProvider, null, null, new GroceryNavBar(), true, true)
		{
		}
 
		public override void DidReceiveMemoryWarning(){
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{
            base.ViewDidLoad ();

            // In amend-order mode the table is 73 points shorter on both screen sizes: 430 instead
            // of 503, or 343 instead of 416.
            if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                this.productTableView.Frame = new CGRect(0, 0, 320, iOSUtils.UserInterfaceIsPhone5 ? 430 : 343);
            }
            else
            {
                this.productTableView.Frame = new CGRect(0, 0, 320, iOSUtils.UserInterfaceIsPhone5 ? 503 : 416);
            }
			// The outlet table stays hidden; products are shown in the base class's
			// productTableView.
			lastOrderTableView.Hidden = true;
            productProvider.Update(false);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Last Order", false);
		}

        /// <summary>
        /// After the base class updates the table, a null or empty list shows the empty state
        /// instead.
        /// </summary>
        protected override void HandleProviderUpdated(ActionResponse response)
        {
            base.HandleProviderUpdated(response);

            if (productProvider.ProductList() == null || productProvider.ProductList().Count() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }
        }

        /// <summary>
        /// With no products and status 2230 the empty state is shown and no alert is raised. Any
        /// other failure raises an alert, and when products already exist the base error handling
        /// runs first.
        /// </summary>
        protected override void HandleProviderUpdateError(ActionResponse response)
        {
            this.ShowProgress(show: false);

            var showToast = false;
            if (this.productProvider.ProductCount() == 0)
            {
                if (response.ResponseVO.StatusCode == 2230)
                {
                    //There was no error, the product list was just empty.
                    ShowErrorState();
                }
                else
                {
                    RemoveErrorState();
                    showToast = true;
                }
            }
            else
            {
                base.HandleProviderUpdateError(response);
                showToast = true;
            }
            if (showToast)
            {
                // Retryable status codes get an OK/Retry alert and the rest a plain OK alert. The
                // ListFavourites error context is paired here with the Lastorder application
                // context.
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(response,
                                                            ApiErrorContext.ListFavourites,
                                                            ApplicationContext.Lastorder,
                                                            HandleLastOrderRetryAlert
                                                            );
                }
                else
                {
                    AppDelegate.Instance().ShowOkAlert(response,
                                                       ApiErrorContext.ListFavourites,
                                                       ApplicationContext.Lastorder,
                                                       HandleLastOrderNormalAlert);
                }
            }
        }

        void HandleLastOrderNormalAlert(object sender, UIButtonEventArgs e)
        {
            if (productProvider.ProductCount() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }
        }

        void HandleLastOrderRetryAlert(object sender, UIButtonEventArgs e)
        {
            // Button index 1 retries the load; any other button sets the empty state from the
            // current product count.
            if (e.ButtonIndex == 1)
            {
                productProvider.Retry();
            }
            else
            {
                if (productProvider.ProductCount() == 0)
                {
                    this.ShowErrorState();
                }
                else
                {
                    this.RemoveErrorState();
                }
            }
        }

        /// <summary>
        /// Table view connected from the designer; it is hidden in ViewDidLoad and disposed in
        /// ReleaseDesignerOutlets.
        /// </summary>
        [Outlet]
        UITableView lastOrderTableView { get; set; }

        void ReleaseDesignerOutlets(){ 

            if (lastOrderTableView != null) {
                lastOrderTableView.Dispose ();
                lastOrderTableView = null;
            }
        }
	}
}
