using System;

namespace Grocery.Common
{
	/// <summary>
	/// One row of the predictive search list: a term from the search history or one the server suggests.
	/// </summary>
	public class PredictiveResultItem
	{
		#region Properties

		public String Term { get; private set; }
		public bool IsHistoryItem { get; private set; }

		#endregion

		#region Constructor

		public PredictiveResultItem(String term, bool isHistoryItem)
		{
			Term = term;
			IsHistoryItem = isHistoryItem;
		}

		#endregion
	}
}
