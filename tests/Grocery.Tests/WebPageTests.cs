/*
 * Drives the running app to each web page and checks the address its web view was asked to load,
 * its title and the navigation stack beneath it. The helpers wait for the dashboard, open the side
 * menu and tap a row by section and index, then wait for a GroceryWebViewController on top.
 * PageUrl waits until the web view has a request before reading its address. The restricted-page
 * tests feed a second request straight into the web view. They then check whether the
 * leaving-the-app alert appeared and which addresses UIApplication was asked to open. Each
 * scenario starts the app through App.LaunchAgain inside Isolated.Run.
 */
using System;
using System.Linq;
using Foundation;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.iOS;
using Grocery.Resources;
using UIKit;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// The web pages: the store finder from the menu and the dashboard, help and about, and the generic web page that
	/// asks before leaving the app. The pages are not fetched: the tests read the URL the web view was asked for.
	/// </summary>
	public class WebPageTests
	{
		#region Helpers

		/// <summary>
		/// Section and row indices of the side menu, passed to TapMenuRow. The rows of the
		/// help-and-about table are given as literals further down.
		/// </summary>
		const int OtherAppsSection = 1;
		const int StoreFinderRow = 1;
		const int RealFoodRow = 2;
		const int AboutThisAppSection = 2;
		const int HelpAndSupportRow = 0;
		const int FeedbackRow = 1;

		/// <summary>
		/// Every scenario calls this first, so that launching has finished before the test taps
		/// anything.
		/// </summary>
		static DashboardiPhoneContainerViewController Dashboard(App app)
		{
			return app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
		}

		/// <summary>Opens the side menu from the screen on top and taps its row.</summary>
		static void TapMenuRow(App app, int section, int row)
		{
			// The cast assumes the top view controller is a GaltatiaViewController. If it is not,
			// the cast throws instead of opening a menu.
			app.Do(() => ((GaltatiaViewController)AppDelegate.Instance().NavController.TopViewController).OpenSideMenu());
			app.TapMenuRow(section, row);
		}

		static UIWebView WebView(GroceryWebViewController page)
		{
			// The web view is reached through the outlet named "webView" on the page.
			return App.Outlet<UIWebView>(page, "webView");
		}

		/// <summary>Waits for the web page on top and gives the URL its web view was asked for.</summary>
		static string PageUrl(App app, GroceryWebViewController page)
		{
			// Request stays null until the web view has been asked to load something. Waiting here
			// keeps the read below from dereferencing null.
			app.WaitFor(() => WebView(page).Request != null, "the page's request");
			return app.Read(() => WebView(page).Request.Url.AbsoluteString);
		}

		static GroceryWebViewController TopPage(App app)
		{
			return app.WaitFor(() => app.Top as GroceryWebViewController, "the web page");
		}

		#endregion

		#region Store finder

		[Fact]
		public void TheMenusStoreFinderShowsTheStoreLocatorPage() { Isolated.Run(TheMenusStoreFinderShowsTheStoreLocatorPageScenario); }

		static void TheMenusStoreFinderShowsTheStoreLocatorPageScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				TapMenuRow(app, OtherAppsSection, StoreFinderRow);

				var page = TopPage(app);
				Assert.Equal("http://www.galtatia.example/store-locator/uk/apps/iphone/", PageUrl(app, page));
				Assert.Equal("Store locator", app.Read(() => page.Title));
				Assert.Single(app.Read(() => app.Navigation.ViewControllers));
			}
		}

		[Fact]
		public void TheDashboardsStoreFinderButtonShowsTheStoreLocatorPage() { Isolated.Run(TheDashboardsStoreFinderButtonShowsTheStoreLocatorPageScenario); }

		static void TheDashboardsStoreFinderButtonShowsTheStoreLocatorPageScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var dashboard = Dashboard(app);
				var card = app.WaitFor(() => dashboard.ChildViewControllers.OfType<DashboardStoreFinderViewController>().FirstOrDefault(), "the store finder card");
				// The button is found by its store-finder title. Single throws if the card holds
				// none or more than one such button.
				UIButton storeFinder = app.Read(() => App.Tree(card.View).OfType<UIButton>().Single(b => b.Title(UIControlState.Normal) == GroceryResources.LHN_Store_finder));
				app.Tap(storeFinder);

				var page = TopPage(app);
				Assert.Equal("http://www.stores.example/store-locator/uk/apps/iphone/", PageUrl(app, page));
				Assert.Equal(new[] { "DashboardiPhoneContainerViewController", "GroceryWebViewController" }, app.Read(() => app.Navigation.ViewControllers.Select(c => c.GetType().Name).ToArray()));
			}
		}

		#endregion

		#region Help and about

		[Fact]
		public void HelpAndAboutOpensEachOfItsPages() { Isolated.Run(HelpAndAboutOpensEachOfItsPagesScenario); }

		static void HelpAndAboutOpensEachOfItsPagesScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				TapMenuRow(app, AboutThisAppSection, HelpAndSupportRow);
				var help = app.WaitFor(() => app.Top as HelpAndAboutViewController, "help and about");
				UITableView table = app.Read(() => App.Outlet<UITableView>(help, "tableView"));
				var rows = app.Read(() => App.Texts(table).ToList());
				Assert.Contains("Help", rows);
				Assert.Contains("Contact us", rows);
				Assert.Contains("Feedback on this app", rows);
				Assert.Contains("Terms and conditions", rows);
				Assert.Contains("Privacy and cookies", rows);

				// Each tuple holds a section, a row and the address that tapping the row should
				// load.
				var pages = new[]
				{
					Tuple.Create(0, 0, "http://mobile.example/mt/www.galtatia.com/un_can_we_help?un_jtt_v_help=true?un_jtt_application_platform=iphone"),
					Tuple.Create(0, 1, "http://mobile.example/mt/www.galtatia.com/help/contact/contactus4.asp?un_jtt_application_platform=iphone"),
					Tuple.Create(0, 2, "https://secure.opinionlab.com/ccc01/o.asp?id=YOUR_FEEDBACK_ID"),
					Tuple.Create(1, 0, "http://mobile.example/mt/www.galtatia.com/termsandconditions/termsconditionsGeneral.htm?un_jtt_application_platform=iphone"),
					Tuple.Create(1, 1, "http://mobile.example/mt/www.galtatia.com/termsandconditions/privacy.htm?un_jtt_application_platform=iphone"),
				};
				foreach (var expected in pages)
				{
					app.TapRow(table, expected.Item1, expected.Item2);
					var page = TopPage(app);
					Assert.Equal(expected.Item3, PageUrl(app, page));

					// The page is popped and help-and-about must be back on top before the next
					// row is tapped, so that TapRow reaches the table and not a web page.
					app.Do(() => app.Navigation.PopViewController(true));
					app.WaitFor(() => app.Top == help, "help and about again");
				}
			}
		}

		[Fact]
		public void TheMenusFeedbackShowsTheFeedbackPageOverHelpAndAbout() { Isolated.Run(TheMenusFeedbackShowsTheFeedbackPageOverHelpAndAboutScenario); }

		static void TheMenusFeedbackShowsTheFeedbackPageOverHelpAndAboutScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				TapMenuRow(app, AboutThisAppSection, FeedbackRow);

				var page = TopPage(app);
				Assert.Equal("https://secure.opinionlab.com/ccc01/o.asp?id=YOUR_OPINIONLAB_ID", PageUrl(app, page));
				Assert.Equal("Feedback", app.Read(() => page.Title));
				// Feedback from the menu opens over help-and-about, leaving two controllers in the
				// stack rather than one.
				Assert.Equal(new[] { "HelpAndAboutViewController", "GroceryWebViewController" }, app.Read(() => app.Navigation.ViewControllers.Select(c => c.GetType().Name).ToArray()));
			}
		}

		[Fact]
		public void TheVersionRowShowsTheVersionAndStaysPut() { Isolated.Run(TheVersionRowShowsTheVersionAndStaysPutScenario); }

		static void TheVersionRowShowsTheVersionAndStaysPutScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				TapMenuRow(app, AboutThisAppSection, HelpAndSupportRow);
				var help = app.WaitFor(() => app.Top as HelpAndAboutViewController, "help and about");
				UITableView table = app.Read(() => App.Outlet<UITableView>(help, "tableView"));
				// The expected version is read from the bundle's CFBundleShortVersionString, so
				// the test follows whatever version the app is built with.
				string version = app.Read(() => NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString());
				Assert.Contains(version, app.Read(() => App.Texts(table).ToList()));

				// Tapping the version row pushes nothing and raises no alert, checked straight
				// after the tap.
				app.TapRow(table, 1, 2);
				Assert.Same(help, app.Top);
				Assert.Null(app.Alert);
			}
		}

		#endregion

		#region The generic web page

		/// <summary>A web page that keeps outside links out, as GroceryWebViewController does with its restrictions on.</summary>
		static GroceryWebViewController ShowRestrictedPage(App app, string url)
		{
			Dashboard(app);
			// The constructor receives the address, the title "Recipes" and the flags exactly as
			// written here.
			app.Do(() => app.Navigation.PushViewController(new GroceryWebViewController(url, "Recipes", false, false, false, true), true));
			var page = TopPage(app);
			// The first load is confirmed before the caller starts a second request, so PageUrl
			// afterwards can show whether that request replaced it.
			Assert.Equal(url, PageUrl(app, page));
			return page;
		}

		[Fact]
		public void AnOutsideLinkOpensInAnotherAppWhenTheUserSaysOk() { Isolated.Run(AnOutsideLinkOpensInAnotherAppWhenTheUserSaysOkScenario); }

		static void AnOutsideLinkOpensInAnotherAppWhenTheUserSaysOkScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var page = ShowRestrictedPage(app, "http://www.galtatia.example/recipes/");
				// The outside link is loaded straight into the web view, as a tapped link would
				// be. This causes the page to ask before leaving.
				app.Do(() => WebView(page).LoadRequest(new NSUrlRequest(new NSUrl("http://www.recipes.example/soup"))));

				UIAlertView alert = app.WaitFor(() => UIAlertView.VisibleAlert, "the leaving-the-app alert");
				Assert.Equal(GroceryResources.LHN_Alert_Message_leaving_the_App, app.Read(() => alert.Message));
				app.Answer(GroceryResources.OK);

				// Answering OK hands exactly one address to UIApplication. The page keeps its
				// first address and stays on top.
				Assert.Equal(new[] { "http://www.recipes.example/soup" }, app.Read(() => UIApplication.SharedApplication.OpenedUrls.Select(u => u.AbsoluteString).ToArray()));
				Assert.Equal("http://www.galtatia.example/recipes/", PageUrl(app, page));
				Assert.Same(page, app.Top);
			}
		}

		[Fact]
		public void AnOutsideLinkStaysClosedWhenTheUserCancels() { Isolated.Run(AnOutsideLinkStaysClosedWhenTheUserCancelsScenario); }

		static void AnOutsideLinkStaysClosedWhenTheUserCancelsScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var page = ShowRestrictedPage(app, "http://www.galtatia.example/recipes/");
				// A mailto address counts as outside the sites too and brings up the same alert.
				app.Do(() => WebView(page).LoadRequest(new NSUrlRequest(new NSUrl("mailto:apps@support.example"))));

				app.WaitFor(() => UIAlertView.VisibleAlert, "the leaving-the-app alert");
				app.Answer(GroceryResources.Cancel);

				// After Cancel the alert is gone, nothing is opened and the page still shows its
				// first address.
				Assert.Null(app.Alert);
				Assert.Empty(app.Read(() => UIApplication.SharedApplication.OpenedUrls));
				Assert.Equal("http://www.galtatia.example/recipes/", PageUrl(app, page));
			}
		}

		[Fact]
		public void ALinkWithinTheSitesLoadsWithoutAsking() { Isolated.Run(ALinkWithinTheSitesLoadsWithoutAskingScenario); }

		static void ALinkWithinTheSitesLoadsWithoutAskingScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var page = ShowRestrictedPage(app, "http://www.galtatia.example/recipes/");
				// Another host of the same site loads in place without an alert.
				app.Do(() => WebView(page).LoadRequest(new NSUrlRequest(new NSUrl("http://m.galtatia.example/recipes/soup"))));

				// PageUrl itself waits for a request, and WaitFor repeats it until the address has
				// changed to the second page.
				app.WaitFor(() => PageUrl(app, page) == "http://m.galtatia.example/recipes/soup", "the second page");
				Assert.Null(app.Alert);
				Assert.Empty(app.Read(() => UIApplication.SharedApplication.OpenedUrls));
			}
		}

		[Fact]
		public void TheStoreFinderFollowsAnOutsideLinkItself() { Isolated.Run(TheStoreFinderFollowsAnOutsideLinkItselfScenario); }

		static void TheStoreFinderFollowsAnOutsideLinkItselfScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				TapMenuRow(app, OtherAppsSection, StoreFinderRow);
				var page = TopPage(app);
				// The result is discarded. The call is made for its wait, so that the first load
				// has started before the next request is sent.
				PageUrl(app, page);
				// The store finder page loads this outside address itself, so no alert appears and
				// nothing is handed to UIApplication.
				app.Do(() => WebView(page).LoadRequest(new NSUrlRequest(new NSUrl("http://maps.example/store/4101"))));

				app.WaitFor(() => PageUrl(app, page) == "http://maps.example/store/4101", "the outside page");
				Assert.Null(app.Alert);
				Assert.Empty(app.Read(() => UIApplication.SharedApplication.OpenedUrls));
			}
		}

		[Fact]
		public void SigningInOnAWebPageKeepsThePageAndReadsTheBasket() { Isolated.Run(SigningInOnAWebPageKeepsThePageAndReadsTheBasketScenario); }

		static void SigningInOnAWebPageKeepsThePageAndReadsTheBasketScenario()
		{
			using (var app = App.LaunchAgain())
			{
				Dashboard(app);
				TapMenuRow(app, OtherAppsSection, StoreFinderRow);
				var page = TopPage(app);
				PageUrl(app, page);
				// There is no basket before signing in, so the later wait shows that signing in
				// fetched one.
				Assert.Null(app.Read(() => BasketManager.Instance.Basket()));

				app.SignIn();

				// Sign-in counts as closed either when there is no modal navigation controller or
				// when it is no longer being presented.
				app.WaitFor(() => AppDelegate.Instance().ModalNavController == null || AppDelegate.Instance().ModalNavController.PresentingViewController == null, "the sign-in to close");
				// Signing in leaves the same page object on top with its address unchanged.
				Assert.Same(page, app.Top);
				Assert.Equal("http://www.galtatia.example/store-locator/uk/apps/iphone/", PageUrl(app, page));
				app.WaitFor(() => BasketManager.Instance.Basket() != null, "the basket");
			}
		}

		#endregion

		#region The leaving-the-app rows of the menu

		[Fact]
		public void TheMenusRealFoodAsksThenOpensItsSite() { Isolated.Run(TheMenusRealFoodAsksThenOpensItsSiteScenario); }

		static void TheMenusRealFoodAsksThenOpensItsSiteScenario()
		{
			using (var app = App.LaunchAgain())
			{
				var dashboard = Dashboard(app);
				// This row shows the leaving-the-app alert instead of a page. The first Cancel
				// proves that nothing opens without consent.
				TapMenuRow(app, OtherAppsSection, RealFoodRow);
				app.WaitFor(() => UIAlertView.VisibleAlert, "the leaving-the-app alert");
				app.Answer(GroceryResources.Cancel);
				Assert.Empty(app.Read(() => UIApplication.SharedApplication.OpenedUrls));

				TapMenuRow(app, OtherAppsSection, RealFoodRow);
				app.WaitFor(() => UIAlertView.VisibleAlert, "the leaving-the-app alert");
				app.Answer(GroceryResources.OK);
				// After OK the site's address is the only one opened, and the dashboard stays on
				// top.
				Assert.Equal(new[] { "http://realfood.galtatia.example" }, app.Read(() => UIApplication.SharedApplication.OpenedUrls.Select(u => u.AbsoluteString).ToArray()));
				Assert.Same(dashboard, app.Top);
			}
		}

		#endregion
	}
}
