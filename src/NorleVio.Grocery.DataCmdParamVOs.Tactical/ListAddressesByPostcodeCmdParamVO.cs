/*
 * Carries one postcode as the parameter of an address lookup; ListAddressesByPostcodeCmdResponse
 * holds what comes back.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the addresses of a postcode.
	/// </summary>
	public class ListAddressesByPostcodeCmdParamVO : DataCmdParamVO
	{
		#region Properties

		/// <summary>
		/// Null until set; stored as given, without trimming or checking.
		/// </summary>
		public String Postcode { get; set; }

		#endregion

		#region Constructors

		public ListAddressesByPostcodeCmdParamVO()
		{
		}

		public ListAddressesByPostcodeCmdParamVO(String postcode)
		{
			Postcode = postcode;
		}

		#endregion
	}
}
