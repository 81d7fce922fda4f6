using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products found, one page of them.
	/// </summary>
	public class ProductSearchCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<ProductEntity> ProductList { get; set; }

		#endregion

		#region Constructors

		public ProductSearchCmdResponse()
		{
		}

		#endregion
	}
}
