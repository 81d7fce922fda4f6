/*
 * Lists the slot types as SlotTypeEntity items in one list, which stays null until the command
 * assigns it.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The kinds of delivery slot.
	/// </summary>
	public class GetAvailableSlotTypesCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// No size or order is enforced here.
		/// </summary>
		public List<SlotTypeEntity> SlotTypes { get; set; }

		#endregion

		#region Constructors

		public GetAvailableSlotTypesCmdResponse()
		{
		}

		#endregion
	}
}
