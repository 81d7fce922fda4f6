/*
 * Wraps the held slot in a single ChosenSlotEntity, which stays null until the command sets it.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The slot the customer holds.
	/// </summary>
	public class ChosenSlotInfoCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Assigned after construction, since no constructor takes it.
		/// </summary>
		public ChosenSlotEntity ChosenSlot { get; set; }

		#endregion

		#region Constructors

		public ChosenSlotInfoCmdResponse()
		{
		}

		#endregion
	}
}
