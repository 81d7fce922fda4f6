using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the customer's favourite products.
	/// </summary>
	public class FavouritesCmdParamVO : SortFilterProductListCmdParamVO
	{
		#region Constructors

		public FavouritesCmdParamVO()
		{
		}

		#endregion
	}
}
