using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// The slot the customer holds: IsDeliverySlotAvailable is true when one is booked. When an order is being amended,
	/// DeliverySlotInfo speaks of "your new delivery slot", OriginalSlotDateTimeStart/End give the order's own slot and
	/// CheckoutBy the time by which the amendment must be checked out (dates as text).
	/// </summary>
	public class ChosenSlotEntity
	{
		#region Properties

		public bool IsDeliverySlotAvailable { get; set; }
		public DateTime? SlotStartTime { get; set; }
		public DateTime? SlotEndTime { get; set; }
		public DateTime? SlotExpiryTime { get; set; }
		public int WeekNumber { get; set; }
		public NorleVio.Grocery.SlotType SlotType { get; set; }
		public String SlotTypeID { get; set; }
		public String Nickname { get; set; }
		public String Postcode { get; set; }
		public String VirtualStoreID { get; set; }
		public String DeliveryCharge { get; set; }
		public String DeliverySlotInfo { get; set; }
		public String OriginalSlotDateTimeStart { get; set; }
		public String OriginalSlotDateTimeEnd { get; set; }
		public String CheckoutBy { get; set; }
		public String BasketSurchargeMsg { get; set; }
		public String BasketSurchargeHelpMsg { get; set; }

		#endregion

		#region Constructors

		public ChosenSlotEntity()
		{
		}

		#endregion
	}
}
