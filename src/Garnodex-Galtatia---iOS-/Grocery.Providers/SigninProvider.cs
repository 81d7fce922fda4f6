/*
 * Holds the username and password for a sign-in and maps the reply's status code to the final
 * state and event. SigninResponseData extends UserIdentityResponseData with an email address.
 */
using System;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using Galtatia.Common.Managers;

namespace Galtatia.Common.Providers
{
	public class SigninResponseData : UserIdentityResponseData
	{
		public String EmailAddress;
	}

	public abstract class SigninProvider : Provider
	{
		protected String username;
		protected String password;

		public SigninProvider(String username, String password)
		{
			SetParams (username, password);
		}

		public SigninProvider()
		{
		}

		public void SetParams(String username, String password)
		{
			this.username = username;
			this.password = password;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			base.HandleCommandResponse (response);

			// Any status code other than NO_ERROR is treated as a failure and moves the provider
			// to Error.
			if (response.ResponseVO.StatusCode == (int)ResponseErrors.NO_ERROR)
			{
				state = ProviderState.Idle;
				OnProviderUpdated (response);
			}
			else
			{
				state = ProviderState.Error;
				OnProviderUpdateError (response);
			}

		}
	}
}
