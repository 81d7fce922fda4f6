/*
 * Keeps the customer's search terms, newest first, stored as a JSON list under the SearchHistory
 * key of NSUserDefaults. Initialise loads the stored list. AddSearchHistoryItem moves or inserts a
 * term at the front, trims the list to maximumStored and saves it. ClearSearchHistory empties both
 * memory and storage. Each of these raises SearchHistoryItemsUpdated. maximumResults is only
 * handed out through SearchHistoryResultMaximum, for callers to cap what they show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Newtonsoft.Json;

namespace Grocery.Common
{
	/// <summary>
	/// The terms the customer searched for, newest first, kept in the app's settings: at most maximumStored of them,
	/// of which the predictive search shows maximumResults.
	/// </summary>
	public class SearchHistoryController : ISearchHistoryController
	{
		#region Constants

		const string SearchHistoryKey = "SearchHistory";

		#endregion

		#region Fields

		readonly int maximumResults;
		readonly int maximumStored;
		List<SearchHistoryItem> searchHistoryItems = new List<SearchHistoryItem>();

		#endregion

		#region Events

		public event SearchHistoryUpdated SearchHistoryItemsUpdated;

		#endregion

		#region Constructor

		public SearchHistoryController(int maximumResults, int maximumStored)
		{
			this.maximumResults = maximumResults;
			this.maximumStored = maximumStored;
		}

		#endregion

		#region ISearchHistoryController

		public void Initialise()
		{
			UpdateSearchHistory();
		}

		public IEnumerable<SearchHistoryItem> SearchHistoryItems()
		{
			return searchHistoryItems;
		}

		public void AddSearchHistoryItem(string term)
		{
			if (String.IsNullOrWhiteSpace(term))
			{
				return;
			}
			term = term.Trim();
			// Removes any existing copy of the term, in any case, before the insert. Searching
			// "Milk" after "milk" leaves one entry, at the front, spelt as just typed.
			searchHistoryItems.RemoveAll(i => String.Equals(i.SearchTerm, term, StringComparison.CurrentCultureIgnoreCase));
			searchHistoryItems.Insert(0, new SearchHistoryItem(term));
			if (searchHistoryItems.Count > maximumStored)
			{
				// For example, with maximumStored 10 and 11 items, this removes the item at index
				// 10, which is the oldest.
				searchHistoryItems.RemoveRange(maximumStored, searchHistoryItems.Count - maximumStored);
			}
			SaveSearchHistory();
			OnSearchHistoryItemsUpdated();
		}

		public void ClearSearchHistory()
		{
			searchHistoryItems = new List<SearchHistoryItem>();
			NSUserDefaults.StandardUserDefaults.RemoveObject(SearchHistoryKey);
			NSUserDefaults.StandardUserDefaults.Synchronize();
			OnSearchHistoryItemsUpdated();
		}

		public void UpdateSearchHistory()
		{
			string stored = NSUserDefaults.StandardUserDefaults.StringForKey(SearchHistoryKey);
			List<SearchHistoryItem> items = null;
			if (!String.IsNullOrEmpty(stored))
			{
				items = JsonConvert.DeserializeObject<List<SearchHistoryItem>>(stored);
			}
			// No stored string gives an empty list, not null.
			searchHistoryItems = items ?? new List<SearchHistoryItem>();
			OnSearchHistoryItemsUpdated();
		}

		public int SearchHistoryResultMaximum()
		{
			return maximumResults;
		}

		#endregion

		#region Private

		void SaveSearchHistory()
		{
			NSUserDefaults.StandardUserDefaults.SetString(JsonConvert.SerializeObject(searchHistoryItems), SearchHistoryKey);
			NSUserDefaults.StandardUserDefaults.Synchronize();
		}

		void OnSearchHistoryItemsUpdated()
		{
			if (SearchHistoryItemsUpdated != null)
			{
				SearchHistoryItemsUpdated();
			}
		}

		#endregion
	}
}
