using System;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// The address just added, which becomes the one in use.
	/// </summary>
	public class AddNewDeliveryAddressResult
	{
		#region Properties

		public String Nickname { get; set; }
		public String Postcode { get; set; }
		public String ClickAndCollectAvailable { get; set; }

		#endregion

		#region Constructors

		public AddNewDeliveryAddressResult()
		{
		}

		#endregion
	}
}
