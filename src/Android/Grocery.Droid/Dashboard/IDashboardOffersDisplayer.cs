/*
 * Callback contract for an offers fetch: one method gets the fetched menu list, the other a
 * failure.
 */
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Droid
{
    public interface IDashboardOffersDisplayer
    {
        void OffersListFetched(List<ListSpecialOffersMenuEntity> ListSpecialOffersMenuList);
        void OffersListFetchedFailed();
    }
}
