using System;

namespace Grocery.Common
{
	/// <summary>
	/// One delivery or collection slot of a day as the slot screens show it.
	/// </summary>
	public class Slot
	{
		#region Properties

		public String SlotId { get; set; }
		public String BranchId { get; set; }
		public bool Available { get; set; }
		public float ServiceCharge { get; set; }
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }

		//Set by the SlotManager on the cheapest slots of a week
		public bool cheapestSlot { get; set; }

		#endregion

		#region Constructor

		public Slot()
		{
		}

		#endregion
	}
}
