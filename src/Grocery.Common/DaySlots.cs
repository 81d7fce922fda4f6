using System;
using System.Collections.Generic;
using System.Linq;

namespace Grocery.Common
{
	/// <summary>
	/// The slots of one day of the slot grid. Every day of a week has one slot per row of the week (start hour and
	/// length), so the days line up: a row the day has no slot for holds an unavailable one.
	/// </summary>
	public class DaySlots
	{
		#region Constants

		const int AfternoonStartHour = 12;

		#endregion

		#region Fields

		List<Slot> slots = new List<Slot>();

		#endregion

		#region Properties

		public DateTime DayDate { get; private set; }
		public int WeekNumber { get; private set; }
		public bool SlotsLoaded { get; set; }

		public IEnumerable<Slot> Slots
		{
			get { return slots; }
		}

		#endregion

		#region Constructor

		public DaySlots(DateTime dayDate, int weekNumber)
		{
			DayDate = dayDate;
			WeekNumber = weekNumber;
		}

		#endregion

		#region Initialise

		/// <summary>
		/// One slot per row: the day's own slot starting at that hour, else an unavailable one.
		/// </summary>
		public void InitialiseDaySlots(List<SlotStartDuration> hours, List<Slot> daySlots)
		{
			slots = new List<Slot>();
			foreach (SlotStartDuration hour in hours)
			{
				Slot slot = daySlots.FirstOrDefault(i => i.StartTime.Hour == hour.Start && (i.EndTime.Hour - i.StartTime.Hour) == hour.Duration);
				if (slot == null)
				{
					DateTime startTime = DayDate.Date.AddHours(hour.Start);
					slot = new Slot
					{
						SlotId = String.Empty,
						Available = false,
						StartTime = startTime,
						EndTime = startTime.AddHours(hour.Duration)
					};
				}
				slots.Add(slot);
			}
			SlotsLoaded = true;
		}

		public void InitialiseDaySlotsEmpty()
		{
			slots = new List<Slot>();
			SlotsLoaded = true;
		}

		#endregion

		#region Accessors

		public IEnumerable<Slot> MorningSlots()
		{
			return slots.Where(i => i.StartTime.Hour < AfternoonStartHour).ToList();
		}

		public IEnumerable<Slot> AfternoonSlots()
		{
			return slots.Where(i => i.StartTime.Hour >= AfternoonStartHour).ToList();
		}

		#endregion
	}
}
