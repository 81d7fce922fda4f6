using System;

namespace Grocery.Common
{
	/// <summary>
	/// The signed-in customer: the email they signed in with and their name.
	/// </summary>
	public class GroceryUser
	{
		#region Properties

		public String UserId { get; set; }
		public String UserEmail { get; set; }
		public String UserName { get; set; }
		public String FirstName { get; set; }

		#endregion

		#region Constructor

		public GroceryUser()
		{
		}

		#endregion
	}
}
