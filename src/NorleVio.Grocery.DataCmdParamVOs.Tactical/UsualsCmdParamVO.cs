using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the products the customer usually buys.
	/// </summary>
	public class UsualsCmdParamVO : SortFilterProductListCmdParamVO
	{
		#region Constructors

		public UsualsCmdParamVO()
		{
		}

		#endregion
	}
}
