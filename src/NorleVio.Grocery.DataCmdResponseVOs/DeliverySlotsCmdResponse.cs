using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The weeks of the slot calendar and the delivery slots of the week asked for.
	/// </summary>
	public class DeliverySlotsCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<WeekRangeEntity> WeekRanges { get; set; }
		public List<SlotEntity> DeliverySlots { get; set; }

		#endregion

		#region Constructors

		public DeliverySlotsCmdResponse()
		{
		}

		#endregion
	}
}
