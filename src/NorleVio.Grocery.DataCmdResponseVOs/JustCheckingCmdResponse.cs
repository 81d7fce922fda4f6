using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket's issues before checkout: its unavailable products, the promotions it missed and the delivery saver text (empty when none).
	/// </summary>
	public class JustCheckingCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<JustCheckingProductEntity> UnavailableItems { get; set; }
		public List<JustCheckingProductEntity> MissedPromotionItems { get; set; }
		public String DeliverySaverMessage { get; set; }
		public String DeliverySaverDetail { get; set; }

		#endregion

		#region Constructors

		public JustCheckingCmdResponse()
		{
		}

		#endregion
	}
}
