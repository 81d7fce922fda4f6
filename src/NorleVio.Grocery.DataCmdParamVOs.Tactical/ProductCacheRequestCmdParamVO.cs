using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the current state of one product, to refresh the app's product cache.
	/// </summary>
	public class ProductCacheRequestCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String ProductId { get; set; }

		#endregion

		#region Constructors

		public ProductCacheRequestCmdParamVO()
		{
		}

		public ProductCacheRequestCmdParamVO(String productId)
		{
			ProductId = productId;
		}

		#endregion
	}
}
