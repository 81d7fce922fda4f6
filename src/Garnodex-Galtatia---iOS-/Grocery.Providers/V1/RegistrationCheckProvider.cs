/*
 * Sends the Register command with the email, postcode and clubcard set through the constructor or
 * SetParams.
 */
using System;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Core.DataCmdParamVOs;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;

namespace Galtatia.Common.Providers.IdentityV1
{
	public class RegistrationV1CheckProvider : RegistrationCheckProvider
	{
		private const String CommandName = "Register";

		public RegistrationV1CheckProvider(string email, string postcode, string clubcard) : base(email, postcode, clubcard)
		{
		}

		public RegistrationV1CheckProvider() : base()
		{
		}

		#region implemented abstract members of Provider

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			// The fields are read when Update runs, so SetParams after construction changes the
			// next Update; Retry instead resends the earlier stored parameters.
			return new RegisterCmdParamVO (email, postcode, clubcard);
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}
		#endregion
	}
}
