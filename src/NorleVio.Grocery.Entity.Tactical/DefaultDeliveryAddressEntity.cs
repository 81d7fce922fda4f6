using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// The customer's address in use; ClickAndCollectAvailable tells whether a collection point serves it.
	/// </summary>
	public class DefaultDeliveryAddressEntity
	{
		#region Properties

		public String ClickAndCollectAvailable { get; set; }
		public bool IsClickAndCollect { get; set; }
		public String Nickname { get; set; }
		public String Postcode { get; set; }
		public String VirtualStoreID { get; set; }

		#endregion

		#region Constructors

		public DefaultDeliveryAddressEntity()
		{
		}

		#endregion
	}
}
