using System;
using Foundation;

namespace Grocery.Common
{
	/// <summary>
	/// Keeps each buy list's BuyListImageCache in the user defaults, by buy list id.
	/// </summary>
	public static class BuyListCacheManager
	{
		#region Constants

		const string DescriptionKeyFormat = "BuyListCache_{0}_Description";

		#endregion

		/// <summary>
		/// The kept cache of the buy list, or null when none was kept.
		/// </summary>
		public static BuyListImageCache BuyListCacheForBuyListId(string buyListId)
		{
			string description = NSUserDefaults.StandardUserDefaults.StringForKey(String.Format(DescriptionKeyFormat, buyListId));
			if (description == null)
			{
				return null;
			}
			return new BuyListImageCache(buyListId, description);
		}

		/// <summary>
		/// Keeps the buy list's cache (the buy list controller calls it when the list has been read).
		/// </summary>
		public static void StoreBuyListCache(BuyListImageCache cache)
		{
			NSUserDefaults defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetString(cache.BuylistDescription, String.Format(DescriptionKeyFormat, cache.BuyListId));
			defaults.Synchronize();
		}
	}
}
