using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A basket product the check before checkout speaks of: one that is unavailable, or one that missed a promotion
	/// (Message). Price is the text shown (e.g. "£1.00 (£2.00/kg)"); RestOfShelf is the id of its shelf.
	/// </summary>
	public class JustCheckingProductEntity
	{
		#region Properties

		public String ID { get; set; }
		public String Name { get; set; }
		public String Price { get; set; }
		public String ImageURL { get; set; }
		public String Message { get; set; }
		public String OfferID { get; set; }
		public String RestOfShelf { get; set; }
		public int Quantity { get; set; }

		#endregion

		#region Constructors

		public JustCheckingProductEntity()
		{
		}

		#endregion
	}
}
