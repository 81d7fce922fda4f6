/*
 * Registers the app's controllers, managers and providers in the shared TinyIoC container, then
 * starts the few that need an explicit start. RegisterClasses must run before InitialiseClasses,
 * because InitialiseClasses resolves those interfaces from TinyIoCContainer.Current. Most managers
 * are registered as their existing Instance objects, so every Resolve returns that same object.
 * Registrations marked AsMultiInstance build a new object on each Resolve instead.
 */
using Grocery.Common;
using TinyIoC;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class GHSGroceryFactory : IGroceryFactory
    {
        const string DisablePredictiveSearchKey = "DisablePredictiveSearch";

        public GHSGroceryFactory()
        {
        }

        public void RegisterClasses()
        {
            var container = TinyIoC.TinyIoCContainer.Current;

            // AsMultiInstance turns this instance registration into one that builds a new
            // FilterOption for each Resolve, so callers do not share filter state.
            container.Register<IFilterOption, FilterOption>(new FilterOption()).AsMultiInstance();
            container.Register<ILanguageController, LanguageController>(new LanguageController());

			//Managers
            container.Register<IGroceryController, GroceryManager>(GroceryManager.Instance);
			container.Register<IAnalyticsController, AnalyticsManager>(AnalyticsManager.Instance());
            container.Register<IBasketController, BasketManager>(BasketManager.Instance);
            container.Register<ISlotController, SlotManager>(SlotManager.Instance);
            container.Register<IDashboardController, DashboardManager>(DashboardManager.Instance);
			container.Register<ICheckoutController, CheckoutManager>(CheckoutManager.Instance);
			container.Register<ISearchController, SearchManager>(SearchManager.Instance);
            container.Register<IAddressController, AddressManager>(AddressManager.Instance);
			container.Register<ISurchargeController, SurchargeManager>(SurchargeManager.Instance);

			container.Register<IPredictiveSearchController, PredictiveSearchController>(new PredictiveSearchController());
			container.Register<ISearchHistoryController, SearchHistoryController>(new SearchHistoryController(5, 1000));
			container.Register<IUserManager, LoginUIManager>(LoginUIManager.Instance);

			// The providers and the view controller factory below are multi-instance, so each
			// Resolve returns a new object rather than the one passed in.
			container.Register<IBookSlotProvider, BookSlotProvider>(new BookSlotProvider()).AsMultiInstance();
            container.Register<IListPendingOrdersProvider, ListPendingOrders>(new ListPendingOrders()).AsMultiInstance();
            container.Register<IGroceryViewControllerFactory, GHSViewControllerFactory>(new GHSViewControllerFactory()).AsMultiInstance();


            container.Register<IOffersMenuProvider, OffersMenuProvider>(new OffersMenuProvider()).AsMultiInstance();
			container.Register<IProductsForSpecialOfferProvider, ProductsForSpecialOfferProvider>(new ProductsForSpecialOfferProvider()).AsMultiInstance();
        }

        public void InitialiseClasses(IGroceryControlDelegate controlDelegate)
        {
            TinyIoCContainer container = TinyIoCContainer.Current;

            // Initialise in this order: language first, then the grocery controller with the
            // caller's delegate, then the dashboard, predictive search and search history; each
            // Resolve returns the object registered in RegisterClasses.
            container.Resolve<ILanguageController>().Initialise();
            container.Resolve<IGroceryController>().Initialise(controlDelegate);
			container.Resolve<IDashboardController>().Initialise();


			// Predictive search is initialised with false here, while the other controllers take
			// no argument or only the delegate.
			container.Resolve<IPredictiveSearchController>().Initialise(false);
            container.Resolve<ISearchHistoryController>().Initialise();
        }
    }
}
