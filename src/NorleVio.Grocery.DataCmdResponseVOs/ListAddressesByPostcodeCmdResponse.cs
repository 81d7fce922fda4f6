/*
 * Answers ListAddressesByPostcodeCmdParamVO by passing on a ListAddressesByPostcodeResult from the
 * RestResults namespace rather than an entity type.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.RestResults.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The addresses of a postcode.
	/// </summary>
	public class ListAddressesByPostcodeCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Null until the command assigns it.
		/// </summary>
		public ListAddressesByPostcodeResult ListAddressesByPostcodeApiResult { get; set; }

		#endregion

		#region Constructors

		public ListAddressesByPostcodeCmdResponse()
		{
		}

		#endregion
	}
}
