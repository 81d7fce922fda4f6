using System;
using Foundation;

namespace Galtatia.iOS.Utils
{
	/// <summary>
	/// When to ask the user to rate the app: after a number of checkouts, once a version, never after "No thanks".
	/// Kept in the user defaults.
	/// </summary>
	public static class AppRatingHelper
	{
		#region Constants

		const string CheckoutsCountKey = "AppRating_CheckoutsCount";
		const string NoThanksTappedKey = "AppRating_NoThanksTapped";
		const string ReviewedAppVersionKey = "AppRating_ReviewedAppVersion";
		const string CurrentAppVersionKey = "AppRating_CurrentAppVersion";

		#endregion

		#region Counting checkouts

		public static void IncrementCheckOutsCountByOne()
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetInt(defaults.IntForKey(CheckoutsCountKey) + 1, CheckoutsCountKey);
			defaults.Synchronize();
		}

		public static void ResetCheckOutsCountToZero()
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetInt(0, CheckoutsCountKey);
			defaults.Synchronize();
		}

		#endregion

		#region Answers

		public static void SetNoThanksTapped(bool tapped)
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetBool(tapped, NoThanksTappedKey);
			defaults.Synchronize();
		}

		public static void SetReviewedAppVersionString(string appVersion)
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetString(appVersion, ReviewedAppVersionKey);
			defaults.Synchronize();
		}

		#endregion

		#region Deciding

		/// <summary>
		/// Called at start with the app's version: a new version starts the count again, and may be rated again
		/// unless the user said "No thanks" to this version.
		/// </summary>
		public static void UpdateAppRatingData(string appVersion)
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			string lastVersion = defaults.StringForKey(CurrentAppVersionKey);
			if (lastVersion != appVersion)
			{
				defaults.SetString(appVersion, CurrentAppVersionKey);
				defaults.SetInt(0, CheckoutsCountKey);
				if (defaults.StringForKey(ReviewedAppVersionKey) != appVersion)
				{
					defaults.SetBool(false, NoThanksTappedKey);
				}
				defaults.Synchronize();
			}
		}

		/// <summary>
		/// Whether to ask now: the user has not declined and has checked out at least maximumCheckouts times.
		/// </summary>
		public static bool ValidateToDisplayAppRatingPopup(int maximumCheckouts)
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			if (defaults.BoolForKey(NoThanksTappedKey))
			{
				return false;
			}
			return defaults.IntForKey(CheckoutsCountKey) >= maximumCheckouts;
		}

		#endregion
	}
}
