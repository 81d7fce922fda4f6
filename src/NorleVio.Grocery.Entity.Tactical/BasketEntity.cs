using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// The basket's totals: its guide price (0 for an empty basket), the number of items and the surcharge messages.
	/// </summary>
	public class BasketEntity
	{
		#region Properties

		public float BasketGuidePrice { get; set; }
		public int TotalItemsCount { get; set; }
		public String BasketSurchargeMsg { get; set; }
		public String BasketSurchargeHelpMsg { get; set; }

		#endregion

		#region Constructors

		public BasketEntity()
		{
		}

		#endregion
	}
}
