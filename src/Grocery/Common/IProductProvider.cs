using System;
using System.Collections.Generic;

using NorleVio.Grocery.Entity.Tactical;

using Galtatia.Common.Providers;

namespace Grocery.Common
{
    /// <summary>
    /// Carries only a request id, so the handler matches it to its own request and reads the data
    /// separately.
    /// </summary>
    public delegate void ProductCacheHandler(int requestId);
    /// <summary>
    /// Passes the single product that changed rather than a request id.
    /// </summary>
    public delegate void ProductItemCacheHandler(ProductEntity product);

    /// <summary>
    /// Counts, the list and lookups all read one product set; the three events relay basket changes
    /// to the same subscribers.
    /// </summary>
    public interface IProductProvider : IEntityListProvider<ProductEntity>
    {
        int ProductCount();

        IEnumerable<ProductEntity> ProductList();

        /// <summary>
        /// String is System.String, the same type as string in the other members.
        /// </summary>
        ProductEntity ProductWithId(String productId);

        bool IsDataAvailable();

        bool IncludeOffers();

        /// <summary>
        /// Returns float, while ICatchWeightTableViewDelegate passes catch weights as double.
        /// </summary>
        float CatchWeightForProductWithId(string productId);

        //wrappe for the basket refresh forwarded from the built in BasketDataProvider
        event ProviderUpdateHandler ProviderBasketRefresh;

        //wrapper for the item updating forwarded from the built in BasketDataProvider
        event ProviderItemHandler ProviderItemUpdating;

        //wrapper for the item updated forwarded from the built in BasketDataProvider
        event ProviderItemHandler ProviderItemUpdated;
        void CleanUp();
    }
}
