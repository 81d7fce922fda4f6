using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One of the customer's delivery addresses; SelectedForCustomer is "Y" for the one in use.
	/// </summary>
	public class DeliveryAddressEntity
	{
		#region Properties

		public String AddressID { get; set; }
		public String Nickname { get; set; }
		public String Postcode { get; set; }
		public String SelectedForCustomer { get; set; }

		#endregion

		#region Constructors

		public DeliveryAddressEntity()
		{
		}

		#endregion
	}
}
