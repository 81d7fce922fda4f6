using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the products of a shelf.
	/// </summary>
	public class RestOfShelfCmdResponse : PagedProductListCmdResponse
	{
		#region Constructors

		public RestOfShelfCmdResponse()
		{
		}

		#endregion
	}
}
