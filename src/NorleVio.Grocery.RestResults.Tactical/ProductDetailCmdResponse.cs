/*
 * Reply that carries one ProductDetailEntity, the product plus its extended-information page, on
 * the DataCmdResponseVO base; null until set.
 */
using System;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// One product's details.
	/// </summary>
	public class ProductDetailCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public ProductDetailEntity ProductDetail { get; set; }

		#endregion

		#region Constructors

		public ProductDetailCmdResponse()
		{
		}

		#endregion
	}
}
