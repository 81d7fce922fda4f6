/*
 * Carries only the surcharge flag, which defaults to false, in the basket totals request.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the basket's totals.
	/// </summary>
	public class BasketGuideCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public bool IsSurchargeMessageRequired { get; set; }

		#endregion

		#region Constructors

		public BasketGuideCmdParamVO()
		{
		}

		#endregion
	}
}
