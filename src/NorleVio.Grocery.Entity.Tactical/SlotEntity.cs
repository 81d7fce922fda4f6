using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One delivery or collection slot offered for booking, with its charge.
	/// </summary>
	public class SlotEntity
	{
		#region Properties

		public String SlotId { get; set; }
		public String BranchNumber { get; set; }
		public decimal ServiceCharge { get; set; }
		public DateTime? SlotDateTimeStart { get; set; }
		public DateTime? SlotDateTimeEnd { get; set; }

		#endregion

		#region Constructors

		public SlotEntity()
		{
		}

		#endregion
	}
}
