/*
 * Maps each EGaltatiaApps value to the target app's URL scheme and its App Store address. It opens
 * the scheme when the system reports it can, and the store page otherwise.
 */
using System;
using Foundation;
using UIKit;

namespace Galtatia.iOS.Utils
{
	/// <summary>
	/// Opens another Galtatia app through its URL scheme, or its App Store page when it is not installed.
	/// </summary>
	public static class GaltatiaAppLauncher
	{
		#region Constants

		const string DigitalCouponAppUrl = "galtatiadigitalcoupon://";
		const string DigitalCouponStoreUrl = "itms-apps://itunes.apple.com/app/idDIGITAL_COUPON_APP_ID";
		const string iPadGroceriesAppUrl = "galtatiagroceries-ipad://";
		const string iPadGroceriesStoreUrl = "itms-apps://itunes.apple.com/app/idIPAD_APP_ID";

		#endregion

		public static void LaunchApp(EGaltatiaApps app)
		{
			string appUrl;
			string storeUrl;
			switch (app)
			{
			case EGaltatiaApps.eGaltatiaDigitalCoupon:
				appUrl = DigitalCouponAppUrl;
				storeUrl = DigitalCouponStoreUrl;
				break;
			// Any value other than eGaltatiaDigitalCoupon, including a cast number outside the
			// enum, opens the iPad groceries app.
			default:
				appUrl = iPadGroceriesAppUrl;
				storeUrl = iPadGroceriesStoreUrl;
				break;
			}

			NSUrl url = new NSUrl(appUrl);
			// The scheme answers true only when an installed app handles it; otherwise the store
			// URL takes its place.
			if (!UIApplication.SharedApplication.CanOpenUrl(url))
			{
				url = new NSUrl(storeUrl);
			}
			UIApplication.SharedApplication.OpenUrl(url);
		}
	}
}
