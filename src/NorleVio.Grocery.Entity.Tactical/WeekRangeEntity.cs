using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One week of the slot calendar: its first and last day.
	/// </summary>
	public class WeekRangeEntity
	{
		#region Properties

		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }

		#endregion

		#region Constructors

		public WeekRangeEntity()
		{
		}

		#endregion
	}
}
