using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the signed-in customer's shopping lists.
	/// </summary>
	public class ListShoppingListsCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public ListShoppingListsCmdParamVO()
		{
		}

		#endregion
	}
}
