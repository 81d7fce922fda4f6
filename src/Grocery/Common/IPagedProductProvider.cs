using Galtatia.Common.Providers;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    /// <summary>
    /// Adds page counters to IProductProvider. CurrentPage and UpdatingPage are separate, so one
    /// page can be loading while another is shown.
    /// </summary>
    public interface IPagedProductProvider : IProductProvider
    {
        // Gets the number of the current page being displayed
        int CurrentPage();

        // Gets the number of the page that is being updated
        int UpdatingPage();

        // Gets the total number of pages 
        int TotalPageCount();

        // Gets the number of products on the current page
        int PageProductCount();

        // Gets the total number of products
        int TotalProductCount();

        // Request the next page 
        bool LoadNextPage();

        //returns true if the search is a product search and it has not been cleared 
        bool ShouldPage();
    }
}
