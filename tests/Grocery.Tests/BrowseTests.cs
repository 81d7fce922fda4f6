/*
 * UI scenarios for browsing the range, a shelf's refine, search and its history, the barcode scan,
 * a product's details and the basket rules. Each test starts the app against its local back end
 * with LaunchAgain, which marks the language and onboarding as seen so the dashboard comes up
 * first. UIKit objects are read through app.Read and changed through app.Do, Tap, TapRow and Type.
 * Anything loaded from the back end is awaited with WaitFor before it is asserted. The helpers at
 * the end find screens, cells and buttons by walking the view tree and reading the texts a user
 * would see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using Grocery.iOS;
using Grocery.Resources;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// Browsing the range, a shelf with its sort and filter, the search, the barcode scan and a product's details.
	/// </summary>
	public class BrowseTests
	{
		#region Browse

		/// <summary>
		/// Each test passes its static scenario to Isolated.Run instead of running the steps in its
		/// own body; every test below follows this pattern.
		/// </summary>
		[Fact]
		public void ShopAllDrillsDownToAnAislesShelfOfProducts() { Isolated.Run(ShopAllDrillsDownToAnAislesShelfOfProductsScenario); }

		static void ShopAllDrillsDownToAnAislesShelfOfProductsScenario()
		{
			// Disposing the app at the end of the using block terminates it and stops its back
			// end.
			using (var app = App.LaunchAgain())
			{
				// The cast yields null until the dashboard is the top screen, so WaitFor keeps
				// polling until it is.
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				app.Tap(app.WaitFor(() => Button(dashboard.View, GroceryResources.DASHBOARD_SHOP_ALL_GROCERIES), "the Shop all button"));

				var shop = app.WaitFor(() => app.Top as ShowAllGroceryContainerbaseViewController, "the shop screen");
				// The table is the shop screen's ShopTableView outlet, read by reflection from its
				// ShopViewConroller child.
				var table = app.Read(() => App.Outlet<UITableView>(shop.ChildViewControllers.OfType<ShopViewConroller>().Single(), "ShopTableView"));
				// The departments arrive asynchronously, so their exact order is compared only
				// after one of them has appeared.
				app.WaitFor(() => CellTexts(table).Contains("Food Cupboard"), "the super departments");
				Assert.Equal(new[] { "Fresh Food", "Food Cupboard", "Drinks" }, app.Read(() => CellTexts(table)));

				// The same table is reloaded with the next level after each tap, so the one
				// reference serves departments, aisles and shelves.
				TapRow(app, table, "Food Cupboard");
				Assert.Equal(new[] { "Breakfast", "Tins & Cans", "Crisps, Snacks & Biscuits" }, app.Read(() => CellTexts(table)));
				TapRow(app, table, "Tins & Cans");
				Assert.Equal(new[] { "Beans & Tomatoes" }, app.Read(() => CellTexts(table)));
				TapRow(app, table, "Beans & Tomatoes");

				var shelf = app.WaitFor(() => app.Top as ShelfViewController, "the shelf");
				app.WaitFor(() => ProductNames(shelf).Count == 3, "the shelf's products");
				// ProductNames takes each cell's first shown text, so this compares the product
				// names in the order the shelf shows them.
				Assert.Equal(new[] { "Example Baked Beans In Tomato Sauce 420G", "Example Chopped Tomatoes 400G", "Example Red Kidney Beans 400G" }, app.Read(() => ProductNames(shelf)));
				// An exact match against any label in the product table, not a substring search.
				Assert.Contains("£0.85", app.Read(() => App.Texts(ProductTable(shelf)).ToList()));
				// The aisle's name appears somewhere on the shelf screen outside the product table
				// as well.
				Assert.Contains("Beans & Tomatoes", app.Read(() => App.Texts(shelf.View).ToList()));
			}
		}

		#endregion

		#region Shelf

		[Fact]
		public void AddAndRemoveOnTheShelfShowTheQuantityAndTheBasketTotal() { Isolated.Run(AddAndRemoveOnTheShelfShowTheQuantityAndTheBasketTotalScenario); }

		static void AddAndRemoveOnTheShelfShowTheQuantityAndTheBasketTotalScenario()
		{
			using (var app = App.LaunchAgain())
			{
				// Adding needs a signed-in user; without it the add opens the sign-in screen, as
				// AddingWhenSignedOutAsksToSignIn shows.
				app.SignIn();
				var shelf = OpenShelf(app, "Food Cupboard", "Tins & Cans", "Beans & Tomatoes");
				const string beans = "Example Baked Beans In Tomato Sauce 420G";

				app.Tap(app.Read(() => CellButton(shelf, beans, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM)));
				// Checked right after the first add, without waiting: the remove button is already
				// enabled.
				Assert.True(app.Read(() => CellButton(shelf, beans, GroceryResources.AVOCADO_ACCESSIBILITY_REMOVE_ITEM).Enabled));
				app.Tap(app.Read(() => CellButton(shelf, beans, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM)));
				// Two tins at £0.85 each: 2 × 0.85 = £1.70, matched exactly against a label in the
				// basket bar.
				app.WaitFor(() => BasketBarTexts(shelf).Contains("£1.70"), "the basket total of two tins");
				app.WaitFor(() => CellQuantity(shelf, beans) == "2", "the quantity in the cell");

				app.Tap(app.Read(() => CellButton(shelf, beans, GroceryResources.AVOCADO_ACCESSIBILITY_REMOVE_ITEM)));
				// One removal leaves 1 × 0.85 = £0.85.
				app.WaitFor(() => BasketBarTexts(shelf).Contains("£0.85"), "the basket total of one tin");
				Assert.Equal("1", app.Read(() => CellQuantity(shelf, beans)));
				// A product that was never touched still shows a quantity of 0.
				Assert.Equal("0", app.Read(() => CellQuantity(shelf, "Example Chopped Tomatoes 400G")));
			}
		}

		[Fact]
		public void RefineSortsTheShelfByPriceThenFiltersItsNewProducts() { Isolated.Run(RefineSortsTheShelfByPriceThenFiltersItsNewProductsScenario); }

		static void RefineSortsTheShelfByPriceThenFiltersItsNewProductsScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var shelf = OpenShelf(app, "Fresh Food", "Fruit & Veg", "Fruit");
				// The fruit shelf holds four products, and they must have loaded before the refine
				// is opened.
				app.WaitFor(() => ProductNames(shelf).Count == 4, "the fruit");

				var refine = OpenRefine(app, shelf);
				// Row 1 of section 0 is the choice the following assertions expect to order the
				// shelf by price.
				app.TapRow(App.Outlet<UITableView>(refine, "refineTableView"), NSIndexPath.FromRowSection(1, 0));
				app.Tap(app.Read(() => BarButton(refine, GroceryResources.Apply_Button)));
				// The refine screen is modal; it has closed once the modal navigation controller
				// is gone or shows something else.
				app.WaitFor(() => AppDelegate.Instance().ModalNavController == null || AppDelegate.Instance().ModalNavController.TopViewController != refine, "the refine screen to close");
				// The first name changing is the sign that the shelf has reloaded in its new
				// order.
				app.WaitFor(() => ProductNames(shelf).FirstOrDefault() == "Example Bananas 5 Pack", "the shelf sorted by price");
				Assert.Equal(new[] { "Example Bananas 5 Pack", "Example Fairtrade Bananas 5 Pack", "Example Conference Pears 4 Pack", "Example Pink Lady Apples 4 Pack" }, app.Read(() => ProductNames(shelf)));

				refine = OpenRefine(app, shelf);
				// Row 1 of section 1 keeps only the new products. The price sort chosen before
				// stays in place, and only one banana pack is left.
				app.TapRow(App.Outlet<UITableView>(refine, "refineTableView"), NSIndexPath.FromRowSection(1, 1));
				app.Tap(app.Read(() => BarButton(refine, GroceryResources.Apply_Button)));
				app.WaitFor(() => ProductNames(shelf).Count == 1, "the new products only");
				Assert.Equal("Example Fairtrade Bananas 5 Pack", app.Read(() => ProductNames(shelf).Single()));
			}
		}

		#endregion

		#region Search

		[Fact]
		public void TypingSuggestsTermsAndSearchingShowsThePagedResults() { Isolated.Run(TypingSuggestsTermsAndSearchingShowsThePagedResultsScenario); }

		static void TypingSuggestsTermsAndSearchingShowsThePagedResultsScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var search = OpenSearch(app);
				var field = app.Read(() => SearchField(search));
				var predictive = app.Read(() => App.Outlet<UITableView>(search, "predictiveTableView"));

				// The field must be first responder before anything is typed, as with a real
				// keyboard.
				app.Do(() => field.BecomeFirstResponder());
				app.Type(field, "bea");
				// The suggestions load asynchronously; the first row always echoes the typed text
				// as a search for it.
				app.WaitFor(() => CellTexts(predictive).Contains("Beans"), "the suggestions");
				Assert.Equal("Search for \"bea\"", app.Read(() => CellTexts(predictive).First()));
				Assert.False(app.Read(() => predictive.Hidden));

				// Type empties the field first, so this replaces "bea" rather than appending to
				// it; the trailing newline acts as the keyboard's Search key.
				app.Type(field, "example\n");
				// All 31 results are expected as product cells, so every page has to have loaded
				// before the count matches.
				app.WaitFor(() => ProductNames(search).Count == 31, "every page of the results");
				Assert.Contains("31 " + GroceryResources.AVOCADO_SEARCH_RESULTS_LABEL, app.Read(() => App.Texts(search.View).ToList()));
				// Once a search runs, the suggestion table is hidden again.
				Assert.True(app.Read(() => predictive.Hidden));
			}
		}

		[Fact]
		public void RefiningTheSearchResultsSortsThemFromZToA() { Isolated.Run(RefiningTheSearchResultsSortsThemFromZToAScenario); }

		static void RefiningTheSearchResultsSortsThemFromZToAScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var search = OpenSearch(app);
				Search(app, search, "beans");
				app.WaitFor(() => ProductNames(search).Count == 2, "the beans");

				app.Tap(app.Read(() => Button(search.View, GroceryResources.RefineTitle)));
				var refine = app.WaitFor(() => AppDelegate.Instance().ModalNavController == null ? null : AppDelegate.Instance().ModalNavController.TopViewController as RefineViewController, "the refine screen");
				// Row 4 of section 0 is the choice that orders the results from Z to A, as the two
				// names checked below show.
				app.TapRow(App.Outlet<UITableView>(refine, "refineTableView"), NSIndexPath.FromRowSection(4, 0));
				app.Tap(app.Read(() => BarButton(refine, GroceryResources.Apply_Button)));

				app.WaitFor(() => ProductNames(search).FirstOrDefault() == "Example Red Kidney Beans 400G", "the beans from Z to A");
				Assert.Equal(new[] { "Example Red Kidney Beans 400G", "Example Baked Beans In Tomato Sauce 420G" }, app.Read(() => ProductNames(search)));
				Assert.Contains("2 " + GroceryResources.AVOCADO_SEARCH_RESULTS_LABEL, app.Read(() => App.Texts(search.View).ToList()));
			}
		}

		[Fact]
		public void ASearchThatFindsNothingShowsTheEmptyState() { Isolated.Run(ASearchThatFindsNothingShowsTheEmptyStateScenario); }

		static void ASearchThatFindsNothingShowsTheEmptyStateScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var search = OpenSearch(app);
				Search(app, search, "caviar");
				app.WaitFor(() => App.Texts(search.View).Contains(GroceryResources.No_Products_Found_Message), "the empty state");
				Assert.Empty(app.Read(() => ProductNames(search)));
				// Finding nothing is shown as the empty state, not as an error alert.
				Assert.Null(app.Alert);
			}
		}

		[Fact]
		public void PastSearchesShowInTheHistoryUntilCleared() { Isolated.Run(PastSearchesShowInTheHistoryUntilClearedScenario); }

		static void PastSearchesShowInTheHistoryUntilClearedScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var search = OpenSearch(app);
				Search(app, search, "cola");
				app.WaitFor(() => ProductNames(search).Count == 2, "the colas");
				Search(app, search, "milk");
				app.WaitFor(() => ProductNames(search).Count == 3, "the milks");

				// With the field empty, the history table comes back, newest search first: Milk
				// above Cola.
				ClearSearchField(app, search);
				var history = app.Read(() => App.Outlet<UITableView>(search, "searchTableView"));
				Assert.False(app.Read(() => history.Hidden));
				Assert.Equal(new[] { "Milk", "Cola" }, app.Read(() => CellTexts(history)));
				Assert.False(app.Read(() => App.Outlet<UIView>(search, "frequentSearchView").Hidden));

				// Tapping a history row runs that search again without typing.
				TapRow(app, history, "Cola");
				app.WaitFor(() => ProductNames(search).Count == 2, "the colas again");
				// While results are shown, neither the history header nor its clear button is
				// visible.
				Assert.DoesNotContain(GroceryResources.AVOCADO_SEARCH_HISTORY_HEADER, app.Read(() => App.Texts(search.View).ToList()));
				Assert.False(app.Read(() => App.Shown(App.Outlet<UIButton>(search, "clearHistoryButton"))));

				ClearSearchField(app, search);
				app.Tap(app.Read(() => App.Outlet<UIButton>(search, "clearHistoryButton")));
				// Clearing the history asks for confirmation first; answering YES empties the
				// table and hides the frequent search view.
				Assert.Equal(GroceryResources.AVOCADO_SEARCH_CLEAR_ALL_HISTORY_MESSAGE, app.Alert.Message);
				app.Answer(GroceryResources.YES);
				Assert.Empty(app.Read(() => CellTexts(history)));
				Assert.True(app.Read(() => App.Outlet<UIView>(search, "frequentSearchView").Hidden));
			}
		}

		#endregion

		#region Barcode scan

		[Fact]
		public void ScanningABarcodeFromTheDashboardFindsItsProduct() { Isolated.Run(ScanningABarcodeFromTheDashboardFindsItsProductScenario); }

		static void ScanningABarcodeFromTheDashboardFindsItsProductScenario()
		{
			using (var app = App.LaunchAgain())
			{
				// The barcode picture is put in the environment before the scan button is tapped.
				Environment.SetEnvironmentVariable("GROCERY_ScannerImage", App.BarcodePicture(ZXing.BarcodeFormat.EAN_13, "5000001236342"));
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				app.Tap(app.Read(() => App.Outlet<UIButton>(dashboard, "scanButton")));

				var search = app.WaitFor(() => app.Top as SearchViewController, "the search with the scan result");
				app.WaitFor(() => ProductNames(search).Count == 1, "the scanned product");
				Assert.Equal("Example Baked Beans In Tomato Sauce 420G", app.Read(() => ProductNames(search).Single()));
				Assert.Equal(GroceryResources.AVOCADO_SCAN_RESULT_TITLE, app.Read(() => search.Title));
				// The scanner does not stay on the navigation stack, so going back from the
				// results does not return to it.
				Assert.DoesNotContain(app.Read(() => app.Navigation.ViewControllers), c => c is GroceryScanViewController);
			}
		}

		[Fact]
		public void ScanningFromTheSearchScreenFindsTheProduct() { Isolated.Run(ScanningFromTheSearchScreenFindsTheProductScenario); }

		static void ScanningFromTheSearchScreenFindsTheProductScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var search = OpenSearch(app);
				Environment.SetEnvironmentVariable("GROCERY_ScannerImage", App.BarcodePicture(ZXing.BarcodeFormat.EAN_13, "5000001237257"));
				app.Tap(app.Read(() => App.Outlet<UIButton>(search, "scanButton")));
				// The scanner appears first; the next wait expects it to return to this same
				// search screen with the result.
				app.WaitFor(() => app.Top is GroceryScanViewController, "the scanner");

				app.WaitFor(() => app.Top == search && ProductNames(search).Count == 1, "the scanned product");
				Assert.Equal("Example Cola 2L", app.Read(() => ProductNames(search).Single()));
			}
		}

		[Fact]
		public void AScannedBarcodeOfNoProductShowsTheEmptyState() { Isolated.Run(AScannedBarcodeOfNoProductShowsTheEmptyStateScenario); }

		static void AScannedBarcodeOfNoProductShowsTheEmptyStateScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Environment.SetEnvironmentVariable("GROCERY_ScannerImage", App.BarcodePicture(ZXing.BarcodeFormat.EAN_13, "5012345678900"));
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				app.Tap(app.Read(() => App.Outlet<UIButton>(dashboard, "scanButton")));

				var search = app.WaitFor(() => app.Top as SearchViewController, "the search with the scan result");
				// A barcode that matches no product shows the same empty state as a search that
				// finds nothing.
				app.WaitFor(() => App.Texts(search.View).Contains(GroceryResources.No_Products_Found_Message), "the empty state");
				Assert.Empty(app.Read(() => ProductNames(search)));
			}
		}

		#endregion

		#region Product details

		[Fact]
		public void AProductsDetailsShowItsPageAndAddToTheBasket() { Isolated.Run(AProductsDetailsShowItsPageAndAddToTheBasketScenario); }

		static void AProductsDetailsShowItsPageAndAddToTheBasketScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.SignIn();
				var shelf = OpenShelf(app, "Food Cupboard", "Tins & Cans", "Beans & Tomatoes");
				var details = OpenDetails(app, shelf, "Example Baked Beans In Tomato Sauce 420G");

				// The details screen holds exactly one ProductDetailView among its direct
				// subviews.
				var view = app.Read(() => details.View.Subviews.OfType<ProductDetailView>().Single());
				var texts = app.Read(() => App.Texts(view).ToList());
				Assert.Contains("Example Baked Beans In Tomato Sauce 420G", texts);
				Assert.Contains("£0.85", texts);
				Assert.Contains("Any 3 for £2.00", texts);
				// The extended information page is requested for this product's id, the same id
				// the basket is checked with below.
				Assert.Equal("https://mobile.shop.example/groceryapi/ProductExtendedInfo.aspx?SEARCHTEXT=250001127&isanonymous=y",
					app.Read(() => App.Tree(view).OfType<UIWebView>().Single().Request.Url.AbsoluteString));

				app.Tap(app.Read(() => AddRemoveButton(view, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM)));
				app.WaitFor(() => BasketBarTexts(details).Contains("£0.85"), "the basket total");
				app.WaitFor(() => AddRemoveQuantity(view) == "1", "the quantity");

				app.Tap(app.Read(() => AddRemoveButton(view, GroceryResources.AVOCADO_ACCESSIBILITY_REMOVE_ITEM)));
				// Waits both for the quantity to show 0 and for the basket to have no update
				// pending for this id, so the basket bar is read only after the removal is done.
				app.WaitFor(() => AddRemoveQuantity(view) == "0" && !Grocery.Common.GroceryIOC.Resolve<Grocery.Common.IBasketController>().IsBasketItemUpdatingWithId("250001127"), "the removal");
				// List.Contains needs a label whose whole text is "0", not just any label
				// containing that digit.
				app.WaitFor(() => BasketBarTexts(details).Contains("0"), "the empty basket");
			}
		}

		[Fact]
		public void TheWholeChickenIsAddedAtTheWeightChosen() { Isolated.Run(TheWholeChickenIsAddedAtTheWeightChosenScenario); }

		static void TheWholeChickenIsAddedAtTheWeightChosenScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.SignIn();
				var shelf = OpenShelf(app, "Fresh Food", "Meat & Fish", "Chicken");
				var details = OpenDetails(app, shelf, "Example Whole Chicken");
				var view = app.Read(() => details.View.Subviews.OfType<ProductDetailView>().Single());
				var weightLabel = app.Read(() => App.Outlet<UILabel>(view, "catchweightLabel"));
				// The catch-weight label starts at the default weight, 1.5kg.
				Assert.Equal("1.5kg/£4.50", app.Read(() => weightLabel.Text));

				app.Tap(app.Read(() => App.Outlet<UIButton>(view, "checkByWeightButton")));
				var weights = app.Read(() => App.Outlet<UITableView>(view, "catchWeightTableView"));
				app.WaitFor(() => CellTexts(weights).Count() == 3, "the weights");
				// Each weight is priced at £3.00 a kilo: 1.2 × 3 = 3.60, 1.5 × 3 = 4.50, 1.8 × 3 =
				// 5.40.
				Assert.Equal(new[] { "1.2kg/£3.60", "1.5kg/£4.50", "1.8kg/£5.40" }, app.Read(() => CellTexts(weights)));
				// Row 2 is the third weight, 1.8kg, which the label then shows.
				app.TapRow(weights, NSIndexPath.FromRowSection(2, 0));
				Assert.Equal("1.8kg/£5.40", app.Read(() => weightLabel.Text));

				app.Tap(app.Read(() => AddRemoveButton(view, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM)));
				// The basket takes the chosen weight's price, £5.40, not the default £4.50.
				app.WaitFor(() => BasketBarTexts(details).Contains("£5.40"), "the chicken's price at 1.8kg");
			}
		}

		[Fact]
		public void TheOfferOnAProductsDetailsOpensTheOffersProducts() { Isolated.Run(TheOfferOnAProductsDetailsOpensTheOffersProductsScenario); }

		static void TheOfferOnAProductsDetailsOpensTheOffersProductsScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.SignIn();
				var shelf = OpenShelf(app, "Food Cupboard", "Tins & Cans", "Beans & Tomatoes");
				var details = OpenDetails(app, shelf, "Example Baked Beans In Tomato Sauce 420G");
				var view = app.Read(() => details.View.Subviews.OfType<ProductDetailView>().Single());

				// The offer is a label, so it is tapped through its tap gesture recognizer rather
				// than as a control.
				Tap(app, app.Read(() => App.Outlet<UILabel>(view, "offerLabel")));
				var offer = app.WaitFor(() => app.Top as OffersViewController, "the offer's screen");
				app.WaitFor(() => ProductNames(offer).Count == 3, "the offer's products");
				Assert.Contains("Example Red Kidney Beans 400G", app.Read(() => ProductNames(offer)));
			}
		}

		#endregion

		#region Rules and errors

		[Fact]
		public void AddingWhenSignedOutAsksToSignIn() { Isolated.Run(AddingWhenSignedOutAsksToSignInScenario); }

		static void AddingWhenSignedOutAsksToSignInScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var shelf = OpenShelf(app, "Food Cupboard", "Tins & Cans", "Beans & Tomatoes");
				app.Tap(app.Read(() => CellButton(shelf, "Example Baked Beans In Tomato Sauce 420G", GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM)));

				app.WaitFor(() => AppDelegate.Instance().ModalNavController != null && AppDelegate.Instance().ModalNavController.TopViewController is Galtatia.iOS.UI.SignInViewController, "the sign-in screen");
				// The basket stays empty for the product: the signed-out add opened sign-in
				// instead of adding.
				Assert.Equal(0, app.Read(() => Grocery.Common.GroceryIOC.Resolve<Grocery.Common.IBasketController>().BasketQuantityForProductWithId("250001127")));
			}
		}

		[Fact]
		public void AnUnavailableProductCannotBeAddedNorOpened() { Isolated.Run(AnUnavailableProductCannotBeAddedNorOpenedScenario); }

		static void AnUnavailableProductCannotBeAddedNorOpenedScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.SignIn();
				var shelf = OpenShelf(app, "Fresh Food", "Fruit & Veg", "Vegetables");
				const string lettuce = "Example Iceberg Lettuce Each";
				app.WaitFor(() => ProductNames(shelf).Contains(lettuce), "the lettuce");

				// The cell shows the unavailable message among its labels.
				Assert.Contains(GroceryResources.Unavailable_Message, app.Read(() => App.Tree(Cell(shelf, lettuce)).OfType<UILabel>().Select(l => l.Text).ToList()));
				Assert.False(app.Read(() => CellButton(shelf, lettuce, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM).Enabled));
				// Tapping the name of an unavailable product opens nothing, so the shelf stays on
				// top.
				Tap(app, app.Read(() => App.Tree(Cell(shelf, lettuce)).OfType<UILabel>().First(l => l.Text == lettuce)));
				Assert.Same(shelf, app.Top);
			}
		}

		[Fact]
		public void TheColaStopsAtItsMaximumQuantity() { Isolated.Run(TheColaStopsAtItsMaximumQuantityScenario); }

		static void TheColaStopsAtItsMaximumQuantityScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.SignIn();
				var shelf = OpenShelf(app, "Drinks", "Soft Drinks & Juices", "Cola");
				const string cola = "Example Cola 2L";
				// Six adds are sent one after another without waiting between them.
				for (int i = 0; i < 6; i++)
				{
					app.Tap(app.Read(() => CellButton(shelf, cola, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM)));
				}
				// Six colas at £1.00 each give £6.00, and the add button is then disabled at that
				// maximum.
				app.WaitFor(() => BasketBarTexts(shelf).Contains("£6.00"), "six colas in the basket");
				app.WaitFor(() => CellQuantity(shelf, cola) == "6", "the quantity");
				Assert.False(app.Read(() => CellButton(shelf, cola, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM).Enabled));

				// Removing one drops below the maximum, and the add button is enabled again
				// straight away.
				app.Tap(app.Read(() => CellButton(shelf, cola, GroceryResources.AVOCADO_ACCESSIBILITY_REMOVE_ITEM)));
				Assert.True(app.Read(() => CellButton(shelf, cola, GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM).Enabled));
			}
		}

		[Fact]
		public void AShelfTheBackEndCannotFindShowsTheErrorThenTheEmptyState() { Isolated.Run(AShelfTheBackEndCannotFindShowsTheErrorThenTheEmptyStateScenario); }

		static void AShelfTheBackEndCannotFindShowsTheErrorThenTheEmptyStateScenario()
		{
			using (var app = App.LaunchAgain())
			{
				app.WaitFor(() => app.Top is DashboardiPhoneContainerViewController, "the dashboard");
				// The shelf for id "A999" is pushed straight from the factory, skipping the shop
				// screens.
				app.Do(() => app.Navigation.PushViewController(Grocery.Common.GroceryIOC.Resolve<IGroceryViewControllerFactory>().ShelfViewController("A999", "Nowhere"), false));
				var alert = app.WaitFor(() => app.Alert, "the error alert");
				Assert.Equal("Sorry, this shelf could not be found.", alert.Message);
				// Answers with the alert's first button, whatever its title is.
				app.Answer(alert.ButtonTitle(0));
				// Once the alert is dismissed the shelf is still on top, and it then shows the
				// empty state.
				var shelf = app.Read(() => (ShelfViewController)app.Top);
				app.WaitFor(() => App.Texts(shelf.View).Contains(GroceryResources.No_Products_Found_Message), "the empty state");
			}
		}

		#endregion

		#region Helpers

		/// <summary>Shop all from the dashboard, then the super department, department and aisle: the aisle's shelf.</summary>
		static ShelfViewController OpenShelf(App app, string superDepartment, string department, string aisle)
		{
			// Takes the same path as ShopAllDrillsDownToAnAislesShelfOfProducts, starting from the
			// dashboard.
			var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
			app.Tap(app.WaitFor(() => Button(dashboard.View, GroceryResources.DASHBOARD_SHOP_ALL_GROCERIES), "the Shop all button"));
			var shop = app.WaitFor(() => app.Top as ShowAllGroceryContainerbaseViewController, "the shop screen");
			var table = app.Read(() => App.Outlet<UITableView>(shop.ChildViewControllers.OfType<ShopViewConroller>().Single(), "ShopTableView"));
			app.WaitFor(() => CellTexts(table).Contains(superDepartment), "the super departments");
			TapRow(app, table, superDepartment);
			TapRow(app, table, department);
			TapRow(app, table, aisle);
			var shelf = app.WaitFor(() => app.Top as ShelfViewController, "the shelf");
			// Returns only once the shelf has at least one product, so callers can look up its
			// cells straight away.
			app.WaitFor(() => ProductNames(shelf).Count > 0, "the shelf's products");
			return shelf;
		}

		/// <summary>The dashboard's search box, tapped on its "Search".</summary>
		static SearchViewController OpenSearch(App app)
		{
			var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
			// The search box is a label, so it is tapped through its gesture recognizer.
			Tap(app, app.Read(() => App.Outlet<UILabel>(dashboard, "searchFieldLabel")));
			return app.WaitFor(() => app.Top as SearchViewController, "the search screen");
		}

		/// <summary>Taps the search field, types the term and the keyboard's Search key.</summary>
		static void Search(App app, SearchViewController search, string term)
		{
			UITextField field = app.Read(() => SearchField(search));
			app.Do(() => field.BecomeFirstResponder());
			app.Type(field, term + "\n");
		}

		/// <summary>Taps the search field, then its clear button: the text goes and EditingChanged is raised, as on iOS.</summary>
		static void ClearSearchField(App app, SearchViewController search)
		{
			UITextField field = app.Read(() => SearchField(search));
			// All three steps run in one Do on the app's side; setting Text in code does not raise
			// EditingChanged in UIKit, so it is sent by hand.
			app.Do(() =>
			{
				field.BecomeFirstResponder();
				field.Text = String.Empty;
				field.SendActionForControlEvents(UIControlEvent.EditingChanged);
			});
		}

		static UITextField SearchField(SearchViewController search)
		{
			// The search field sits in a custom view of the navigation bar, not in the screen's
			// own view.
			return BarViews(search).SelectMany(v => App.Tree(v)).OfType<UITextField>().First();
		}

		static RefineViewController OpenRefine(App app, BaseSortFilterViewController screen)
		{
			app.Tap(app.Read(() => Button(screen.View, GroceryResources.RefineTitle)));
			// Returns null while no modal is shown, so WaitFor keeps polling until the refine
			// screen is on top of one.
			return app.WaitFor(() => AppDelegate.Instance().ModalNavController == null ? null : AppDelegate.Instance().ModalNavController.TopViewController as RefineViewController, "the refine screen");
		}

		static ProductDetailsViewController OpenDetails(App app, BaseProductViewController screen, string name)
		{
			// Taps the label holding the exact name, so the tap is handled by the cell's gesture
			// recognizer rather than by row selection.
			Tap(app, app.Read(() => App.Tree(Cell(screen, name)).OfType<UILabel>().First(l => l.Text == name)));
			return app.WaitFor(() => app.Top as ProductDetailsViewController, "the product's details");
		}

		/// <summary>Taps a view as a finger does: the tap gesture recognizers of the view, or else of the nearest view it
		/// lies in that has any, recognise the tap.</summary>
		static void Tap(App app, UIView view)
		{
			app.Do(() =>
			{
				UIView target = view;
				// Climbs from the view toward the root until a view has a tap recognizer. If none
				// has one, it stops at the root and the tap has no effect.
				while (target.Superview != null && !target.GestureRecognizers.OfType<UITapGestureRecognizer>().Any())
				{
					target = target.Superview;
				}
				foreach (UITapGestureRecognizer recognizer in target.GestureRecognizers.OfType<UITapGestureRecognizer>())
				{
					// Every tap recognizer found is moved to Recognized, the state in which a tap
					// recognizer reports its tap.
					recognizer.State = UIGestureRecognizerState.Recognized;
				}
			});
		}

		static UIButton Button(UIView root, string title)
		{
			// Hidden buttons are skipped. If nothing matches the result is null, which lets
			// WaitFor keep waiting.
			return App.Tree(root).OfType<UIButton>().FirstOrDefault(b => !b.Hidden && b.CurrentTitle == title);
		}

		static IEnumerable<UIView> BarViews(UIViewController screen)
		{
			// A side without bar button items has a null array, which counts as empty.
			IEnumerable<UIBarButtonItem> items = (screen.NavigationItem.LeftBarButtonItems ?? new UIBarButtonItem[0]).Concat(screen.NavigationItem.RightBarButtonItems ?? new UIBarButtonItem[0]);
			return items.Where(i => i.CustomView != null).Select(i => i.CustomView);
		}

		static UIButton BarButton(UIViewController screen, string title)
		{
			// Throws if no bar view holds a button with that title.
			return BarViews(screen).Select(v => Button(v, title)).First(b => b != null);
		}

		static List<string> BasketBarTexts(GroceryViewController screen)
		{
			return App.Texts(screen.GetBasketBarView()).ToList();
		}

		static List<string> CellTexts(UITableView table)
		{
			// Only visible cells count. Each row's shown texts are joined with spaces, so a row
			// reads as one string.
			return table.VisibleCells.Select(c => String.Join(" ", App.Texts(c))).ToList();
		}

		/// <summary>Taps the row showing that text, as a finger does: the source is asked WillSelectRow, then RowSelected.</summary>
		static void TapRow(App app, UITableView table, string text)
		{
			// The row must be visible and hold a label whose text equals the given text exactly;
			// otherwise First throws.
			app.TapRow(table, app.Read(() => table.IndexPathForCell(table.VisibleCells.First(c => App.Texts(c).Contains(text)))));
		}

		static UITableView ProductTable(BaseProductViewController screen)
		{
			return App.Tree(screen.View).OfType<UITableView>().First(t => t.Source is ProductTableViewSource);
		}

		static List<string> ProductNames(BaseProductViewController screen)
		{
			// Returns an empty list rather than failing while the product table is missing or
			// hidden, so counts can be polled and the empty state reads as no products.
			UITableView table = App.Tree(screen.View).OfType<UITableView>().FirstOrDefault(t => t.Source is ProductTableViewSource);
			if (table == null || table.Hidden)
			{
				return new List<string>();
			}
			// The first shown text of a product cell is the product's name.
			return table.VisibleCells.OfType<Grocery_ProductListCell>().Select(c => App.Texts(c).First()).ToList();
		}

		static Grocery_ProductListCell Cell(BaseProductViewController screen, string name)
		{
			// Finds a visible cell by its first shown text; First throws if the product is not on
			// screen.
			return ProductTable(screen).VisibleCells.OfType<Grocery_ProductListCell>().First(c => App.Texts(c).First() == name);
		}

		static UIButton CellButton(BaseProductViewController screen, string name, string accessibilityLabel)
		{
			return AddRemoveButton(Cell(screen, name), accessibilityLabel);
		}

		static string CellQuantity(BaseProductViewController screen, string name)
		{
			return AddRemoveQuantity(Cell(screen, name));
		}

		static UIButton AddRemoveButton(UIView root, string accessibilityLabel)
		{
			// The root must hold exactly one add/remove control, which is why the details tests
			// pass the whole ProductDetailView and the shelf tests a single cell.
			return App.Tree(root).OfType<AddRemoveReuseableComponent.AddRemoveReusableComponent>().Single().Subviews.OfType<UIButton>().First(b => b.AccessibilityLabel == accessibilityLabel);
		}

		/// <summary>The quantity the add/remove control shows.</summary>
		static string AddRemoveQuantity(UIView root)
		{
			// The quantity is the first label among the control's direct subviews.
			return App.Tree(root).OfType<AddRemoveReuseableComponent.AddRemoveReusableComponent>().Single().Subviews.OfType<UILabel>().First().Text;
		}
		#endregion
	}
}
