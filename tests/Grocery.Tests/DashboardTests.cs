/*
 * xUnit tests that drive the iOS grocery app through an App harness and check what its first-run
 * screens, side menu and home dashboard show. Each public Fact only hands a static scenario to
 * Isolated.Run. The scenario launches the app, waits out the splash and then drives UIKit objects.
 * It reads and changes them through app.Read and app.Do, and acts through app.Tap, app.TapRow and
 * app.Answer. It then asserts on screens, texts, button titles and NSUserDefaults flags.
 * App.Launch is used where first-run screens are expected and App.LaunchAgain elsewhere. The
 * helpers at the end locate the container, the menu, the top screen's left button and buttons by
 * title.
 */
using System;
using System.Linq;
using System.Reflection;
using Carousels;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.iOS;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// The start screens (language, quick guide, onboarding), the side menu and the home dashboard.
	/// </summary>
	public class DashboardTests
	{
		#region The language and the guide

		/// <summary>
		/// The Fact only wraps the scenario in Isolated.Run, and every test below follows the same
		/// pattern, so the assertions live in the static scenario method.
		/// </summary>
		[Fact]
		public void ChoosingCymraegShowsTheAppInWelshAndIsRemembered() { Isolated.Run(ChoosingCymraegShowsTheAppInWelshAndIsRememberedScenario); }

		static void ChoosingCymraegShowsTheAppInWelshAndIsRememberedScenario()
		{
			using (var app = App.Launch())
			{
				// The splash has to be gone first, because ShowLanguageChoice lays a navigation
				// controller over the container's current views.
				var container = WaitForSplashToEnd(app);
				var screen = ShowLanguageChoice(app, container);

				Assert.Equal("Language", app.Read(() => screen.Title));
				// The outlet named englishDescription is expected to hold the Welsh text, and
				// otherDescription the English one.
				Assert.Equal("Parhau yn Gymraeg", app.Read(() => App.Outlet<UILabel>(screen, "englishDescription").Text));
				Assert.Equal("Continue in English", app.Read(() => App.Outlet<UILabel>(screen, "otherDescription").Text));
				var table = app.Read(() => App.Outlet<UITableView>(screen, "tableView"));
				// Row 0 is Cymraeg and row 1 is English; the taps in this and the next scenario
				// depend on that order.
				Assert.Equal(new[] { "Cymraeg", "English" }, app.Read(() => new[] { table.CellAt(NSIndexPath.FromRowSection(0, 0)).TextLabel.Text, table.CellAt(NSIndexPath.FromRowSection(1, 0)).TextLabel.Text }));

				// The top screen is remembered so the wait below only passes once a different
				// dashboard replaces it; without this it would succeed at once on the old home
				// screen.
				var oldHome = app.Top;
				// The selection is delivered by calling the table source's RowSelected directly on
				// the UI thread, not by a simulated touch.
				app.Do(() => table.Source.RowSelected(table, NSIndexPath.FromRowSection(0, 0)));

				var home = app.WaitFor(() => app.Top != oldHome ? app.Top as DashboardiPhoneContainerViewController : null, "the new home screen");
				Assert.Equal("Chwilio", app.Read(() => App.Outlet<UILabel>(home, "searchFieldLabel").Text));
				// The choice must be persisted: the selected flag is set and the language code
				// stored is cy-GB.
				Assert.True(app.Read(() => NSUserDefaults.StandardUserDefaults.BoolForKey("Language_selected")));
				Assert.Equal("cy-GB", app.Read(() => NSUserDefaults.StandardUserDefaults.StringForKey("SelectedLanguage")));
			}
		}

		[Fact]
		public void ChoosingEnglishLeadsToTheQuickGuideWhichEndsOnItsLastPage() { Isolated.Run(ChoosingEnglishLeadsToTheQuickGuideWhichEndsOnItsLastPageScenario); }

		static void ChoosingEnglishLeadsToTheQuickGuideWhichEndsOnItsLastPageScenario()
		{
			using (var app = App.Launch())
			{
				var container = WaitForSplashToEnd(app);
				var screen = ShowLanguageChoice(app, container);
				var table = app.Read(() => App.Outlet<UITableView>(screen, "tableView"));
				app.Do(() => table.Source.RowSelected(table, NSIndexPath.FromRowSection(1, 0)));

				// The guide is presented modally over the container while the dashboard becomes
				// the top screen beneath it, so both waits can pass.
				var guide = app.WaitFor(() => container.PresentedViewController as QuickGuideViewController, "the quick guide");
				var home = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the home screen");
				Assert.Equal("Search", app.Read(() => App.Outlet<UILabel>(home, "searchFieldLabel").Text));

				// The button is found once by its "Next" title and kept, because its title changes
				// after the first tap; Single fails unless exactly one button carries that title.
				var next = app.Read(() => App.Tree(guide.View).OfType<UIButton>().Single(b => b.Title(UIControlState.Normal) == "Next"));
				app.Tap(next);
				Assert.Equal("OK, got it", app.Read(() => next.Title(UIControlState.Normal)));
				// After one tap the guide is still presented and shows its last page, so only the
				// second tap closes it.
				Assert.Same(guide, app.Read(() => container.PresentedViewController));

				app.Tap(next);
				app.WaitFor(() => container.PresentedViewController == null, "the guide to close");
				// Closing the guide must leave both the first-launch onboarding flag and the
				// language flag set.
				Assert.True(app.Read(() => NSUserDefaults.StandardUserDefaults.BoolForKey("ONBOARDING_APP_LAUNCH_FIRST_TIME")));
				Assert.True(app.Read(() => NSUserDefaults.StandardUserDefaults.BoolForKey("Language_selected")));
			}
		}

		[Fact]
		public void TheFirstSignedInHomeShowsTheMenuOverlayWhoseButtonOpensTheMenu() { Isolated.Run(TheFirstSignedInHomeShowsTheMenuOverlayWhoseButtonOpensTheMenuScenario); }

		static void TheFirstSignedInHomeShowsTheMenuOverlayWhoseButtonOpensTheMenuScenario()
		{
			using (var app = App.Launch())
			{
				var container = WaitForSplashToEnd(app);
				// With no arguments SignIn uses the default account, which the later scenarios
				// expect to be greeted as Jane.
				app.SignIn();
				var overlay = app.WaitFor(() => container.GetOnboardingViewController, "the menu overlay");

				Assert.Contains("Ok, got it", app.Read(() => App.Tree(overlay.View).OfType<UIButton>().Select(b => b.Title(UIControlState.Normal)).ToList()));
				// The overlay's menu button is taken to be the first button with no title in tree
				// order; First throws if no such button exists.
				var burger = app.Read(() => App.Tree(overlay.View).OfType<UIButton>().First(b => String.IsNullOrEmpty(b.Title(UIControlState.Normal))));
				app.Tap(burger);

				app.WaitFor(() => container.GetOnboardingViewController == null, "the overlay to close");
				// Alpha is cast to double for the comparison; a value of 1 means the menu is fully
				// shown, and 0 (as checked later) means it is hidden.
				Assert.Equal(1, app.Read(() => (double)Menu(app).View.Alpha));
			}
		}

		[Fact]
		public void OkGotItClosesTheMenuOverlayAndWithABasketTheBasketOverlayFollows() { Isolated.Run(OkGotItClosesTheMenuOverlayAndWithABasketTheBasketOverlayFollowsScenario); }

		static void OkGotItClosesTheMenuOverlayAndWithABasketTheBasketOverlayFollowsScenario()
		{
			using (var app = App.Launch())
			{
				var container = WaitForSplashToEnd(app);
				// This scenario signs in with the second account, whose first home screen is
				// expected to offer the basket overlay after the menu overlay.
				app.SignIn("sam.green@example.com", "Groceries2");
				var overlay = app.WaitFor(() => container.GetOnboardingViewController, "the menu overlay");

				app.Tap(app.Read(() => App.Tree(overlay.View).OfType<UIButton>().Single(b => b.Title(UIControlState.Normal) == "Ok, got it")));

				// The basket overlay is recognised as an onboarding controller that is not the
				// menu overlay instance captured above.
				var basketOverlay = app.WaitFor(() => container.GetOnboardingViewController != overlay ? container.GetOnboardingViewController : null, "the basket overlay");
				// A null superview shows the menu overlay's view was removed, not merely hidden.
				Assert.Null(app.Read(() => overlay.View.Superview));
				Assert.Contains("To open your basket, just tap this button or swipe from the right.", app.Read(() => App.Texts(basketOverlay.View).ToList()));
				// Once the basket overlay has been shown, its show flag reads false.
				Assert.False(app.Read(() => NSUserDefaults.StandardUserDefaults.BoolForKey("ONBOARDING_BASKET_SHOW")));
			}
		}

		#endregion

		#region The side menu

		[Fact]
		public void TheMenuButtonOpensTheMenuWhoseRowsLeadToTheirScreens() { Isolated.Run(TheMenuButtonOpensTheMenuWhoseRowsLeadToTheirScreensScenario); }

		static void TheMenuButtonOpensTheMenuWhoseRowsLeadToTheirScreensScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				var table = OpenMenu(app);
				// The user cell must be a direct subview of the menu's view, and there must be
				// exactly one, or Single throws.
				var user = app.Read(() => Menu(app).View.Subviews.OfType<UserCell>().Single());
				Assert.False(app.Read(() => App.Outlet<UIView>(user, "loggedOutView").Hidden));
				var signedOutButtons = app.Read(() => Buttons(App.Outlet<UIView>(user, "loggedOutView")));
				Assert.Contains("Sign in", signedOutButtons);
				Assert.Contains("Register", signedOutButtons);
				var rows = app.Read(() => App.Texts(table).ToList());
				Assert.Contains("Shop all groceries", rows);
				Assert.Contains("Store finder", rows);

				// Each TapRow call picks a menu row by the two numbers shown, and the screen it
				// should lead to is checked straight after.
				app.TapRow(table, 0, 1);
				app.WaitFor(() => app.Top as ShowAllGroceryContainerbaseViewController, "the shop");
				// Choosing a row hides the menu again, which is why every later step calls
				// OpenMenu afresh.
				Assert.Equal(0, app.Read(() => (double)Menu(app).View.Alpha));

				app.TapRow(OpenMenu(app), 1, 1);
				var storeFinder = app.WaitFor(() => app.Top as GroceryWebViewController, "the store finder");
				// The store finder is a web screen; the check looks only for store-locator
				// somewhere in the loaded request URL.
				Assert.Contains("store-locator", app.Read(() => App.Tree(storeFinder.View).OfType<UIWebView>().First().Request.Url.AbsoluteString));

				app.TapRow(OpenMenu(app), 1, 2);
				// This row leaves the app, so an alert asks first; app.Alert is read directly,
				// without app.Read.
				Assert.Equal("You are about to leave the app. Do you want to continue?", app.Alert.Message);
				app.Answer("OK");
				// The last URL opened by the application is compared with any trailing slash
				// removed, so both forms of the address match.
				Assert.Equal("http://realfood.galtatia.example", app.Read(() => UIApplication.SharedApplication.OpenedUrls.Last().AbsoluteString.TrimEnd('/')));

				app.TapRow(OpenMenu(app), 2, 1);
				// Feedback is pushed on top of help and support, so the stack must be exactly two
				// screens with HelpAndAboutViewController at the root.
				app.WaitFor(() => app.Top is GroceryWebViewController && app.Navigation.ViewControllers.Length == 2, "the feedback page");
				Assert.IsType<HelpAndAboutViewController>(app.Read(() => app.Navigation.ViewControllers[0]));
				// On a pushed screen LeftButton gives the back button, which returns to help and
				// support.
				app.Tap(LeftButton(app));
				app.WaitFor(() => app.Top as HelpAndAboutViewController, "help and support");

				// The first row returns to the dashboard.
				app.TapRow(OpenMenu(app), 0, 0);
				app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the home screen again");
			}
		}

		[Fact]
		public void TheMenuGreetsTheSignedInCustomerAndOpensTheirScreens() { Isolated.Run(TheMenuGreetsTheSignedInCustomerAndOpensTheirScreensScenario); }

		static void TheMenuGreetsTheSignedInCustomerAndOpensTheirScreensScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				app.SignIn();
				var table = OpenMenu(app);
				var user = app.Read(() => Menu(app).View.Subviews.OfType<UserCell>().Single());
				Assert.False(app.Read(() => App.Outlet<UIView>(user, "loggedInView").Hidden));
				Assert.True(app.Read(() => App.Outlet<UIView>(user, "loggedOutView").Hidden));
				// StartsWith is used because the greeting may continue after the name.
				Assert.StartsWith("Hello Jane", app.Read(() => App.Outlet<UILabel>(user, "customerWelcome").Text));

				app.TapRow(table, 0, 2);
				app.WaitFor(() => app.Top as FavouriteHubViewController, "the favourites hub");

				app.TapRow(OpenMenu(app), 0, 5);
				app.WaitFor(() => app.Top as ChoseDeliveryTypeViewController, "the delivery type screen");

				app.TapRow(OpenMenu(app), 0, 6);
				app.WaitFor(() => app.Top as MyOrdersViewController, "my orders");

				app.TapRow(OpenMenu(app), 0, 3);
				app.WaitFor(() => app.Top as BuyListContainerViewController, "the buy list");

				app.TapRow(OpenMenu(app), 0, 4);
				app.WaitFor(() => app.Top as SpecialOffersContainerViewController, "the special offers");
			}
		}

		[Fact]
		public void SignedOutTheBookASlotRowAsksToSignInAndTheMenuStaysOpen() { Isolated.Run(SignedOutTheBookASlotRowAsksToSignInAndTheMenuStaysOpenScenario); }

		static void SignedOutTheBookASlotRowAsksToSignInAndTheMenuStaysOpenScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				var home = (DashboardiPhoneContainerViewController)app.Top;
				app.TapRow(OpenMenu(app), 0, 5);

				// ModalNavController is checked for null first, so the wait does not throw while
				// the sign-in screen is not yet presented.
				app.WaitFor(() => AppDelegate.Instance().ModalNavController != null && AppDelegate.Instance().ModalNavController.TopViewController is SignInViewController, "the sign-in screen");
				// Signing in is presented modally, so the dashboard stays the top screen
				// underneath it.
				Assert.Same(home, app.Top);
			}
		}

		[Fact]
		public void CancellingTheLeavingTheAppAlertStaysInTheApp() { Isolated.Run(CancellingTheLeavingTheAppAlertStaysInTheAppScenario); }

		static void CancellingTheLeavingTheAppAlertStaysInTheAppScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				var home = (DashboardiPhoneContainerViewController)app.Top;
				app.TapRow(OpenMenu(app), 1, 3);
				// Cancel is answered on the leaving-the-app alert.
				app.Answer("Cancel");

				// After cancelling, no URL has been opened, the alert is gone and the dashboard is
				// still on top.
				Assert.Empty(app.Read(() => UIApplication.SharedApplication.OpenedUrls));
				Assert.Null(app.Alert);
				Assert.Same(home, app.Top);
			}
		}

		#endregion

		#region The home dashboard

		[Fact]
		public void TheSignedInHomeShowsJanesNameOrderFavouritesOffersAndBuyList() { Isolated.Run(TheSignedInHomeShowsJanesNameOrderFavouritesOffersAndBuyListScenario); }

		static void TheSignedInHomeShowsJanesNameOrderFavouritesOffersAndBuyListScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				var home = (DashboardiPhoneContainerViewController)app.Top;
				app.SignIn();
				// The dashboard's cards fill in after sign-in, so the wait for the favourite
				// product comes before all texts are read at once.
				app.WaitFor(() => App.Texts(home.View).Contains("Example Pink Lady Apples 4 Pack"), "the favourites");
				var texts = app.Read(() => App.Texts(home.View).ToList());
				Assert.Contains("Hello Jane", texts);
				Assert.Contains("Order placed", texts);
				Assert.Contains("Guide price: £14.10", texts);
				Assert.Contains("Shop your favourites", texts);
				Assert.Contains("Shop special offers", texts);
				// The seasonal buy list is checked by the class name of a child controller, not by
				// any text.
				Assert.Contains("DashboardiPhoneSeasonalBuylistViewController", app.Read(() => home.ChildViewControllers.Select(c => c.GetType().Name).ToList()));

				var favourites = app.Read(() => home.ChildViewControllers.OfType<DashboardiPhoneFavouriteViewController>().Single());
				var carousel = app.Read(() => App.Tree(favourites.View).OfType<iCarousel>().First());
				// Selecting carousel item 0 should open the details of the first favourite.
				app.Do(() => carousel.SelectItem(0));

				var details = app.WaitFor(() => app.Top as ProductDetailsViewController, "the product's details");
				// The product name fills in after the details screen appears, hence a second wait.
				app.WaitFor(() => App.Texts(details.View).Contains("Example Pink Lady Apples 4 Pack"), "the product's name");
			}
		}

		[Fact]
		public void TheCardsLeadToTheShopAndFromAnOrderBeingChangedToItsSlots() { Isolated.Run(TheCardsLeadToTheShopAndFromAnOrderBeingChangedToItsSlotsScenario); }

		static void TheCardsLeadToTheShopAndFromAnOrderBeingChangedToItsSlotsScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				var home = (DashboardiPhoneContainerViewController)app.Top;
				app.SignIn();
				app.WaitFor(() => App.Texts(home.View).Contains("Order placed"), "the pending order's card");

				// CardButton returns the first button with the exact title in tree order, so
				// duplicate titles resolve to the earliest one.
				app.Tap(CardButton(app, home, "Shop all groceries"));
				app.WaitFor(() => app.Top as ShowAllGroceryContainerbaseViewController, "the shop");
				// Popping without animation brings the dashboard back so its cards can be tapped
				// again.
				app.Do(() => app.Navigation.PopViewController(false));

				app.Tap(CardButton(app, home, "Change order"));
				// Tapping Change order is expected to swap the card's buttons so that Change slot
				// appears.
				app.WaitFor(() => Buttons(home.View).Contains("Change slot"), "the change-slot card");
				app.Tap(CardButton(app, home, "Change slot"));
				app.WaitFor(() => app.Top as ChooseDeliverySlotViewController, "the slots");
			}
		}

		[Fact]
		public void SamWithoutFavouritesSeesHisOrderOnItsWayAndTheOffersCarousel() { Isolated.Run(SamWithoutFavouritesSeesHisOrderOnItsWayAndTheOffersCarouselScenario); }

		static void SamWithoutFavouritesSeesHisOrderOnItsWayAndTheOffersCarouselScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				var home = (DashboardiPhoneContainerViewController)app.Top;
				app.SignIn("sam.green@example.com", "Groceries2");
				app.WaitFor(() => App.Texts(home.View).Contains("Hello Sam"), "Sam's greeting");
				app.WaitFor(() => App.Texts(home.View).Contains("Example Mature Cheddar 400G"), "the offers carousel");

				var texts = app.Read(() => App.Texts(home.View).ToList());
				Assert.Contains("Your order is on its way", texts);
				Assert.Contains("22:00 - 00:00, Flat, M1 1AE", texts);
				// An order already on its way must offer no Change order button, and with no
				// favourites their heading is absent.
				Assert.DoesNotContain("Change order", app.Read(() => Buttons(home.View)));
				Assert.DoesNotContain("Shop your favourites", texts);
				Assert.Contains("Shop special offers", texts);
			}
		}

		[Fact]
		public void WithTheBackEndGoneTheOrderCardOffersToTryAgain() { Isolated.Run(WithTheBackEndGoneTheOrderCardOffersToTryAgainScenario); }

		static void WithTheBackEndGoneTheOrderCardOffersToTryAgainScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				app.SignIn();
				app.WaitFor(() => App.Texts(app.Top.View).Contains("Order placed"), "the pending order's card");
				// The back end is stopped only after the card has loaded once; reopening home
				// through the menu makes the card reload and show its error.
				app.StopBackEnd();

				app.TapRow(OpenMenu(app), 0, 0);
				var home = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the home screen");
				// Exactly one context card must be a child of the dashboard, or Single throws.
				var card = app.Read(() => home.ChildViewControllers.OfType<DashboardContextCardViewController>().Single());
				app.WaitFor(() => App.Texts(card.View).Contains("Sorry, something went wrong. Please try again."), "the card's error");
				Assert.Contains("Try again", app.Read(() => Buttons(card.View)));
			}
		}

		[Fact]
		public void OnAnIPadTheHomeOffersTheIPadAppUntilClosed() { Isolated.Run(OnAnIPadTheHomeOffersTheIPadAppUntilClosedScenario); }

		static void OnAnIPadTheHomeOffersTheIPadAppUntilClosedScenario()
		{
			// The device model is set before launch so the app starts as an iPad; the finally
			// block clears it so later tests do not inherit it, even when an assertion fails.
			Environment.SetEnvironmentVariable("GROCERY_DeviceModel", "iPad");
			try
			{
				using (var app = App.Launch())
				{
					// The prompt is presented in the app delegate's modal navigation controller;
					// null is returned until it is there.
					var prompt = app.WaitFor(() => AppDelegate.Instance().ModalNavController == null ? null : AppDelegate.Instance().ModalNavController.TopViewController as MoveiPadUsersToiPadAppViewController, "the iPad app prompt");
					Assert.Contains("Switch to the new iPad", app.Read(() => App.Texts(prompt.View).ToList()));
					Assert.Contains("Download the iPad app", app.Read(() => Buttons(prompt.View)));
					// The flag is already set while the prompt is still showing.
					Assert.True(app.Read(() => NSUserDefaults.StandardUserDefaults.BoolForKey("iPad_Banner_Shown_Already")));

					app.Tap(app.Read(() => App.Outlet<UIButton>(prompt, "crossButton")));
					// The prompt counts as closed when the modal navigation controller is gone or
					// shows a different top screen.
					app.WaitFor(() => AppDelegate.Instance().ModalNavController == null || AppDelegate.Instance().ModalNavController.TopViewController != prompt, "the prompt to close");
					Assert.IsType<DashboardiPhoneContainerViewController>(app.Top);
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("GROCERY_DeviceModel", null);
			}
		}

		[Fact]
		public void WithTheBackEndGoneSamsOffersCarouselStaysAboveTheSeasonalList() { Isolated.Run(WithTheBackEndGoneSamsOffersCarouselStaysAboveTheSeasonalListScenario); }

		static void WithTheBackEndGoneSamsOffersCarouselStaysAboveTheSeasonalListScenario()
		{
			using (var app = App.LaunchAgain())
			{
				WaitForSplashToEnd(app);
				app.SignIn("sam.green@example.com", "Groceries2");
				app.WaitFor(() => App.Texts(app.Top.View).Contains("Hello Sam"), "Sam's greeting");
				app.StopBackEnd();

				app.TapRow(OpenMenu(app), 0, 0);
				var home = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the home screen");
				var card = app.Read(() => home.ChildViewControllers.OfType<DashboardContextCardViewController>().Single());
				app.WaitFor(() => App.Texts(card.View).Contains("Sorry, something went wrong. Please try again."), "the card's error");

				// The three frames are read only after the card's error appears, so they describe
				// the layout after the failed reload.
				var user = app.Read(() => home.ChildViewControllers.OfType<DashboardiPhoneUserDetailViewController>().Single().View.Frame);
				var carousel = app.Read(() => home.ChildViewControllers.OfType<DashboardiPhoneFavouriteViewController>().Single().View.Frame);
				var seasonal = app.Read(() => home.ChildViewControllers.OfType<DashboardiPhoneSeasonalBuylistViewController>().Single().View.Frame);
				var contentHeight = app.Read(() => App.Outlet<UIScrollView>(home, "dashboardScrollView").ContentSize.Height);
				// Each block must start at or below the previous block's bottom; for example, a
				// user card ending at 200 and a carousel starting at 190 fails the first check.
				Assert.True(carousel.Top >= user.Bottom, String.Format("The offers carousel {0} overlaps Sam's card {1}", carousel, user));
				Assert.True(seasonal.Top >= carousel.Bottom, String.Format("The seasonal list {0} overlaps the offers carousel {1}", seasonal, carousel));
				// The scroll content must reach at least the lower edge of both the carousel and
				// the seasonal list, or the lowest block could not be scrolled into view.
				Assert.True(contentHeight >= seasonal.Bottom && contentHeight >= carousel.Bottom, String.Format("The content height {0} stops short of the carousel {1} or the seasonal list {2}", contentHeight, carousel, seasonal));
			}
		}

		#endregion

		#region Helpers

		static GroceryContainerViewController WaitForSplashToEnd(App app)
		{
			// The container is captured before waiting, because the caller uses it afterwards to
			// look up presented and child controllers.
			var container = app.Read(() => AppDelegate.Instance().GroceryContainerViewController);
			app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the home screen");
			// The splash is over only once no LoadingViewController remains among the container's
			// children, which may happen after the dashboard is already on top.
			app.WaitFor(() => !container.ChildViewControllers.OfType<LoadingViewController>().Any(), "the splash to end");
			return container;
		}

		/// <summary>
		/// The language choice as the container shows it when the splash is off (GroceryContainerViewController.ViewDidLoad):
		/// in a navigation controller of its own over the container. On iPhone the splash is always on, so the code never
		/// gets there by itself.
		/// </summary>
		static SetLanguageViewController ShowLanguageChoice(App app, GroceryContainerViewController container)
		{
			return app.Read(() =>
			{
				// The containment steps follow UIKit's order: add the child, size and add its
				// view, then call DidMoveToParentViewController.
				var navigation = new UINavigationController();
				container.AddChildViewController(navigation);
				navigation.View.Frame = container.View.Bounds;
				container.View.AddSubview(navigation.View);
				navigation.DidMoveToParentViewController(container);
				// The private field is set through reflection so that container code reading
				// setLanguageNavController finds this navigation controller; if the field is
				// missing, GetField returns null and SetValue throws.
				typeof(GroceryContainerViewController).GetField("setLanguageNavController", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(container, navigation);

				var screen = new SetLanguageViewController(container);
				navigation.SetViewControllers(new UIViewController[] { screen }, false);
				// Touching View forces the screen's view to load, so its outlets are set before
				// the caller reads them.
				screen.View.ToString();
				return screen;
			});
		}

		static MenuTableViewController Menu(App app)
		{
			// The menu is a child controller of the container, and there must be exactly one of
			// them.
			return app.Read(() => AppDelegate.Instance().GroceryContainerViewController.ChildViewControllers.OfType<MenuTableViewController>().Single());
		}

		/// <summary>The button on the left of the top screen's navigation bar: the menu button, or back on a pushed screen.</summary>
		static UIButton LeftButton(App app)
		{
			// IOSViewController's navBarLeftButton is used when set; otherwise the custom view of
			// the last left bar item is used. The cast throws if the top screen is not an
			// IOSViewController.
			return app.Read(() => (UIButton)(((IOSViewController)app.Top).navBarLeftButton ?? app.Top.NavigationItem.LeftBarButtonItems.Last().CustomView));
		}

		/// <summary>Taps the top screen's menu button and gives the menu's table.</summary>
		static UITableView OpenMenu(App app)
		{
			app.Tap(LeftButton(app));
			var menu = Menu(app);
			// The menu is fetched once, and the wait ends when its view's alpha reaches 1, the
			// same value the scenarios check.
			app.WaitFor(() => menu.View.Alpha == 1, "the menu to open");
			return app.Read(() => App.Outlet<UITableView>(menu, "tableView"));
		}

		static UIButton CardButton(App app, UIViewController screen, string title)
		{
			return app.Read(() => App.Tree(screen.View).OfType<UIButton>().First(b => b.Title(UIControlState.Normal) == title));
		}

		static string[] Buttons(UIView root)
		{
			// Hidden buttons and buttons with a null or empty title are skipped, so icon-only
			// buttons never appear; this helper does not call app.Read itself, so callers wrap it.
			return App.Tree(root).OfType<UIButton>().Where(b => !b.Hidden).Select(b => b.Title(UIControlState.Normal)).Where(t => !String.IsNullOrEmpty(t)).ToArray();
		}

		#endregion
	}
}
