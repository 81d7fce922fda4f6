using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the customer's delivery addresses.
	/// </summary>
	public class ListDeliveryAddressesCmdParamVO : DataCmdParamVO
	{
		#region Constructors

		public ListDeliveryAddressesCmdParamVO()
		{
		}

		#endregion
	}
}
