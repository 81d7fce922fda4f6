/*
 * Receives the result of collecting an order's products: either the product list or a failure.
 */
using System.Collections.Generic;

using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
    public interface IBulkAddOrderInterface
    {
        void DidFailOfCollectOrderProductList();
        void DidFinishOfCollectOrderProductList(List<ProductEntity> productList);
    }
}
