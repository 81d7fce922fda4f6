/*
 * Returns the basket entity only, with no line list of the kind ListBasketCmdResponse has.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket once emptied.
	/// </summary>
	public class EmptyBasketCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Null until the command sets it.
		/// </summary>
		public BasketEntity BasketEntity { get; set; }

		#endregion

		#region Constructors

		public EmptyBasketCmdResponse()
		{
		}

		#endregion
	}
}
