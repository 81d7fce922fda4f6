using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's orders: those delivered or collected, and those still to come.
	/// </summary>
	public class ListPendingOrdersCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<PreviousOrderEntity> PreviousOrders { get; set; }
		public List<PendingOrderEntity> PendingOrders { get; set; }

		#endregion

		#region Constructors

		public ListPendingOrdersCmdResponse()
		{
		}

		#endregion
	}
}
