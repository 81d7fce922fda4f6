/*
 * Drives the running iOS app through customer flows for orders, amending an order, favourites and
 * shopping lists, special offers, buy lists and the Clubcard, and checks what the screens and
 * controllers report. Each fact hands a static scenario to Isolated.Run, and each scenario opens
 * an App with Home() or SignedIn(), moves through the app by menu positions, taps and typed text,
 * and disposes the App when its using block ends. UIKit state is read through app.Read and changed
 * through app.Do. Steps that depend on a reply or a screen change wait with app.WaitFor, which
 * also returns the object it waited for. The helpers at the end find tables, buttons and private
 * outlets so the scenarios stay short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;
using UIKit;
using CoreAnimation;
using Grocery.Common;
using Grocery.iOS;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// Orders, favourites and lists, special offers, buy lists and the Clubcard: from the menu or the dashboard, as a
	/// signed-in customer.
	/// </summary>
	public class OrdersTests
	{
		#region Amend and cancel

		[Fact]
		public void MyOrdersListsThePendingOrderAndTheRecentOrders() { Isolated.Run(MyOrdersListsThePendingOrderAndTheRecentOrdersScenario); }

		/// <summary>
		/// In the My orders table, section 0 holds the pending order and section 1 the recent
		/// orders. The test expects 1 and 2 rows, and expects both section headings and the
		/// delivery type among the table's texts.
		/// </summary>
		static void MyOrdersListsThePendingOrderAndTheRecentOrdersScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);

				Assert.Equal(1, app.Read(() => (int)table.NumberOfRowsInSection(0)));
				Assert.Equal(2, app.Read(() => (int)table.NumberOfRowsInSection(1)));
				List<string> texts = app.Read(() => App.Texts(table).ToList());
				Assert.Contains("Pending orders", texts);
				Assert.Contains("My recent orders", texts);
				Assert.Contains("Home delivery", texts);
			}
		}

		[Fact]
		public void CancellingThePendingOrderRemovesItFromMyOrders() { Isolated.Run(CancellingThePendingOrderRemovesItFromMyOrdersScenario); }

		/// <summary>
		/// Cancel is the first visible button titled Cancel anywhere in the table's view tree.
		/// </summary>
		static void CancellingThePendingOrderRemovesItFromMyOrdersScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);

				app.Tap(app.Read(() => Button(table, "Cancel")));

				// The wait is only on section 0 emptying. Afterwards, section 1 must still hold
				// its 2 rows and the "Pending orders" heading must be gone, so the table drops the
				// heading instead of leaving it over an empty section.
				app.WaitFor(() => table.NumberOfRowsInSection(0) == 0, "the pending order to go");
				Assert.Equal(2, app.Read(() => (int)table.NumberOfRowsInSection(1)));
				Assert.DoesNotContain("Pending orders", app.Read(() => App.Texts(table).ToList()));
			}
		}

		[Fact]
		public void ChangeOrderInMyOrdersShowsTheAmendBar() { Isolated.Run(ChangeOrderInMyOrdersShowsTheAmendBarScenario); }

		/// <summary>
		/// Change order switches the app into amend mode, and the amend bar shows a fixed heading
		/// and a save-by message.
		/// </summary>
		static void ChangeOrderInMyOrdersShowsTheAmendBarScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);

				app.Tap(app.Read(() => Button(table, "Change order")));

				AmendBarViewController bar = WaitForAmendBar(app);
				Assert.Equal("You are changing your order", app.Read(() => App.Outlet<UILabel>(bar, "makingChangesLabel").Text));
				// The bar's message is drawn as a text layer that can arrive after the bar itself,
				// so the test waits for AmendBarMessage to stop returning null before comparing.
				app.WaitFor(() => AmendBarMessage(bar) != null, "the time to save by");
				// The expected text is a fixed time of 23:45 on today plus two days, formatted as
				// abbreviated weekday, day without a leading zero and abbreviated month.
				// String.Format without a provider uses the current culture for the names.
				Assert.Equal(String.Format("Save changes by 23:45 on {0:ddd d MMM}", DateTime.Today.AddDays(2)), app.Read(() => AmendBarMessage(bar)));
				// The bar alone is not enough: the grocery controller resolved from GroceryIOC
				// must also report amend mode.
				Assert.True(app.Read(() => GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode()));
			}
		}

		[Fact]
		public void CancelChangesOnTheAmendBarLeavesAmendMode() { Isolated.Run(CancelChangesOnTheAmendBarLeavesAmendModeScenario); }

		static void CancelChangesOnTheAmendBarLeavesAmendModeScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);
				app.Tap(app.Read(() => Button(table, "Change order")));
				AmendBarViewController bar = WaitForAmendBar(app);

				app.Tap(app.Read(() => Button(bar.View, "Cancel changes")));
				// The alert message is checked straight after the tap with no wait, so the
				// confirmation must already be up when Tap returns.
				Assert.Equal("Are you sure you want to cancel the changes to your order?", app.Alert.Message);
				app.Answer("Yes");

				// The controller leaving amend mode and the bar leaving its superview are waited
				// for separately, as two distinct effects of answering Yes.
				app.WaitFor(() => !GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode(), "amend mode to end");
				app.WaitFor(() => bar.View.Superview == null, "the amend bar to go");
			}
		}

		[Fact]
		public void SaveChangesOnTheAmendBarChecksOutAndUpdatesTheOrder() { Isolated.Run(SaveChangesOnTheAmendBarChecksOutAndUpdatesTheOrderScenario); }

		static void SaveChangesOnTheAmendBarChecksOutAndUpdatesTheOrderScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);
				app.Tap(app.Read(() => Button(table, "Change order")));
				AmendBarViewController bar = WaitForAmendBar(app);

				app.Tap(app.Read(() => Button(bar.View, "Save changes")));
				// StartsWith is used because the confirmation text continues past this sentence.
				Assert.StartsWith("Do you want to save the changes to your order?", app.Alert.Message);
				app.Answer("Yes");

				// The first alert was the confirmation, so the wait matches the success message
				// itself rather than any alert.
				app.WaitFor(() => app.Alert != null && app.Alert.Message == "Your order has been updated.", "the order updated");
				Assert.False(app.Read(() => GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode()));
				// After saving, amend mode must be off and the bar removed, the same end state as
				// cancelling.
				app.WaitFor(() => bar.View.Superview == null, "the amend bar to go");
			}
		}

		[Fact]
		public void ChangeOrderOnTheDashboardShowsTheAmendBar() { Isolated.Run(ChangeOrderOnTheDashboardShowsTheAmendBarScenario); }

		static void ChangeOrderOnTheDashboardShowsTheAmendBarScenario()
		{
			using (var app = SignedIn())
			{
				// The dashboard's Change order card is found by its title anywhere in the
				// dashboard's view tree. The test waits for it because it can appear after the
				// dashboard does.
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				UIButton changeOrder = app.WaitFor(() => Button(dashboard.View, "Change order"), "the Change order card");

				app.Tap(changeOrder);

				WaitForAmendBar(app);
				Assert.True(app.Read(() => GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode()));
			}
		}

		#endregion

		#region My orders

		[Fact]
		public void ThePendingOrderShowsItsProducts() { Isolated.Run(ThePendingOrderShowsItsProductsScenario); }

		static void ThePendingOrderShowsItsProductsScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);

				// The row is selected by calling the table source's RowSelected directly, not by a
				// tap. Row 0 of section 0 is the pending order.
				app.Do(() => table.Source.RowSelected(table, NSIndexPath.FromRowSection(0, 0)));

				var pending = app.WaitFor(() => app.Top as PendingOrdersViewController, "the pending order");
				UITableView products = WaitForProducts(app, pending);
				// The pending order has 4 product rows. Weight and price are checked as the single
				// text "1.5kg/£4.50".
				Assert.Equal(4, app.Read(() => (int)products.NumberOfRowsInSection(0)));
				app.WaitFor(() => App.Texts(products).Contains("Example Whole Chicken"), "the chicken ordered");
				Assert.Contains("1.5kg/£4.50", app.Read(() => App.Texts(products).ToList()));
			}
		}

		[Fact]
		public void AddAllToBasketPutsARecentOrdersProductsInTheBasket() { Isolated.Run(AddAllToBasketPutsARecentOrdersProductsInTheBasketScenario); }

		static void AddAllToBasketPutsARecentOrdersProductsInTheBasketScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);
				// Row 0 of section 1 is the first of the recent orders.
				app.Do(() => table.Source.RowSelected(table, NSIndexPath.FromRowSection(0, 1)));
				var previous = app.WaitFor(() => app.Top as PreviousOrderViewController, "the recent order");
				UITableView products = WaitForProducts(app, previous);
				app.WaitFor(() => App.Texts(products).Contains("Example Bananas 5 Pack"), "the bananas ordered");
				Assert.Contains("Example Everyday Tea Bags 80 Pack", app.Read(() => App.Texts(products).ToList()));
				// The basket may already hold items, so its TotalItemsCount is captured first and
				// only the increase is checked.
				int before = app.Read(() => GroceryIOC.Resolve<IBasketController>().Basket().TotalItemsCount);

				UIButton addAll = app.WaitFor(() => Button(previous.View, "Add all to basket"), "Add all to basket");
				// The button is tapped only once it is enabled.
				app.WaitFor(() => addAll.Enabled, "Add all to basket enabled");
				app.Tap(addAll);

				app.WaitFor(() => app.Alert != null, "the question");
				// The question counts 4 items, while the wait below expects TotalItemsCount to
				// rise by 6, so for this order the two figures differ.
				Assert.Equal("Add 4 items to your basket?", app.Alert.Title);
				app.Answer("Yes");
				app.WaitFor(() => GroceryIOC.Resolve<IBasketController>().Basket().TotalItemsCount == before + 6, "the products in the basket");
			}
		}

		#endregion

		#region Favourites and lists

		[Fact]
		public void TheFavouritesHubShowsTheShoppingListsAndRecentOrders() { Isolated.Run(TheFavouritesHubShowsTheShoppingListsAndRecentOrdersScenario); }

		/// <summary>
		/// The hub lists the shopping lists and then the recent orders, which come in separately
		/// from the lists.
		/// </summary>
		static void TheFavouritesHubShowsTheShoppingListsAndRecentOrdersScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenFavouritesHub(app);

				app.WaitFor(() => App.Texts(table).Contains("Weekly Shop"), "the shopping lists");
				List<string> texts = app.Read(() => App.Texts(table).ToList());
				Assert.Contains("My Christmas List", texts);
				Assert.Contains("Shopping list", texts);
				// The recent orders are complete once a third section (index 2) exists and holds 2
				// rows.
				app.WaitFor(() => table.NumberOfSections() == 3 && table.NumberOfRowsInSection(2) == 2, "the recent orders");
			}
		}

		[Fact]
		public void DeletingAFavouriteTakesOnlyTheChosenOneOffMyFavourites() { Isolated.Run(DeletingAFavouriteTakesOnlyTheChosenOneOffMyFavouritesScenario); }

		static void DeletingAFavouriteTakesOnlyTheChosenOneOffMyFavouritesScenario()
		{
			using (var app = SignedIn())
			{
				UITableView hub = OpenFavouritesHub(app);
				// HubButton waits until the favourites button of the hub's top cell is enabled
				// before it is tapped.
				UIButton favourites = HubButton(app, hub, "favouritesButton");
				app.Tap(favourites);
				var screen = app.WaitFor(() => app.Top as FavouritesViewController, "my favourites");
				UITableView products = WaitForProducts(app, screen);
				app.WaitFor(() => App.Texts(products).Contains("Example Pink Lady Apples 4 Pack"), "the apples");
				List<string> texts = app.Read(() => App.Texts(products).ToList());
				Assert.Contains("Example British Semi Skimmed Milk 4 Pints", texts);
				Assert.Contains("Example Smooth Orange Juice 1L", texts);

				// A first edit pass selects row 1 and is cancelled, then a new pass selects row 0
				// and deletes. Only the apples in row 0 may go, so Cancel must clear the earlier
				// selection rather than carry it into the delete.
				app.Tap(app.Read(() => screen.GetEditButton()));
				app.TapRow(products, NSIndexPath.FromRowSection(1, 0));
				app.Tap(app.Read(() => NavButton(screen, "Cancel")));
				app.Tap(app.Read(() => screen.GetEditButton()));
				app.TapRow(products, NSIndexPath.FromRowSection(0, 0));
				app.Tap(app.Read(() => NavButton(screen, "Delete")));

				// The other two favourites must remain, so the delete removed exactly one row.
				app.WaitFor(() => !App.Texts(products).Contains("Example Pink Lady Apples 4 Pack"), "the apples to go");
				Assert.Contains("Example British Semi Skimmed Milk 4 Pints", app.Read(() => App.Texts(products).ToList()));
				Assert.Contains("Example Smooth Orange Juice 1L", app.Read(() => App.Texts(products).ToList()));
			}
		}

		[Fact]
		public void DeleteTappedTwiceBeforeTheReplyStillTakesTheFavouriteOffAndEndsTheProgress() { Isolated.Run(DeleteTappedTwiceBeforeTheReplyStillTakesTheFavouriteOffAndEndsTheProgressScenario); }

		static void DeleteTappedTwiceBeforeTheReplyStillTakesTheFavouriteOffAndEndsTheProgressScenario()
		{
			using (var app = SignedIn())
			{
				UITableView hub = OpenFavouritesHub(app);
				app.Tap(HubButton(app, hub, "favouritesButton"));
				var screen = app.WaitFor(() => app.Top as FavouritesViewController, "my favourites");
				UITableView products = WaitForProducts(app, screen);
				app.WaitFor(() => App.Texts(products).Contains("Example Pink Lady Apples 4 Pack"), "the apples");

				app.Tap(app.Read(() => screen.GetEditButton()));
				app.TapRow(products, NSIndexPath.FromRowSection(0, 0));
				// The Delete button is fetched once, so both sends below reach the same control.
				UIButton delete = app.Read(() => NavButton(screen, "Delete"));
				// Two quick taps: the second comes before the first one's reply.
				app.Do(() =>
				{
					// Both sends run inside one app.Do block, so they happen back to back with no
					// waiting between them.
					delete.SendActionForControlEvents(UIControlEvent.TouchUpInside);
					delete.SendActionForControlEvents(UIControlEvent.TouchUpInside);
				});

				app.WaitFor(() => !App.Texts(products).Contains("Example Pink Lady Apples 4 Pack"), "the apples to go");
				// The wait passes only once no GroceryProgressView in the screen's view tree is
				// shown. The progress started by the two taps must therefore be ended, not left
				// running.
				app.WaitFor(() => !App.Tree(screen.View).OfType<GroceryProgressView>().Any(App.Shown), "the progress to end");
				Assert.Contains("Example British Semi Skimmed Milk 4 Pints", app.Read(() => App.Texts(products).ToList()));
			}
		}

		[Fact]
		public void MyUsualsFromTheHubListsWhatIsBoughtOften() { Isolated.Run(MyUsualsFromTheHubListsWhatIsBoughtOftenScenario); }

		static void MyUsualsFromTheHubListsWhatIsBoughtOftenScenario()
		{
			using (var app = SignedIn())
			{
				UITableView hub = OpenFavouritesHub(app);
				// The My usuals button, like the favourites one, is used only after it becomes
				// enabled.
				UIButton usuals = HubButton(app, hub, "myUsualsButton");

				app.Tap(usuals);

				var screen = app.WaitFor(() => app.Top as MyUsualsViewController, "my usuals");
				UITableView products = WaitForProducts(app, screen);
				app.WaitFor(() => App.Texts(products).Contains("Example Baked Beans In Tomato Sauce 420G"), "the beans");
				// My usuals shows 3 products.
				Assert.Equal(3, app.Read(() => (int)products.NumberOfRowsInSection(0)));
			}
		}

		[Fact]
		public void AShoppingListFromTheHubShowsItsProducts() { Isolated.Run(AShoppingListFromTheHubShowsItsProductsScenario); }

		static void AShoppingListFromTheHubShowsItsProductsScenario()
		{
			using (var app = SignedIn())
			{
				UITableView hub = OpenFavouritesHub(app);
				app.WaitFor(() => App.Texts(hub).Contains("Weekly Shop"), "the shopping lists");

				// Row 0 of section 1 is the first row after the hub's top section.
				app.TapRow(hub, NSIndexPath.FromRowSection(0, 1));

				var screen = app.WaitFor(() => app.Top as ShoppingListViewController, "the shopping list");
				UITableView products = WaitForProducts(app, screen);
				app.WaitFor(() => App.Texts(products).Contains("Example Corn Flakes 500G"), "the corn flakes");
				// The shopping list shows 4 products.
				Assert.Equal(4, app.Read(() => (int)products.NumberOfRowsInSection(0)));
			}
		}

		[Fact]
		public void LastOrderOnTheDashboardShowsTheLatestOrdersProducts() { Isolated.Run(LastOrderOnTheDashboardShowsTheLatestOrdersProductsScenario); }

		static void LastOrderOnTheDashboardShowsTheLatestOrdersProductsScenario()
		{
			using (var app = SignedIn())
			{
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				// Among the dashboard's favourite cards, the one whose private isFavouriteSection
				// field is true is picked, using Field.
				var card = app.WaitFor(() => dashboard.ChildViewControllers.OfType<DashboardiPhoneFavouriteViewController>().FirstOrDefault(c => Field<bool>(c, "isFavouriteSection")), "the favourites card");
				var segments = app.WaitFor(() => App.Tree(card.View).OfType<UISegmentedControl>().FirstOrDefault(), "the favourites filter");

				// Setting SelectedSegment in code sends no UIKit control events, so ValueChanged
				// is sent by hand. This makes the card react to segment 1 before View all is
				// tapped.
				app.Do(() =>
				{
					segments.SelectedSegment = 1;
					segments.SendActionForControlEvents(UIControlEvent.ValueChanged);
				});
				app.Tap(app.Read(() => Field<UIButton>(card, "viewAllButton")));

				var screen = app.WaitFor(() => app.Top as LastOrderViewController, "the last order");
				UITableView products = WaitForProducts(app, screen);
				// The last order screen shows the same chicken as the pending order.
				app.WaitFor(() => App.Texts(products).Contains("Example Whole Chicken"), "the chicken");
			}
		}

		#endregion

		#region Special offers

		[Fact]
		public void SpecialOffersFromTheMenuListTheOfferMenus() { Isolated.Run(SpecialOffersFromTheMenuListTheOfferMenusScenario); }

		static void SpecialOffersFromTheMenuListTheOfferMenusScenario()
		{
			using (var app = SignedIn())
			{
				UITableView menus = OpenSpecialOffers(app);

				// Exactly 3 offer menus are listed, and "Departments" is not among the texts, so
				// this menu shows offers only.
				Assert.Equal(3, app.Read(() => (int)menus.NumberOfRowsInSection(0)));
				List<string> texts = app.Read(() => App.Texts(menus).ToList());
				Assert.Contains("Half Price", texts);
				Assert.Contains("Only £1", texts);
				Assert.Contains("Top Offers", texts);
				Assert.DoesNotContain("Departments", texts);
			}
		}

		[Fact]
		public void AnOfferMenuShowsItsProducts() { Isolated.Run(AnOfferMenuShowsItsProductsScenario); }

		static void AnOfferMenuShowsItsProductsScenario()
		{
			using (var app = SignedIn())
			{
				UITableView menus = OpenSpecialOffers(app);

				// Row 0 of section 0 opens the Half Price products.
				app.TapRow(menus, NSIndexPath.FromRowSection(0, 0));

				var screen = app.WaitFor(() => app.Top as ProductsForOfferViewController, "the half price products");
				UITableView products = WaitForProducts(app, screen);
				app.WaitFor(() => App.Texts(products).Contains("Example Mature Cheddar 400G"), "the cheddar");
				// The offer's name also shows among the product texts.
				Assert.Contains("Half Price", app.Read(() => App.Texts(products).ToList()));
			}
		}

		[Fact]
		public void TheDashboardsOfferButtonsListTheirOwnOffers() { Isolated.Run(TheDashboardsOfferButtonsListTheirOwnOffersScenario); }

		static void TheDashboardsOfferButtonsListTheirOwnOffersScenario()
		{
			using (var app = SignedIn())
			{
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				var offers = app.WaitFor(() => dashboard.ChildViewControllers.OfType<DashboardiPhoneSpecialOffersViewController>().FirstOrDefault(), "the offer buttons");
				// Each row pairs a dashboard button outlet with a product that button's offer list
				// must contain.
				string[,] buttonAndProduct = { { "offer1Button", "Example Mature Cheddar 400G" }, { "offer2Button", "Example Cola 2L" }, { "offer3Button", "Example Smooth Orange Juice 1L" } };
				for (int i = 0; i < buttonAndProduct.GetLength(0); i++)
				{
					// The outlet is read from the special-offers child controller of the
					// dashboard, not from the dashboard itself.
					app.Tap(app.Read(() => App.Outlet<UIButton>(offers, buttonAndProduct[i, 0])));
					var screen = app.WaitFor(() => app.Top as ProductsForOfferViewController, "the offer's products");
					UITableView products = WaitForProducts(app, screen);
					app.WaitFor(() => App.Texts(products).Contains(buttonAndProduct[i, 1]), buttonAndProduct[i, 1]);
					// Popping without animation and waiting for the dashboard to be on top again
					// makes each next button get tapped from the dashboard, not from the previous
					// offer's list.
					app.Do(() => app.Navigation.PopViewController(false));
					app.WaitFor(() => app.Top == dashboard, "the dashboard again");
				}
			}
		}

		[Fact]
		public void TappingAProductsOfferShowsWhatElseIsInIt() { Isolated.Run(TappingAProductsOfferShowsWhatElseIsInItScenario); }

		static void TappingAProductsOfferShowsWhatElseIsInItScenario()
		{
			using (var app = SignedIn())
			{
				UITableView menus = OpenSpecialOffers(app);
				// Row 2 of section 0 opens the list that shows the beans' "Any 3 for £2.00" label.
				app.TapRow(menus, NSIndexPath.FromRowSection(2, 0));
				var list = app.WaitFor(() => app.Top as ProductsForOfferViewController, "the top offers");
				UITableView products = WaitForProducts(app, list);
				UILabel offer = app.WaitFor(() => App.Tree(products).OfType<UILabel>().FirstOrDefault(l => l.Text == "Any 3 for £2.00"), "the beans' offer");

				// Setting a gesture recognizer's state to Recognized fires its action, so this
				// stands in for a tap on the offer label. The label's first recognizer is the one
				// used.
				app.Do(() => offer.GestureRecognizers[0].State = UIGestureRecognizerState.Recognized);

				var screen = app.WaitFor(() => app.Top as OffersViewController, "the offer");
				UITableView offerProducts = WaitForProducts(app, screen);
				app.WaitFor(() => App.Texts(offerProducts).Contains("Example Red Kidney Beans 400G"), "the kidney beans");
				List<string> texts = app.Read(() => App.Texts(offerProducts).ToList());
				Assert.Contains("Example Baked Beans In Tomato Sauce 420G", texts);
				Assert.Contains("Example Chopped Tomatoes 400G", texts);
				// The orange juice is not part of this offer and must not be listed, so the screen
				// shows only the offer's products.
				Assert.DoesNotContain("Example Smooth Orange Juice 1L", texts);
			}
		}

		#endregion

		#region Buy lists

		[Fact]
		public void TheBuyListFromTheMenuListsItsCategories() { Isolated.Run(TheBuyListFromTheMenuListsItsCategoriesScenario); }

		static void TheBuyListFromTheMenuListsItsCategoriesScenario()
		{
			// Home() is used without signing in, so the buy list is reachable when signed out.
			using (var app = Home())
			{
				app.TapMenuRow(0, 3);

				UITableView categories = WaitForBuyListCategories(app);
				// The categories come in exactly this order, with All first.
				Assert.Equal(new[] { "All", "Meat & Fish", "Salad", "Drinks" }, app.Read(() => App.Texts(categories).ToArray()));

				// the menu's row is then named by the buy list's description
				app.Do(() => AppDelegate.Instance().ToggleSideMenu());
				// The side menu table is read only after the toggle above has opened the menu.
				UITableView menu = app.SideMenu();
				// Row 3 of the side menu's section 0 is the row tapped to open the buy list. Its
				// labels now include the buy list's description.
				Assert.Contains("Everything for a barbecue in the garden", app.Read(() => App.Tree(menu.CellAt(NSIndexPath.FromRowSection(3, 0))).OfType<UILabel>().Select(l => l.Text).ToList()));
			}
		}

		[Fact]
		public void ACategoryOfTheBuyListShowsItsProducts() { Isolated.Run(ACategoryOfTheBuyListShowsItsProductsScenario); }

		static void ACategoryOfTheBuyListShowsItsProductsScenario()
		{
			using (var app = Home())
			{
				app.TapMenuRow(0, 3);
				UITableView categories = WaitForBuyListCategories(app);

				// Row 3 of the categories is Drinks, the fourth entry after All, Meat & Fish and
				// Salad.
				app.TapRow(categories, NSIndexPath.FromRowSection(3, 0));

				var screen = app.WaitFor(() => app.Top as BuyListViewController, "the drinks");
				UITableView products = WaitForProducts(app, screen);
				app.WaitFor(() => App.Texts(products).Contains("Example Pressed Apple Juice 1L"), "the apple juice");
				List<string> texts = app.Read(() => App.Texts(products).ToList());
				Assert.Contains("Example Cola 2L", texts);
				// Cherry tomatoes are not drinks, so their absence shows the list is filtered to
				// the chosen category.
				Assert.DoesNotContain("Example Cherry Tomatoes 250G", texts);
			}
		}

		[Fact]
		public void TheDashboardBannerOpensTheBuyList() { Isolated.Run(TheDashboardBannerOpensTheBuyListScenario); }

		static void TheDashboardBannerOpensTheBuyListScenario()
		{
			using (var app = Home())
			{
				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				var banner = app.WaitFor(() => dashboard.ChildViewControllers.OfType<DashboardiPhoneSeasonalBuylistViewController>().FirstOrDefault(), "the buy list banner");

				app.Tap(app.Read(() => App.Outlet<UIButton>(banner, "seasonalBuyListButton")));

				UITableView categories = WaitForBuyListCategories(app);
				Assert.Contains("Salad", app.Read(() => App.Texts(categories).ToList()));
			}
		}

		#endregion

		#region Clubcard

		[Fact]
		public void AddingAClubcardShowsItsPointsAndTheirValue() { Isolated.Run(AddingAClubcardShowsItsPointsAndTheirValueScenario); }

		static void AddingAClubcardShowsItsPointsAndTheirValueScenario()
		{
			using (var app = Home())
			{
				ClubcardViewController card = AddClubcard(app);

				// The two labels go together: 1250 points is shown with a value of £12.50.
				Assert.Equal("1250 points", app.Read(() => App.Outlet<UILabel>(card, "pointsLabel").Text));
				Assert.Equal("£12.50", app.Read(() => App.Outlet<UILabel>(card, "valueLabel").Text));
				// The accepted number is also stored in the grocery controller's Clubcard.
				Assert.Equal("634004123456789017", app.Read(() => GroceryIOC.Resolve<IGroceryController>().Clubcard().ClubcardNumber));
			}
		}

		[Fact]
		public void AClubcardNumberWithAWrongCheckDigitIsRefused() { Isolated.Run(AClubcardNumberWithAWrongCheckDigitIsRefusedScenario); }

		/// <summary>
		/// The number differs from the accepted one only in its last digit.
		/// </summary>
		static void AClubcardNumberWithAWrongCheckDigitIsRefusedScenario()
		{
			using (var app = Home())
			{
				var registration = OpenClubcardRegistration(app);

				EnterClubcard(app, registration, "SW1A 1AA", "634004123456789018");

				app.WaitFor(() => app.Alert != null, "the refusal");
				Assert.Equal("Please enter a valid Clubcard number and postcode.", app.Alert.Message);
				app.Answer("OK");
				// After OK, the registration screen is still on top.
				Assert.Same(registration, app.Top);
				// No card is stored: the controller's Clubcard number stays empty.
				Assert.Equal(String.Empty, app.Read(() => GroceryIOC.Resolve<IGroceryController>().Clubcard().ClubcardNumber));
			}
		}

		[Fact]
		public void AClubcardWithAnotherPostcodeIsRefusedByTheBackEnd() { Isolated.Run(AClubcardWithAnotherPostcodeIsRefusedByTheBackEndScenario); }

		/// <summary>
		/// The number is the accepted one, but the postcode differs from the one it is accepted
		/// with, and the refusal gives two choices.
		/// </summary>
		static void AClubcardWithAnotherPostcodeIsRefusedByTheBackEndScenario()
		{
			using (var app = Home())
			{
				var registration = OpenClubcardRegistration(app);

				EnterClubcard(app, registration, "EC1A 1BB", "634004123456789017");

				app.WaitFor(() => app.Alert != null, "the refusal");
				Assert.Equal("Sorry, this Clubcard number and postcode do not match.", app.Alert.Message);
				// Edit is button 0 and Continue is button 1. Answering Edit returns to the same
				// registration screen.
				Assert.Equal("Edit", app.Read(() => app.Alert.ButtonTitle(0)));
				Assert.Equal("Continue", app.Read(() => app.Alert.ButtonTitle(1)));
				app.Answer("Edit");
				Assert.Same(registration, app.Top);
			}
		}

		[Fact]
		public void ChangingTheClubcardOffersToRemoveIt() { Isolated.Run(ChangingTheClubcardOffersToRemoveItScenario); }

		static void ChangingTheClubcardOffersToRemoveItScenario()
		{
			using (var app = Home())
			{
				ClubcardViewController card = AddClubcard(app);

				// Change opens another ClubcardRegistrationViewController, already filled with the
				// stored number.
				app.Tap(app.Read(() => App.Outlet<UIButton>(card, "changeButton")));
				var change = app.WaitFor(() => app.Top as ClubcardRegistrationViewController, "the change screen");
				Assert.Equal("634004123456789017", app.Read(() => App.Outlet<UITextField>(change, "clubcardTextField").Text));

				app.Tap(app.Read(() => Button(change.View, "Remove card")));
				Assert.Equal("Are you sure you want to remove this Clubcard?", app.Alert.Message);
				app.Answer("Yes");

				// After removal, a new registration screen replaces the change screen, so the wait
				// needs a ClubcardRegistrationViewController that is not the change screen.
				app.WaitFor(() => app.Top is ClubcardRegistrationViewController && app.Top != change, "the add screen");
				Assert.Equal(String.Empty, app.Read(() => GroceryIOC.Resolve<IGroceryController>().Clubcard().ClubcardNumber));
				// The new screen offers Add Clubcard as a visible button.
				Assert.False(app.Read(() => Button(app.Top.View, "Add Clubcard").Hidden));
			}
		}

		[Fact]
		public void ScanningAClubcardFillsTheNumberToAdd() { Isolated.Run(ScanningAClubcardFillsTheNumberToAddScenario); }

		static void ScanningAClubcardFillsTheNumberToAddScenario()
		{
			// A CODE_128 barcode picture of the accepted number is made, and its path is put in
			// GROCERY_ScannerImage before Home() launches the app.
			string picture = App.BarcodePicture(ZXing.BarcodeFormat.CODE_128, "634004123456789017");
			Environment.SetEnvironmentVariable("GROCERY_ScannerImage", picture);
			try
			{
				using (var app = Home())
				{
					var registration = OpenClubcardRegistration(app);

					app.Tap(app.Read(() => App.Outlet<UIButton>(registration, "cameraButton")));

					// The scanner screen must appear first, and then return to the registration
					// screen by itself.
					app.WaitFor(() => app.Top is Galtatia.iOS.UI.ScanClubcardViewController, "the scanner");
					app.WaitFor(() => app.Top == registration, "back from the scanner");
					Assert.Equal("634004123456789017", app.Read(() => App.Outlet<UITextField>(registration, "clubcardTextField").Text));
				}
			}
			finally
			{
				// The finally block clears the variable and deletes the picture even when an
				// assertion fails, so later launches start without it.
				Environment.SetEnvironmentVariable("GROCERY_ScannerImage", null);
				System.IO.File.Delete(picture);
			}
		}

		#endregion

		#region Rules and refusals

		[Fact]
		public void MyOrdersAsksASignedOutCustomerToSignIn() { Isolated.Run(MyOrdersAsksASignedOutCustomerToSignInScenario); }

		static void MyOrdersAsksASignedOutCustomerToSignInScenario()
		{
			using (var app = Home())
			{
				// This is the same menu position as OpenMyOrders, but the customer is signed out.
				app.TapMenuRow(0, 6);

				// Sign-in is shown in the modal navigation controller, while the main navigation
				// keeps the dashboard on top.
				app.WaitFor(() => AppDelegate.Instance().ModalNavController != null && AppDelegate.Instance().ModalNavController.TopViewController is Galtatia.iOS.UI.SignInViewController, "the sign-in screen");
				app.WaitFor(() => app.Top is DashboardiPhoneContainerViewController, "the dashboard under it");
			}
		}

		[Fact]
		public void AnsweringNoToCancelChangesKeepsTheOrderInAmendMode() { Isolated.Run(AnsweringNoToCancelChangesKeepsTheOrderInAmendModeScenario); }

		static void AnsweringNoToCancelChangesKeepsTheOrderInAmendModeScenario()
		{
			using (var app = SignedIn())
			{
				UITableView table = OpenMyOrders(app);
				app.Tap(app.Read(() => Button(table, "Change order")));
				AmendBarViewController bar = WaitForAmendBar(app);

				app.Tap(app.Read(() => Button(bar.View, "Cancel changes")));
				// After No, the assertions run at once with no wait. Amend mode must still be on
				// and the bar must still be in a superview.
				app.Answer("No");

				Assert.True(app.Read(() => GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode()));
				Assert.NotNull(app.Read(() => bar.View.Superview));
			}
		}

		[Fact]
		public void ContinuingPastAClubcardRefusalKeepsTheCardWithoutPoints() { Isolated.Run(ContinuingPastAClubcardRefusalKeepsTheCardWithoutPointsScenario); }

		static void ContinuingPastAClubcardRefusalKeepsTheCardWithoutPointsScenario()
		{
			using (var app = Home())
			{
				var registration = OpenClubcardRegistration(app);
				EnterClubcard(app, registration, "EC1A 1BB", "634004123456789017");
				app.WaitFor(() => app.Alert != null, "the refusal");

				// Continue accepts the card despite the refusal.
				app.Answer("Continue");

				var card = app.WaitFor(() => app.Top as ClubcardViewController, "the Clubcard");
				// The card is kept with 0 points and £0.00, and the entered postcode is stored
				// with it.
				Assert.Equal("0 points", app.Read(() => App.Outlet<UILabel>(card, "pointsLabel").Text));
				Assert.Equal("£0.00", app.Read(() => App.Outlet<UILabel>(card, "valueLabel").Text));
				Assert.Equal("EC1A 1BB", app.Read(() => GroceryIOC.Resolve<IGroceryController>().Clubcard().ClubcardPostcode));
			}
		}

		#endregion

		#region Helpers

		/// <summary>A launch after the first, the splash over (the screens below it cannot be reached before).</summary>
		static App Home()
		{
			// Home waits for the launch to settle before returning.
			App app = App.LaunchAgain();
			// The dashboard can be on top while a LoadingViewController is still a child of the
			// container, so both conditions are awaited.
			app.WaitFor(() => app.Top is DashboardiPhoneContainerViewController && !AppDelegate.Instance().GroceryContainerViewController.ChildViewControllers.OfType<LoadingViewController>().Any(), "the home screen");
			return app;
		}

		/// <summary>The home screen, signed in as Jane.</summary>
		static App SignedIn()
		{
			// Sign-in happens after the home screen is up, so scenarios start signed in on the
			// dashboard.
			App app = Home();
			app.SignIn();
			return app;
		}
		/// <summary>
		/// Reads a non-public instance field by name on the owner's runtime type. An unknown name
		/// makes GetField return null, and the call then throws NullReferenceException. Private
		/// fields declared on a base class are not found this way.
		/// </summary>
		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}
		/// <summary>
		/// Searches the right bar items first, then the left, treating a missing array as empty.
		/// Only items whose CustomView is a UIButton count, matched by their normal-state title.
		/// Returns null when none matches.
		/// </summary>
		static UIButton NavButton(UIViewController screen, string title)
		{
			IEnumerable<UIBarButtonItem> items = (screen.NavigationItem.RightBarButtonItems ?? new UIBarButtonItem[0]).Concat(screen.NavigationItem.LeftBarButtonItems ?? new UIBarButtonItem[0]);
			return items.Select(i => i.CustomView).OfType<UIButton>().FirstOrDefault(b => b.Title(UIControlState.Normal) == title);
		}

		/// <summary>
		/// Waits in turn for the container, its offer-menus child and the first rows, since each
		/// appears after the one before.
		/// </summary>
		static UITableView OpenSpecialOffers(App app)
		{
			app.TapMenuRow(0, 4);
			var container = app.WaitFor(() => app.Top as SpecialOffersContainerViewController, "special offers");
			var list = app.WaitFor(() => container.ChildViewControllers.OfType<SpecialOffersListViewController>().FirstOrDefault(), "the offer menus");
			UITableView table = app.Read(() => App.Outlet<UITableView>(list, "menuTableView"));
			app.WaitFor(() => table.NumberOfSections() > 0 && table.NumberOfRowsInSection(0) > 0, "the offer menus' rows");
			return table;
		}

		/// <summary>
		/// Finds the categories in the same order as OpenSpecialOffers: container, master child,
		/// then at least one row in section 0.
		/// </summary>
		static UITableView WaitForBuyListCategories(App app)
		{
			var container = app.WaitFor(() => app.Top as BuyListContainerViewController, "the buy list");
			var master = app.WaitFor(() => container.ChildViewControllers.OfType<BuyListMasteriPadViewController>().FirstOrDefault(), "the buy list's categories");
			UITableView table = app.Read(() => App.Outlet<UITableView>(master, "menuTableView"));
			app.WaitFor(() => table.NumberOfSections() > 0 && table.NumberOfRowsInSection(0) > 0, "the categories' rows");
			return table;
		}

		static ClubcardRegistrationViewController OpenClubcardRegistration(App app)
		{
			app.TapMenuRow(1, 0);
			return app.WaitFor(() => app.Top as ClubcardRegistrationViewController, "Add your Clubcard");
		}

		/// <summary>
		/// Types the postcode, then the number, then taps Add Clubcard. It waits for nothing, so
		/// callers wait for the outcome.
		/// </summary>
		static void EnterClubcard(App app, ClubcardRegistrationViewController registration, string postcode, string number)
		{
			app.Type(app.Read(() => App.Outlet<UITextField>(registration, "postcodeTextField")), postcode);
			app.Type(app.Read(() => App.Outlet<UITextField>(registration, "clubcardTextField")), number);
			app.Tap(app.Read(() => Button(registration.View, "Add Clubcard")));
		}

		/// <summary>
		/// Uses the accepted postcode and number pair, and returns once the Clubcard screen is on
		/// top.
		/// </summary>
		static ClubcardViewController AddClubcard(App app)
		{
			EnterClubcard(app, OpenClubcardRegistration(app), "SW1A 1AA", "634004123456789017");
			return app.WaitFor(() => app.Top as ClubcardViewController, "the Clubcard");
		}
		/// <summary>
		/// The hub is ready once its table has a source and a top cell is visible.
		/// </summary>
		static UITableView OpenFavouritesHub(App app)
		{
			app.TapMenuRow(0, 2);
			var hub = app.WaitFor(() => app.Top as FavouriteHubViewController, "the favourites hub");
			UITableView table = app.Read(() => hub.tableView());
			app.WaitFor(() => table.Source != null && HubTopCell(table) != null, "the hub");
			return table;
		}

		/// <summary>A button of the hub's top cell once it is enabled (the hub rebuilds its cells as its lists come in).</summary>
		static UIButton HubButton(App app, UITableView hub, string outlet)
		{
			// The outlet is read from the current top cell on every poll rather than kept.
			// Returning null while the button is disabled makes WaitFor keep trying.
			return app.WaitFor(() =>
			{
				UIButton button = App.Outlet<UIButton>(HubTopCell(hub), outlet);
				return button.Enabled ? button : null;
			}, outlet);
		}

		/// <summary>
		/// Looks only at visible cells, so it returns null when the top cell is not on screen.
		/// </summary>
		static UITableViewCell HubTopCell(UITableView hub)
		{
			return hub.VisibleCells.OfType<FavouriteHubTopViewCell>().FirstOrDefault();
		}

		/// <summary>
		/// Internal, so other test classes in this assembly can open My orders too.
		/// </summary>
		internal static UITableView OpenMyOrders(App app)
		{
			app.TapMenuRow(0, 6);
			var myOrders = app.WaitFor(() => app.Top as MyOrdersViewController, "My orders");
			UITableView table = app.Read(() => App.Outlet<UITableView>(myOrders, "myOrdersTableView"));
			// The orders count as loaded once the table has a source and is no longer hidden.
			app.WaitFor(() => table.Source != null && !table.Hidden, "the orders");
			return table;
		}

		/// <summary>The product list of a product screen, once its products are in.</summary>
		static UITableView WaitForProducts(App app, BaseProductViewController screen)
		{
			// The field is looked up on BaseProductViewController itself, not on the screen's
			// runtime type. This lets one helper serve every product screen deriving from it.
			var table = app.Read(() => (UITableView)typeof(BaseProductViewController).GetField("productTableView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen));
			// A product screen with no rows in section 0 never satisfies this wait.
			app.WaitFor(() => table.Source != null && table.NumberOfSections() > 0 && table.NumberOfRowsInSection(0) > 0, "the products");
			return table;
		}

		static UIButton Button(UIView root, string title)
		{
			// Returns the first match in App.Tree order. Only the button's own Hidden flag is
			// checked, not its ancestors'. Returns null when no button has that normal-state
			// title.
			return App.Tree(root).OfType<UIButton>().FirstOrDefault(b => !b.Hidden && b.Title(UIControlState.Normal) == title);
		}

		static AmendBarViewController WaitForAmendBar(App app)
		{
			// The amend bar is a child of the app's container controller, not of the current
			// screen, so it is looked for there.
			return app.WaitFor(() => AppDelegate.Instance().GroceryContainerViewController.ChildViewControllers.OfType<AmendBarViewController>().FirstOrDefault(), "the amend bar");
		}

		static string AmendBarMessage(AmendBarViewController bar)
		{
			// The message is a CATextLayer among the background image view's sublayers, and a
			// missing sublayer array counts as empty.
			CALayer[] layers = App.Outlet<UIImageView>(bar, "backGroundImageView").Layer.Sublayers ?? new CALayer[0];
			CATextLayer text = layers.OfType<CATextLayer>().FirstOrDefault();
			// Returns null while there is no text layer or it has no attributed string yet.
			return text == null || text.AttributedString == null ? null : text.AttributedString.Value;
		}

		#endregion
	}
}
