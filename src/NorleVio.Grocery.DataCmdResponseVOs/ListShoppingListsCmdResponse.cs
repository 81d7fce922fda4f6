using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's shopping lists and the id of last year's Christmas list (empty when none).
	/// </summary>
	public class ListShoppingListsCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<ShoppingListEntity> ShoppingLists { get; set; }
		public String PreviousXmasListID { get; set; }

		#endregion

		#region Constructors

		public ListShoppingListsCmdResponse()
		{
		}

		#endregion
	}
}
