using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// An order placed and not yet delivered. GuidePrice is the text shown; DeliveryInformation reads "... on <day> between <times>".
	/// </summary>
	public class PendingOrderEntity
	{
		#region Properties

		public String OrderNumber { get; set; }
		public String OrderReference { get; set; }
		public DateTime? DeliveryDate { get; set; }
		public DateTime? SlotDateTimeStart { get; set; }
		public NorleVio.Grocery.SlotType SlotType { get; set; }
		public String DeliveryInformation { get; set; }
		public String GuidePrice { get; set; }

		#endregion

		#region Constructors

		public PendingOrderEntity()
		{
		}

		#endregion
	}
}
