using System;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The two lines the dashboard shows of the slot held: when, then where.
	/// </summary>
	public class SlotLineData
	{
		#region Fields

		readonly String line1;
		readonly String line2;

		#endregion

		#region Constructor

		public SlotLineData(ChosenSlotEntity chosenSlot, String nickname)
		{
			line1 = String.Format("{0:dddd d MMMM}, {0:HH:mm} - {1:HH:mm}", chosenSlot.SlotStartTime.Value, chosenSlot.SlotEndTime.Value);
			line2 = String.IsNullOrEmpty(chosenSlot.Postcode) ? nickname : String.Format("{0}, {1}", nickname, chosenSlot.Postcode);
		}

		#endregion

		#region Lines

		public String SlotLineDataLine1()
		{
			return line1;
		}

		public String SlotLineDataLine2()
		{
			return line2;
		}

		#endregion
	}
}
