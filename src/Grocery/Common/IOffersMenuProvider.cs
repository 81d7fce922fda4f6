/*
 * A provider that exposes special-offer menu entries as a list through a single accessor.
 */
using System.Collections.Generic;
using Galtatia.Common.Providers;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    public interface IOffersMenuProvider : IProvider
    {
        //access the list of Offers
        List<ListSpecialOffersMenuEntity> MenuItems();
    }
}
