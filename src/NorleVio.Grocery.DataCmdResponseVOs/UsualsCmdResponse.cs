using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the products the customer usually buys.
	/// </summary>
	public class UsualsCmdResponse : SortFilterProductListCmdResponse
	{
		#region Constructors

		public UsualsCmdResponse()
		{
		}

		#endregion
	}
}
