using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the products of an offer.
	/// </summary>
	public class OffersByIdCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String OfferId { get; set; }

		#endregion

		#region Constructors

		public OffersByIdCmdParamVO()
		{
		}

		public OffersByIdCmdParamVO(String offerId)
		{
			OfferId = offerId;
		}

		#endregion
	}
}
