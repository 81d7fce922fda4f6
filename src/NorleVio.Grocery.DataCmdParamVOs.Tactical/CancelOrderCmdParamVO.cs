/*
 * Names the order to cancel by its order number. The parameterless constructor leaves it null, so
 * set OrderNumber before sending.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Cancels an order still to come.
	/// </summary>
	public class CancelOrderCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String OrderNumber { get; set; }

		#endregion

		#region Constructors

		public CancelOrderCmdParamVO()
		{
		}

		public CancelOrderCmdParamVO(String orderNumber)
		{
			OrderNumber = orderNumber;
		}

		#endregion
	}
}
