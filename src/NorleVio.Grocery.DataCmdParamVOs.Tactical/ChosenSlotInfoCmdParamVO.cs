using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the slot the customer holds.
	/// </summary>
	public class ChosenSlotInfoCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public bool IsSurchargeMessageRequired { get; set; }

		#endregion

		#region Constructors

		public ChosenSlotInfoCmdParamVO()
		{
		}

		#endregion
	}
}
