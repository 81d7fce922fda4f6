using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of an offer.
	/// </summary>
	public class OffersByIdCmdResponse : ProductListCmdResponse
	{
		#region Constructors

		public OffersByIdCmdResponse()
		{
		}

		#endregion
	}
}
