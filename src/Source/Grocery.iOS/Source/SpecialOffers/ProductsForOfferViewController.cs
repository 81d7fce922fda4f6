/*
 * Shows the products in one special offer as a paged sort-and-filter list, passing the same
 * provider for both of the base controller's provider arguments. The page is titled with the menu
 * title, has no sort button, and loads when the view loads and again after sign-in. A provider
 * failure leads either to an error state or to an alert, and the alert's buttons decide whether to
 * retry or what to show next.
 */
using NorleVio.Core.ActionVOs;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using UIKit;

namespace Grocery.iOS
{
    [Register("ProductsForOfferViewController")]
    public class ProductsForOfferViewController : BaseSortFilterPagedViewController
    {
        private string menuTitle;

        public ProductsForOfferViewController(IProductsForSpecialOfferProvider productsForSpecialOfferProvider, string menuTitle)
            : base(productsForSpecialOfferProvider, productsForSpecialOfferProvider, "ProductsForOfferViewController", null, new GroceryNavBar(), true, true)
        {
            // A null title is turned into an empty string, so the later checks and the sort filter
            // view title never see null.
            if (!string.IsNullOrEmpty(menuTitle))
            {
                this.menuTitle = menuTitle;
            }
            else
            {
                this.menuTitle = string.Empty;
            }
        }

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        #region Base view controller overrides
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            if (!string.IsNullOrEmpty(menuTitle))
            {
                // Page tracking is skipped when the title is empty.
                GroceryIOC.Resolve<IAnalyticsController>().TrackPageName(menuTitle, false);
            }
        }

        #endregion

        #region Base paged results view controller overrides

        public override void ViewDidLoad()
        {

            base.ViewDidLoad();

            sortFilterView.Title = menuTitle;

            sortFilterView.HideSortByButton();

            // Starts the first load after the title and buttons have been configured.
            productProvider.Update(false);
        }

        protected override void HandleProviderUpdateError(ActionResponse response)
        {
            // The progress indicator is hidden and the filter view is told of the failure before
            // the code decides how to report it.
            ShowProgress(false, false);
            sortFilterView.ProviderResultError();

            bool showAlert = false;

            // With nothing loaded, status code 2230 shows the error state at once with no alert;
            // any other code clears the error state and shows an alert instead.
            if (productProvider.ProductCount() == 0)
            {
                if (response.ResponseVO.StatusCode == 2230)
                {
                    ShowErrorState();
                }
                else
                {
                    RemoveErrorState();
                    showAlert = true;
                }

            }
            else
            {
                // When products are already on screen, the base handling runs and an alert is
                // always shown as well.
                base.HandleProviderUpdateError(response);
                showAlert = true;
            }

            if (showAlert)
            {
                // The alert offers a retry only when AppDelegate says this status code needs one;
                // its message depends on whether a sort or filter is applied.
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ProductSearch, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchWithManyNoResultMessage : ApplicationContext.ListProductSearchWithManyNoResultMessage, HandleListProductsRetryAlert);
                }
                else
                {
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ProductSearch, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchWithManyNoResultMessage : ApplicationContext.ListProductSearchWithManyNoResultMessage, HandleListProductsNormalAlert);
                }
            }

            // Runs on every error path, including the ones that show no alert.
            sortFilterView.ResetSortFilterState();
        }

        private void HandleListProductsNormalAlert(object sender, UIButtonEventArgs e)
        {
            // After the OK alert closes, an empty list falls back to the error state and a
            // non-empty one clears it.
            if (productProvider.ProductCount() == 0)
            {
                ShowErrorState();
            }
            else
            {
                RemoveErrorState();
            }
        }

        private void HandleListProductsRetryAlert(object sender, UIButtonEventArgs e)
        {
            // Button index 1 asks the provider to retry; any other button acts like the OK alert
            // handler.
            if (e.ButtonIndex == 1) //ie. Retry
            {
                productProvider.Retry();
            }
            else
            {
                if (productProvider.ProductCount() == 0)
                {
                    ShowErrorState();
                }
                else
                {
                    RemoveErrorState();
                }
            }
        }

        protected override void HandleUserSignedIn()
        {
            base.HandleUserSignedIn();
            // Reloads the list after the base sign-in handling has run.
            productProvider.Update(false);
        }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
