using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    //Callback when search is complete
    public delegate void SearchUpdated();
    /// <summary>
    /// Passes the index of the single item that changed, not the whole result set.
    /// </summary>
    public delegate void SearchItemUpdated(int index);
    /// <summary>
    /// Receives the server's ActionResponse, so a handler can inspect the failure rather than just
    /// being told one happened.
    /// </summary>
    public delegate void SearchError(NorleVio.Core.ActionVOs.ActionResponse response);

    public delegate void SlowSearchCompleteHandler(List<ProductEntity> slowSearchResults);

    /// <summary>
    /// Paging and sort/filter come from the base interfaces; isBarcode defaults to false, and that
    /// default is compiled into each caller.
    /// </summary>
    public interface ISearchController : ISortFilterProvider, IPagedProductProvider
    {
        //Return the exact search term to use
        string SearchTerm();

        //Perform a search for a product
        void Search(string searchTerm, bool isBarcode = false);

        //Perform a slow search for a list of items as returned from a predictive search
        void SlowSearchItems(List<string> slowSearchItems);

        //Wrapper to return the response of the SlowSearchItems method - can check this stage for barcode search success etc.
        event SlowSearchCompleteHandler SlowSearchUpdated;          
    }
}
