/*
 * Returns only the basket entity, without the line items that ListBasketCmdResponse and
 * ChangeBasketCmdResponse also carry.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket's totals.
	/// </summary>
	public class BasketGuideCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Null until the command fills it.
		/// </summary>
		public BasketEntity BasketEntity { get; set; }

		#endregion

		#region Constructors

		public BasketGuideCmdResponse()
		{
		}

		#endregion
	}
}
