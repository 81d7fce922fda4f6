using System.Collections.Generic;

namespace Grocery.Common
{
    /// <summary>
    /// Carries no arguments; handlers call SearchHistoryItems() to read the refreshed list.
    /// </summary>
    public delegate void SearchHistoryUpdated();

    public interface ISearchHistoryController
    {
        //Event raised when the search history items are updated
        event SearchHistoryUpdated SearchHistoryItemsUpdated;

        //Return the current set of search history items
        IEnumerable<SearchHistoryItem> SearchHistoryItems();
        /// <summary>
        /// Separate from UpdateSearchHistory(), which reloads from the persistent store.
        /// </summary>
        void Initialise();

        //Add an item to the search history
        void AddSearchHistoryItem(string term);

        //Clear the search history
        void ClearSearchHistory();

        //Refesh the search history from persistent store
        void UpdateSearchHistory();

        //Maximum number of predictive items that should be displayed from the search history
        int SearchHistoryResultMaximum();
    }
}
