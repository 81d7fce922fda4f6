using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The reply to sign-in (DoLogin): who the customer is.
	/// </summary>
	public class TokenCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public String CustomerId { get; set; }
		public String Title { get; set; }
		public String FirstName { get; set; }
		public String LastName { get; set; }

		#endregion

		#region Constructors

		public TokenCmdResponse()
		{
		}

		#endregion
	}
}
