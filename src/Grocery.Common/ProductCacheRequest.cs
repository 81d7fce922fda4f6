using System;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Controller;
using NorleVio.Core.Logger;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// One refresh of a cached product: sends the ProductCacheRequest command for the product and tells
	/// (ProductCacheUpdating / ProductCacheUpdated / ProductCacheUpdateError, with its RequestId) when the
	/// product's current state has come back.
	/// </summary>
	public class ProductCacheRequest
	{
		#region Constants

		public const string ActionName = "ProductCacheRequest";

		#endregion

		#region Members

		readonly string productId;
		ProductEntity product;

		#endregion

		#region Events

		public event ProductCacheHandler ProductCacheUpdating;
		public event ProductCacheHandler ProductCacheUpdated;
		public event ProductCacheHandler ProductCacheUpdateError;

		#endregion

		#region Constructor

		public ProductCacheRequest(string productId)
		{
			this.productId = productId;
			RequestId = -1;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The id of the command sent (-1 before UpdateCacheRequest).
		/// </summary>
		public int RequestId { get; private set; }

		#endregion

		#region Request

		public void UpdateCacheRequest()
		{
			product = null;
			ActionRequest request = new ActionRequest(ActionName, new ProductCacheRequestCmdParamVO(productId), HandleProductCacheResponse, true);
			RequestId = Controller.Instance().ExecuteCommand(request);
			OnProductCacheEvent(ProductCacheUpdating, "ProductCacheUpdating");
		}

		/// <summary>
		/// The product the last reply brought, or null.
		/// </summary>
		public ProductEntity Product()
		{
			return product;
		}

		private void HandleProductCacheResponse(ActionResponse response)
		{
			ProductCacheRequestCmdResponse productResponse = response.ResponseVO as ProductCacheRequestCmdResponse;
			if (productResponse != null && productResponse.StatusCode == 0 && productResponse.Product != null)
			{
				product = productResponse.Product;
				OnProductCacheEvent(ProductCacheUpdated, "ProductCacheUpdated");
			}
			else
			{
				OnProductCacheEvent(ProductCacheUpdateError, "ProductCacheUpdateError");
			}
		}

		private void OnProductCacheEvent(ProductCacheHandler handler, string eventName)
		{
			if (handler != null)
			{
				try
				{
					handler(RequestId);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.DebugLog, LogLevels.LogError, String.Format("*** Exception in ProductCacheRequest {0} : {1}", eventName, e.Message));
				}
			}
		}

		#endregion
	}
}
