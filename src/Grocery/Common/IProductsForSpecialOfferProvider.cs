using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    /// <summary>
    /// Needs both base interfaces so one object can page results and also apply sort and filter.
    /// </summary>
    public interface IProductsForSpecialOfferProvider : IPagedProductProvider, ISortFilterProvider
    {
        //Initialiser to call before a search is made - takes the offer ID to search for
        void InitialiseWithOfferId(string offerId);
    }
}
