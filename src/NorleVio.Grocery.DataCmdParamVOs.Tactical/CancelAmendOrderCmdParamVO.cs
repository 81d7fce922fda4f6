using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Drops the changes made to the order being amended; the order stays as it was.
	/// </summary>
	public class CancelAmendOrderCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String OrderNumber { get; set; }

		#endregion

		#region Constructors

		public CancelAmendOrderCmdParamVO()
		{
		}

		public CancelAmendOrderCmdParamVO(String orderNumber)
		{
			OrderNumber = orderNumber;
		}

		#endregion
	}
}
