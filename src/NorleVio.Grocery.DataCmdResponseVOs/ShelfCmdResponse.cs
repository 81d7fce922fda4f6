using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of a shelf.
	/// </summary>
	public class ShelfCmdResponse : SortFilterProductListCmdResponse
	{
		#region Constructors

		public ShelfCmdResponse()
		{
		}

		#endregion
	}
}
