using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The weeks of the slot calendar and the collection slots of the week asked for.
	/// </summary>
	public class ListCollectionSlotsCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<WeekRangeEntity> WeekRanges { get; set; }
		public List<SlotEntity> CollectionSlots { get; set; }

		#endregion

		#region Constructors

		public ListCollectionSlotsCmdResponse()
		{
		}

		#endregion
	}
}
