/*
 * Sets the favourites carousel's layout options and turns its events into calls on an
 * IFavouritesCarouselSelectionDelegate. When the current item changes, it shrinks the previously
 * current view, enlarges the new one, then reports the new index and asks for that product's
 * details, in that order.
 */
using System;
using Carousels;

namespace Grocery.Dashboard
{
    public class FavouritesCarouselDelegate : iCarouselDelegate
    {
        /// <summary>
        /// Index of the view that was last enlarged; it starts at 0, so the first change shrinks
        /// item 0.
        /// </summary>
        nint selectedIndex = 0;
        IFavouritesCarouselSelectionDelegate favouritesCarouselSelectionDelegate;

        public FavouritesCarouselDelegate(IFavouritesCarouselSelectionDelegate FavouritesCarouselSelectionDelegate)
        {
            favouritesCarouselSelectionDelegate = FavouritesCarouselSelectionDelegate;
        }

        public override void OnScrollEnd(iCarousel carousel)
        {
            
        }

        public override nfloat GetValue(iCarousel carousel, iCarouselOption option, nfloat value)
        {
            if (option == iCarouselOption.Spacing)
            {
                // Widens the carousel's default spacing by ten percent, e.g. 1.0 becomes 1.1.
                return value * 1.1f;
            }
            // Returning 1 turns wrapping on, and the offset multiplier is fixed at 1; every other
            // option keeps the value the carousel passes in.
            if(option == iCarouselOption.Wrap)
            {
                return 1;
            }
            if(option == iCarouselOption.OffsetMultiplier)
            {
                return 1;
            }
            return value;
        }

        public override void OnItemSelected(iCarousel carousel, nint index)
        {
            // Only a tap on the item that is already centred opens the product detail page; taps
            // on other items are not forwarded to the selection delegate.
            if (index == carousel.CurrentItemIndex)
            {
                favouritesCarouselSelectionDelegate.DisplayPdpViewForProductAtIndex((int)index);
            }
        }

        public override void OnCurrentItemIndexChanged(iCarousel carousel)
        {

            // The carousel can return null for an index that has no loaded view, so each resize is
            // guarded.
            if(carousel.GetItemViewAt(selectedIndex) != null)
            {
                ((FavouritesCarouselItemView)carousel.GetItemViewAt(selectedIndex)).ResetSize(false);
            }
            // The stored index is updated between the two resets, so the old view is shrunk before
            // the index moves on to the new item.
            selectedIndex = carousel.CurrentItemIndex;

            if(carousel.GetItemViewAt(selectedIndex) != null)
            {
                ((FavouritesCarouselItemView)carousel.GetItemViewAt(selectedIndex)).ResetSize(true);
            }
            favouritesCarouselSelectionDelegate.UpdateSelectedIndex ((int)selectedIndex);

            favouritesCarouselSelectionDelegate.DisplayCurrentProductDetails();
           

        }

    }
}
