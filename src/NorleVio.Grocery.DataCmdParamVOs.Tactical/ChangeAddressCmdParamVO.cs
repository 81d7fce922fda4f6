using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Makes one of the customer's addresses the delivery address.
	/// </summary>
	public class ChangeAddressCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String AddressId { get; set; }

		#endregion

		#region Constructors

		public ChangeAddressCmdParamVO()
		{
		}

		public ChangeAddressCmdParamVO(String addressId)
		{
			AddressId = addressId;
		}

		#endregion
	}
}
