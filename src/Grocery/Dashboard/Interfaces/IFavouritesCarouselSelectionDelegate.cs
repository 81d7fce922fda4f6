/*
 * Tracks a selected index in a favourites carousel and opens product detail, either by index or
 * for the current product.
 */
namespace Grocery.Dashboard
{
    public interface IFavouritesCarouselSelectionDelegate
    {
        void DisplayPdpViewForProductAtIndex(int index);
        void DisplayCurrentProductDetails();
        int SelectedIndex();
        void UpdateSelectedIndex(int index);
    }
}
