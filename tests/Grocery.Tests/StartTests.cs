/*
 * Launches the app and follows its start sequence. First the LoadingViewController splash appears
 * among the container's children. Then the dashboard comes to the top and the splash is removed.
 * Finally the test checks which cards the dashboard holds and waits for the offers card to show
 * its products.
 */
using System;
using System.Linq;
using UIKit;
using Grocery.iOS;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// The program's start: Application.Main, the splash, then the home dashboard.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void TheFirstLaunchShowsTheSplashThenTheSignedOutDashboard() { Isolated.Run(TheFirstLaunchShowsTheSplashThenTheSignedOutDashboardScenario); }

		static void TheFirstLaunchShowsTheSplashThenTheSignedOutDashboardScenario()
		{
			using (var app = App.Launch())
			{
				// The container is read once through app.Read. The later waits then poll its
				// ChildViewControllers directly.
				var container = app.Read(() => AppDelegate.Instance().GroceryContainerViewController);
				app.WaitFor(() => container.ChildViewControllers.OfType<LoadingViewController>().Any(), "the splash");

				var dashboard = app.WaitFor(() => app.Top as DashboardiPhoneContainerViewController, "the dashboard");
				// The splash is expected to be gone only after the dashboard is on top, not
				// before.
				app.WaitFor(() => !container.ChildViewControllers.OfType<LoadingViewController>().Any(), "the splash to end");

				// The child type names are joined into one comma-separated string, so each
				// Contains check below is a substring match on that string.
				string children = app.Read(() => String.Join(",", dashboard.ChildViewControllers.Select(c => c.GetType().Name)));
				Assert.Contains("DashboardGuestWelcomeController", children);
				Assert.Contains("DashboardiPhoneFavouriteViewController", children);
				Assert.Contains("DashboardStoreFinderViewController", children);
				Assert.Contains("DashboardiPhoneSeasonalBuylistViewController", children);
				// WaitFor is used rather than a plain assert, so the test tolerates the card's
				// text appearing after the dashboard is already on top.
				app.WaitFor(() => App.Texts(dashboard.View).Contains("Example Mature Cheddar 400G"), "the offers card's products");
				Assert.Contains("Half Price", app.Read(() => App.Texts(dashboard.View).ToList()));
			}
		}
	}
}
