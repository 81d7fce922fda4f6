/*
 * Wraps the added address's result in a DataCmdResponseVO reply; the result property stays null
 * until the command fills it.
 */
using System;
using NorleVio.Core.DataCmdResponseVOs;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// The address just added.
	/// </summary>
	public class AddNewDeliveryAddressCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public AddNewDeliveryAddressResult AddNewDeliveryAddressApiResult { get; set; }

		#endregion

		#region Constructors

		public AddNewDeliveryAddressCmdResponse()
		{
		}

		#endregion
	}
}
