/*
 * Acts as the app's IGroceryViewControllerFactory and builds each screen it is asked for:
 * dashboard panels, refine, offers, shelf and checkout. Each method creates a new view controller
 * on every call and hands it back. ShowCheckoutInNavigationController is the only method that also
 * shows the screen, by pushing it onto the given navigation controller.
 */
using UIKit;
using NorleVio.Core.Config;
using Foundation;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public class GHSViewControllerFactory : IGroceryViewControllerFactory
	{
		public GHSViewControllerFactory()
		{
		}

        public UIViewController SpecialOfferSignedInDashboardViewController(IDashboardiPhoneDelegate dashboardDelegate)
        {
            return new DashboardiPhoneSpecialOffersViewController(dashboardDelegate);
        }

        /// <summary>
        /// Passes the delegate, sort order, filter option and hideSortBy flag straight to a new
        /// RefineViewController.
        /// </summary>
        public IRefineController RefineViewController(Grocery.iOS.RefineViewController.IRefineViewController viewControllerDelegate, NorleVio.Core.Common.SortOrder sortOrder, 
                                                                     Grocery.Common.IFilterOption filterOption, bool hideSortBy)
        {
            return new RefineViewController(viewControllerDelegate, sortOrder, filterOption, hideSortBy);
        }

        /// <summary>
        /// The offer id, promotion and validity all come from the product; the id goes into a new
        /// OffersByIdProvider, which becomes the screen's data source.
        /// </summary>
        public UIViewController OffersViewControllerFromProduct(ProductEntity product, bool showSearch, bool showTitle, bool isFromBasket = false)
        {
            return new OffersViewController(new Grocery.Common.OffersByIdProvider(product.OfferID), product.OfferPromotion, showSearch, showTitle, product.OfferValidity, isFromBasket);
        }

        public UIViewController DashboardWelcomeViewController(IDashboardDelegate dashboardDelegate)
        {
            return new DashboardGuestWelcomeController(dashboardDelegate);
        }

        /// <summary>
        /// The category id becomes a ShelfProvider and the name is passed on for display.
        /// </summary>
        public UIViewController ShelfViewController(string categoryId, string categoryName)
        {
            return new ShelfViewController(new Grocery.Common.ShelfProvider(categoryId), categoryName);
        }

        /// <summary>
        /// Does nothing when navigationController is null; otherwise it pushes a new
        /// CheckoutViewController with animation.
        /// </summary>
        public void ShowCheckoutInNavigationController(UIKit.UINavigationController navigationController, bool showAmendCoupons)
        {
            if (navigationController != null)
            {
				CheckoutViewController checkoutController = new CheckoutViewController(showAmendCoupons);
                navigationController.PushViewController(checkoutController, true);
            }
        }
	}
}
