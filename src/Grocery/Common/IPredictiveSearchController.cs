using System.Collections.Generic;

namespace Grocery.Common
{
    //A callback wrapper to return the search results
    public delegate void PredictiveSearchUpdated();

    /// <summary>
    /// The update event passes no arguments, so handlers call PredictiveSearchResults() to read the
    /// new items.
    /// </summary>
    public interface IPredictiveSearchController
    {
        /// <summary>
        /// The false default is copied into each call site at compile time, so changing it means
        /// rebuilding the callers.
        /// </summary>
        void Initialise(bool disablePredictiveSearch = false);

        //Get a new default set of predictve search results by making a server call
        void ReloadPredictiveItems();

        //Return the current set of predictive search items
        IEnumerable<PredictiveResultItem> PredictiveSearchResults();

        //Pass in the search term and return the propbable results
        void PredictiveSearch(string searchTerm);

        //Event handler for the async predictive search results
        event PredictiveSearchUpdated PredictiveItemsUpdated;
    }
}
