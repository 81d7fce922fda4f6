using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One kind of delivery slot (e.g. one hour or four hours) the customer may choose from.
	/// </summary>
	public class SlotTypeEntity
	{
		#region Properties

		public String SlotTypeId { get; set; }
		public String SlotTypeDescription { get; set; }

		#endregion

		#region Constructors

		public SlotTypeEntity()
		{
		}

		#endregion
	}
}
