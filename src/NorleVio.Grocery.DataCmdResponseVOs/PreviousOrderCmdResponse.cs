using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A page of the products of an order, each with the quantity ordered.
	/// </summary>
	public class PreviousOrderCmdResponse : SortFilterProductListCmdResponse
	{
		#region Constructors

		public PreviousOrderCmdResponse()
		{
		}

		#endregion
	}
}
