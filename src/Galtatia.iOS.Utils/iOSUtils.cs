// GaltatiaSideMenuContainerViewController (namespace Galtatia.iOS.UI) uses iOSUtils without importing its namespace.
global using Galtatia.iOS.Utils;
using System;
using System.Text;
using Foundation;
using UIKit;

namespace Galtatia.iOS.Utils
{
	/// <summary>
	/// What kind of device the app runs on, and phone calls.
	/// </summary>
	public static class iOSUtils
	{
		#region Constants

		const float Phone5ScreenHeight = 568f;

		#endregion

		#region Device

		public static bool IsiPad
		{
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad; }
		}

		/// <summary>
		/// Whether the screen is at least as tall as the iPhone 5's (568 points).
		/// </summary>
		public static bool UserInterfaceIsPhone5
		{
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Phone && UIScreen.MainScreen.Bounds.Height >= Phone5ScreenHeight; }
		}

		public static bool IsRetina
		{
			get { return UIScreen.MainScreen.Scale > 1; }
		}

		#endregion

		#region Phone

		/// <summary>
		/// Calls the number (as written, spaces and all) with the phone app.
		/// </summary>
		public static void MakeCallToNumber(string number)
		{
			StringBuilder digits = new StringBuilder();
			foreach (char c in number)
			{
				if (Char.IsDigit(c) || c == '+')
				{
					digits.Append(c);
				}
			}
			UIApplication.SharedApplication.OpenUrl(new NSUrl(String.Format("tel:{0}", digits)));
		}

		#endregion
	}
}
