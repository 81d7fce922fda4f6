/*
 * Shows the user's usual products in a sortable, filterable paged table, titled from the usuals
 * resource. Loading starts when the view loads, and each appearance is tracked as the "Usuals"
 * page. After a load, an empty list switches to the empty state. Errors either show that state or
 * an OK or OK/Retry alert, and the sort/filter view is told of the error and reset after each
 * failure.
 */
using NorleVio.Grocery.Action;
using Foundation;
using Grocery.Common;
using System;
using System.Linq;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using UIKit;
namespace Grocery.iOS
{
    using CoreGraphics;
    using NorleVio.Core.ActionVOs;
    using Galtatia.Common.ViewControllers;
    using NorleVio.Grocery.Entity.Tactical;
    using NorleVio.Core;
    using Grocery.Resources;
	
    [Register("MyUsualsViewController")]
    public class MyUsualsViewController : BaseSortFilterPagedViewController
    {
        /// <summary>
        /// The same provider fills both provider arguments of the sort/filter paged base class.
        /// </summary>
        public MyUsualsViewController(UsualsProvider usualsProvider)
            : base(usualsProvider, usualsProvider, null, null, new GroceryNavBar(), true, true)
        {
        }

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            sortFilterView.Title = GroceryResources.Avocado_My_usuals_Title;
            // Update(false) starts the first load; its events arrive at the handlers below.
            productProvider.Update(false);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Usuals", false);
        }

        protected override string AnalyticPageName()
        {
            return "Usuals";
        }

        /// <summary>
        /// After the base class updates the table, a null or empty list shows the empty state.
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
        /// With no products and status 2230 only the empty state is shown. Any other failure raises
        /// an alert, with the base error handling also run when products already exist.
        /// </summary>
        protected override void HandleProviderUpdateError(ActionResponse response)
        {
            this.ShowProgress(show: false);

            sortFilterView.ProviderResultError();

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
                // context is SortFilter whenever a sort or filter is applied, otherwise
                // ListUsuals.
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(response,
                                                            ApiErrorContext.ListUsuals,
                                                            sortFilterView.SortFilterApplied() ? ApplicationContext.SortFilter : ApplicationContext.ListUsuals,
                                                            HandleListUsualsRetryAlert
                                                            );
                }
                else
                {
                    AppDelegate.Instance().ShowOkAlert(response,
                                                       ApiErrorContext.ListUsuals,
                                                       sortFilterView.SortFilterApplied() ? ApplicationContext.SortFilter : ApplicationContext.ListUsuals,
                                                       HandleListUsualsNormalAlert);
                }
            }
            // Runs after every error, whether or not an alert was shown.
            sortFilterView.ResetSortFilterState();
        }

        void HandleListUsualsNormalAlert(object sender, UIButtonEventArgs e)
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

        void HandleListUsualsRetryAlert(object sender, UIButtonEventArgs e)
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
        /// Empty; this screen has no designer outlets to release.
        /// </summary>
        void ReleaseDesignerOutlets(){ }
    }
}
