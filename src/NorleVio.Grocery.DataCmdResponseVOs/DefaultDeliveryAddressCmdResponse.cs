/*
 * Carries the address in use as one DefaultDeliveryAddressEntity under the generic name Result.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's address in use.
	/// </summary>
	public class DefaultDeliveryAddressCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// A single entity, unlike the list in ListDeliveryAddressesCmdResponse; null until
		/// assigned.
		/// </summary>
		public DefaultDeliveryAddressEntity Result { get; set; }

		#endregion

		#region Constructors

		public DefaultDeliveryAddressCmdResponse()
		{
		}

		#endregion
	}
}
