using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Saves the changes made to the order being amended.
	/// </summary>
	public class SaveAmendOrderCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String OrderNumber { get; set; }

		#endregion

		#region Constructors

		public SaveAmendOrderCmdParamVO()
		{
		}

		public SaveAmendOrderCmdParamVO(String orderNumber)
		{
			OrderNumber = orderNumber;
		}

		#endregion
	}
}
