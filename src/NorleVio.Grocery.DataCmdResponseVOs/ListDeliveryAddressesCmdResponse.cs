/*
 * Holds the addresses as a list of DeliveryAddressEntity, answering
 * ListDeliveryAddressesCmdParamVO, which takes no parameters.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's delivery addresses.
	/// </summary>
	public class ListDeliveryAddressesCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Null until set; an empty list and null are distinct states.
		/// </summary>
		public List<DeliveryAddressEntity> DeliveryAddressList { get; set; }

		#endregion

		#region Constructors

		public ListDeliveryAddressesCmdResponse()
		{
		}

		#endregion
	}
}
