using System;
using System.Collections.Generic;

namespace Grocery.Common
{
	/// <summary>
	/// The start hour and length in hours of a slot: one row of the slot grid.
	/// </summary>
	public class SlotStartDuration
	{
		#region Properties

		public int Start { get; set; }
		public int Duration { get; set; }

		#endregion

		#region Constructor

		public SlotStartDuration()
		{
		}

		#endregion
	}

	/// <summary>
	/// Two SlotStartDurations are the same row when their start and length match.
	/// </summary>
	public class SlotStartDurationComparer : IEqualityComparer<SlotStartDuration>
	{
		#region IEqualityComparer

		public bool Equals(SlotStartDuration x, SlotStartDuration y)
		{
			if (x == null || y == null)
			{
				return x == y;
			}
			return x.Start == y.Start && x.Duration == y.Duration;
		}

		public int GetHashCode(SlotStartDuration obj)
		{
			return obj.Start * 100 + obj.Duration;
		}

		#endregion
	}
}
