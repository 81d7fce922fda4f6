/*
 * Passes a chosen offer menu's title and id upward, and lets an offers table read entries and
 * report selections by index.
 */
namespace Grocery.iOS
{
    public interface ISpecialOffersMenuDelegate
    {
        void OfferMenuSelected(string menuTitle, string menuId);
    }

    public interface ISpecialOffersTableView
    {
        void SpecialOfferMenuSelectedWithIndex(int index);
        int SpecialOfferMenuCount();
        NorleVio.Grocery.Entity.Tactical.ListSpecialOffersMenuEntity SpecialOfferMenuWithIndex(int index);
    }
}
