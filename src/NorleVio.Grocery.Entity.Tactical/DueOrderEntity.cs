using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// An order past its change time and not yet delivered. DeliveryTo ends with ", <where>"; DeliveryLocationDateTimeDescription reads "<how> on <OrderDate> between <times>"; GuidePrice is the text shown.
	/// </summary>
	public class DueOrderEntity
	{
		#region Properties

		public String OrderNumber { get; set; }
		public String OrderDate { get; set; }
		public String DeliveryTo { get; set; }
		public String DeliveryLocationDateTimeDescription { get; set; }
		public String GuidePrice { get; set; }

		#endregion

		#region Constructors

		public DueOrderEntity()
		{
		}

		#endregion
	}
}
