using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One of the customer's shopping lists.
	/// </summary>
	public class ShoppingListEntity
	{
		#region Properties

		public String ShoppingListId { get; set; }
		public String Name { get; set; }
		public int ItemsCount { get; set; }

		#endregion

		#region Constructors

		public ShoppingListEntity()
		{
		}

		#endregion
	}
}
