using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for what the home dashboard shows of the signed-in customer's orders.
	/// </summary>
	public class DashboardCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public DashboardCmdParamVO()
		{
		}

		#endregion
	}
}
