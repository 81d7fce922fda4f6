using NorleVio.Core.Common;

namespace Grocery.Common
{
    /// <summary>
    /// UpdateSelectedSortFilter sets the sort order and the filter in one call; the other two
    /// update methods each change only one of them.
    /// </summary>
    public interface ISortFilterProvider
    {
        //Update the current sort order and refresh the product info
        void UpdateSelectedSortFilter(SortOrder sortOrder, IFilterSelectedState selectedState);

        //Update the current sort order and refresh the product info
        void UpdateSortOrder(SortOrder sortOrder);

        //Update the current sort order and refresh the product info
        void UpdateSelectedFilters(IFilterSelectedState selectedState);

        //Returns the current sort order
        SortOrder CurrentSortOrder();

        //Returns the current filter option
        IFilterOption CurrentFilterOption();
    }
}
