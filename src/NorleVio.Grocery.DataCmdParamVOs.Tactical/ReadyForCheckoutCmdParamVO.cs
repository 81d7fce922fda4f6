using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks whether the basket can go to checkout: a slot is held and the basket is not empty.
	/// </summary>
	public class ReadyForCheckoutCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public ReadyForCheckoutCmdParamVO()
		{
		}

		#endregion
	}
}
