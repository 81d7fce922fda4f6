using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// What the dashboard shows: the next order that can still be changed (PendingOrder), the next order past its change time and not yet delivered (DueOrder), and whether the customer has favourites.
	/// </summary>
	public class DashboardCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public PendingOrderEntity PendingOrder { get; set; }
		public DueOrderEntity DueOrder { get; set; }
		public bool HasFavourites { get; set; }

		#endregion

		#region Constructors

		public DashboardCmdResponse()
		{
		}

		#endregion
	}
}
