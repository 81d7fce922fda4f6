/*
 * Extends the dashboard action delegate with iPhone navigation: special offers by title and id,
 * product or offer picks from the favourites carousel, and the favourites and all-offers views.
 */
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;

namespace Grocery.iOS
{
    public interface IDashboardiPhoneDelegate : IDashboardDelegate
    {
        void ShowSpecialOffersWithTitleAndId(string title, string id);
        void FavouritesCarouselProductSelected(ProductEntity product, int index);
        void FavouritesCarouselOfferSelected(ProductEntity product);
        void ShowFavourites();
        void ShowAllSpecialOffers();
    }
}
