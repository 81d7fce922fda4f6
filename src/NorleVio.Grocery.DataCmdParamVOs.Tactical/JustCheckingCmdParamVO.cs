using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the basket's issues before checkout: unavailable products and missed promotions.
	/// </summary>
	public class JustCheckingCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public JustCheckingCmdParamVO()
		{
		}

		#endregion
	}
}
