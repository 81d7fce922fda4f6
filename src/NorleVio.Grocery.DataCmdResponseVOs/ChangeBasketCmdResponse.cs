/*
 * Has the same four properties as ListBasketCmdResponse, so a basket change returns the whole
 * basket, not just the changed line.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket after the change, with all its lines.
	/// </summary>
	public class ChangeBasketCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Basket-level figures only; the lines themselves are in BasketLineItems.
		/// </summary>
		public BasketEntity BasketEntity { get; set; }
		public List<BasketLineItemEntity> BasketLineItems { get; set; }
		public float BasketGuideMultiBuySavings { get; set; }
		public int BasketTotalClubcardPoints { get; set; }

		#endregion

		#region Constructors

		public ChangeBasketCmdResponse()
		{
		}

		#endregion
	}
}
