using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Whether the delivery slot was reserved.
	/// </summary>
	public class ReserveDeliverySlotCmdResponse : DataCmdResponseVO
	{
		#region Constructors

		public ReserveDeliverySlotCmdResponse()
		{
		}

		#endregion
	}
}
