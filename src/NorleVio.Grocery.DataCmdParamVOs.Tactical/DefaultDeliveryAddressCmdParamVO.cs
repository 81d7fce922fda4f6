using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the customer's address in use.
	/// </summary>
	public class DefaultDeliveryAddressCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public DefaultDeliveryAddressCmdParamVO()
		{
		}

		#endregion
	}
}
