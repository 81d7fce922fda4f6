using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the special offers menu.
	/// </summary>
	public class ListSpecialOffersMenuCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public ListSpecialOffersMenuCmdParamVO()
		{
		}

		#endregion
	}
}
