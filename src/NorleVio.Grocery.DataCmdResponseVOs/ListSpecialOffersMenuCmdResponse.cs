/*
 * Answers ListSpecialOffersMenuCmdParamVO with a list of ListSpecialOffersMenuEntity items;
 * ProductsForSpecialOfferCmdParamVO takes an offer id for one item's products.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The special offers menu.
	/// </summary>
	public class ListSpecialOffersMenuCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Null until the command assigns it.
		/// </summary>
		public List<ListSpecialOffersMenuEntity> ListSpecialOffersMenuList { get; set; }

		#endregion

		#region Constructors

		public ListSpecialOffersMenuCmdResponse()
		{
		}

		#endregion
	}
}
