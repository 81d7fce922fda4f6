using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket, all its lines, the multi-buy savings and the Clubcard points it earns.
	/// </summary>
	public class ListBasketCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public BasketEntity BasketEntity { get; set; }
		public List<BasketLineItemEntity> BasketLineItems { get; set; }
		public float BasketGuideMultiBuySavings { get; set; }
		public int BasketTotalClubcardPoints { get; set; }

		#endregion

		#region Constructors

		public ListBasketCmdResponse()
		{
		}

		#endregion
	}
}
