using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// What a new customer's postcode gives for registering.
	/// </summary>
	public class RegisterCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public RegistrationEntity Registration { get; set; }

		#endregion

		#region Constructors

		public RegisterCmdResponse()
		{
		}

		#endregion
	}
}
