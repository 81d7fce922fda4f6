using System;
using NorleVio.Core.DataCmdResponseVOs;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// The order is open for amending: the basket's surcharge messages.
	/// </summary>
	public class AmendOrderCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public String BasketSurchargeMsg { get; set; }
		public String BasketSurchargeHelpMsg { get; set; }

		#endregion

		#region Constructors

		public AmendOrderCmdResponse()
		{
		}

		#endregion
	}
}
