using System;
using CCube.Core.DataCmdParamVOs;
using CCube.Identity.DataCmdParamVOs.Tactical;
using CCube.Identity;
using CCube.IOS.Core.Common.PersistentData;
using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using Galtatia.Common.Providers;

namespace Galtatia.Common.Providers.IdentityV1
{
	public class SigninV1Provider : SigninProvider
	{
		const String CommandName = "DoLogin";
	
		public SigninV1Provider ()
		{
		}

		#region implemented abstract members of Provider

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			return new TokenCmdParamVO(GrantType.Password, username, password);
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}

		#endregion

	}
}
