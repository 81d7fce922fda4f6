/*
 * Carries the id of the product whose details are wanted, set by the constructor or later through
 * the property.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for one product's details.
	/// </summary>
	public class ProductDetailCmdParamVO : DataCmdParamVO
	{
		#region Properties

		/// <summary>
		/// Stored as given; null when built without arguments.
		/// </summary>
		public String ProductId { get; set; }

		#endregion

		#region Constructors

		public ProductDetailCmdParamVO()
		{
		}

		public ProductDetailCmdParamVO(String productId)
		{
			ProductId = productId;
		}

		#endregion
	}
}
