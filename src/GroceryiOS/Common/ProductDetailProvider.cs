using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.RestResults.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class ProductDetailProvider : ProductProvider, IProductDetailProvider
	{
		private const string CommandName = "ProductDetails";
        private bool detailAvailable = false;

		/// <summary>
		/// The list is seeded with the given product, so Product() returns it before any detail
		/// response arrives.
		/// </summary>
		public ProductDetailProvider(ProductEntity product) : base(false)
		{
			productList.Add(product);
		}

		/// <summary>
		/// Product this instance.
		/// </summary>
		/// <returns>The product entity.</returns>
		public ProductEntity Product()
		{
			if (productList.Count > 0)
			{
				return productList[0];
			}
			else return null;
		}

        public ProductDetailEntity ProductDetail()
        {
            ProductEntity product = Product();
            if (product != null && detailAvailable)
            {
                // The cast yields null when the stored entity is not a ProductDetailEntity, even
                // with detailAvailable set.
                return product as ProductDetailEntity;
            }
            else return null;
        }

        public bool IsProductDetailAvaialable()
        {
            return detailAvailable;
        }

		/// <summary>
		/// Creates the data cmd parameter for calling the underlying engine
		/// </summary>
		/// <returns>The data cmd parameter.</returns>
		protected override DataCmdParamVO CreateDataCmdParam()
		{
            // With no product there is no id to request, so null is returned.
            if (productList.Count > 0)
            {
                return new ProductDetailCmdParamVO(productList[0].ProductId);
            }
            else return null;
		}

		/// <summary>
		/// Handles the command response.
		/// </summary>
		/// <param name="response">Response VO.</param>
		protected override void HandleCommandResponse(ActionResponse response)
		{
			if (response != null)
			{
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					ProductDetailCmdResponse responseVO = response.ResponseVO as ProductDetailCmdResponse;
					// The seeded product is swapped for the detail entity, and from then on
					// Product() returns the detail. On error the seed stays and detailAvailable
					// keeps its previous value.
					productList = new List<ProductEntity>();
					productList.Add(responseVO.ProductDetail);
                    detailAvailable = true;
					OnProviderUpdated(response);
				}
				else
				{
					state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
			}
		}

		/// <summary>
		/// Returns the engine name for the underlying engine object this class calls
		/// </summary>
		/// <returns>name of the underlying engine object</returns>
		protected override string ActionNameForCommand()
		{
			return CommandName;
		}
	}
}
