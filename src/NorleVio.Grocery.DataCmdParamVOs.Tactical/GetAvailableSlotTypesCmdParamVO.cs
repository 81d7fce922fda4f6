using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the kinds of delivery slot the customer may choose from.
	/// </summary>
	public class GetAvailableSlotTypesCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public GetAvailableSlotTypesCmdParamVO()
		{
		}

		#endregion
	}
}
