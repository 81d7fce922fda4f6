using System;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// Slot booking shortcuts for the screens.
	/// </summary>
	public class BookingSlotHelper
	{
		/// <summary>
		/// The slot the customer holds (from the slot controller).
		/// </summary>
		public static ChosenSlotEntity ChosenSlotDetails()
		{
			return GroceryIOC.Resolve<ISlotController>().ChosenSlotDetails();
		}
	}
}
