using System;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The product as it is now (whether it can be added or removed, its message).
	/// </summary>
	public class ProductCacheRequestCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public ProductEntity Product { get; set; }

		#endregion

		#region Constructors

		public ProductCacheRequestCmdResponse()
		{
		}

		#endregion
	}
}
