using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One entry of the special offers menu.
	/// </summary>
	public class ListSpecialOffersMenuEntity
	{
		#region Properties

		public String Id { get; set; }
		public String Name { get; set; }

		#endregion

		#region Constructors

		public ListSpecialOffersMenuEntity()
		{
		}

		#endregion
	}
}
