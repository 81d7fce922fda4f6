using NorleVio.Grocery.Entity.Tactical;

using Galtatia.Common.Providers;

namespace Grocery.Common
{
    /// <summary>
    /// Product() and ProductDetail() are separate entities; IsProductDetailAvaialable() says
    /// whether the second one is present.
    /// </summary>
    public interface IProductDetailProvider : IProductProvider
    {
        //accessor for the Product
        ProductEntity Product();

        //accessor for the Product detail
        ProductDetailEntity ProductDetail();

        //check if the product detail is available
        bool IsProductDetailAvaialable();
    }
}
