using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the customer's orders.
	/// </summary>
	public class ListPendingOrdersCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public ListPendingOrdersCmdParamVO()
		{
		}

		#endregion
	}
}
