/*
 * Starts the iOS app by initialising Xamarin Insights and then handing control to
 * UIApplication.Main with the AppDelegate class.
 */
using Foundation;
using UIKit;
using NorleVio.Core.Common;
using Grocery.Common;
using UIKit;
using Galtatia.iOS.UI;
namespace Grocery.iOS
{
	public class Application
	{
		private static void Main (string[] args)
		{
			Xamarin.Insights.Initialize("YOUR_INSIGHTS_API_KEY");
			UIApplication.Main (args, null, "AppDelegate");
		}
	}
}
