using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the delivery slots of one week (0 to 3) of one slot type ("0" for the default type).
	/// </summary>
	public class DeliverySlotsCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String SlotTypeId { get; set; }
		public int WeekNumber { get; set; }
		public bool IsDateFormattingRequired { get; set; }

		#endregion

		#region Constructors

		public DeliverySlotsCmdParamVO()
		{
		}

		#endregion
	}
}
