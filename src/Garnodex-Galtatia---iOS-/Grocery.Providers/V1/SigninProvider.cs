/*
 * Sends the DoLogin command as a password-grant token request.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Identity.DataCmdParamVOs.Tactical;
using NorleVio.Identity;
using NorleVio.IOS.Core.Common.PersistentData;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common.CoreContext;
using Galtatia.Common.Providers;

namespace Galtatia.Common.Providers.IdentityV1
{
	public class SigninV1Provider : SigninProvider
	{
		const String CommandName = "DoLogin";
	
		/// <summary>
		/// Only a parameterless constructor is offered, so SetParams must supply the username and
		/// password before Update.
		/// </summary>
		public SigninV1Provider ()
		{
		}

		#region implemented abstract members of Provider

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			// Credentials are read when the request is built; Retry reuses the earlier parameters
			// instead.
			return new TokenCmdParamVO(GrantType.Password, username, password);
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}

		#endregion

	}
}
