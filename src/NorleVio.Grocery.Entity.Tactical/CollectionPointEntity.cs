using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A place to collect an order from, with its distance from the postcode searched (as text) and its address.
	/// </summary>
	public class CollectionPointEntity
	{
		#region Properties

		public String Name { get; set; }
		public String Distance { get; set; }
		public String VirtualStoreID { get; set; }
		public String PageNumber { get; set; }
		public String CollectionPointAddress { get; set; }
		public String Postcode { get; set; }

		#endregion

		#region Constructors

		public CollectionPointEntity()
		{
		}

		#endregion
	}
}
