/*
 * Receives carousel products: either the fetched product list or a notice that fetching failed.
 */
using System.Collections.Generic;

using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Dashboard
{
    public interface IDashboardCarouselItemDisplayer
    {
        void AddProducts(List<ProductEntity> productList);
        void FetchProductsFailed();
    }
}
