using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reserves a delivery slot of a slot type ("0" for the default type).
	/// </summary>
	public class ReserveDeliverySlotCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String SlotId { get; set; }
		public String SlotTypeId { get; set; }

		#endregion

		#region Constructors

		public ReserveDeliverySlotCmdParamVO()
		{
		}

		public ReserveDeliverySlotCmdParamVO(String slotId, String slotTypeId)
		{
			SlotId = slotId;
			SlotTypeId = slotTypeId;
		}

		#endregion
	}
}
