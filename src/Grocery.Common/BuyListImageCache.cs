using System;

namespace Grocery.Common
{
	/// <summary>
	/// What the app keeps of a buy list between runs: its id and its description (the menu's title for it).
	/// </summary>
	public class BuyListImageCache
	{
		public string BuyListId { get; set; }

		public string BuylistDescription { get; set; }

		public BuyListImageCache(string buyListId, string buylistDescription)
		{
			BuyListId = buyListId;
			BuylistDescription = buylistDescription;
		}
	}
}
