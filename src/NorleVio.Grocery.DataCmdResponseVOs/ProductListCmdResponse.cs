/*
 * Base of OffersByIdCmdResponse and of PagedProductListCmdResponse, which adds page counts; all of
 * them expose their products through ProductList.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of a list.
	/// </summary>
	public class ProductListCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Null until set.
		/// </summary>
		public List<ProductEntity> ProductList { get; set; }

		#endregion

		#region Constructors

		public ProductListCmdResponse()
		{
		}

		#endregion
	}
}
