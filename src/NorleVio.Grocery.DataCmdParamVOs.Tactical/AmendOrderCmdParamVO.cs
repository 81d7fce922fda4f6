/*
 * Names the order to amend; the parameterless constructor serves JSON and object initializers.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Opens an order for amending.
	/// </summary>
	public class AmendOrderCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String OrderNumber { get; set; }
		public bool IsSurchargeMessageRequired { get; set; }

		#endregion

		#region Constructors

		public AmendOrderCmdParamVO()
		{
		}

		/// <summary>
		/// Leaves IsSurchargeMessageRequired false; set it after construction to ask for the
		/// surcharge message.
		/// </summary>
		public AmendOrderCmdParamVO(String orderNumber)
		{
			OrderNumber = orderNumber;
		}

		#endregion
	}
}
