/*
 * Transforms a given list of products in a call that returns nothing.
 */
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    public interface IProductTransformer
    {
        void TransformProducts(List<ProductEntity> productsToTransform);
    }
}
