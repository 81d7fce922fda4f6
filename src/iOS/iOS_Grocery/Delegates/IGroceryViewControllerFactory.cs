/*
 * Builds the app's screens, namely dashboard, special-offer, refine, product-offer and shelf
 * views, and shows checkout inside a given navigation controller.
 */
using Grocery.Common;
using NorleVio.Grocery.Entity.Tactical;
using UIKit;

namespace Grocery.iOS
{
    public interface IGroceryViewControllerFactory
    {
        UIViewController SpecialOfferSignedInDashboardViewController(IDashboardiPhoneDelegate dashboardDelegate);
        /// <summary>
        /// Returns an IRefineController rather than a bare UIViewController, so the caller also
        /// gets a way to show progress.
        /// </summary>
        IRefineController RefineViewController(RefineViewController.IRefineViewController viewControllerDelegate, NorleVio.Core.Common.SortOrder sortOrder, IFilterOption filterOption, bool hideSortBy);
        /// <summary>
        /// isFromBasket defaults to false when omitted.
        /// </summary>
        UIViewController OffersViewControllerFromProduct(ProductEntity product, bool showSearch, bool showTitle, bool isFromBasket = false);
        UIViewController DashboardWelcomeViewController(IDashboardDelegate dashboardDelegate);
        UIViewController ShelfViewController(string categoryId, string categoryName);
        void ShowCheckoutInNavigationController(UINavigationController navigationController, bool showAmendCoupons);
    }
}
