using System;

namespace Grocery.Common
{
	/// <summary>
	/// A term the customer searched for.
	/// </summary>
	public class SearchHistoryItem
	{
		#region Properties

		public String SearchTerm { get; set; }

		#endregion

		#region Constructor

		public SearchHistoryItem()
		{
		}

		public SearchHistoryItem(String searchTerm)
		{
			SearchTerm = searchTerm;
		}

		#endregion
	}
}
