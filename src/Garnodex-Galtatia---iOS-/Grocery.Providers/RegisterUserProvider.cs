/*
 * Shared response handling for registration providers; subclasses supply the command and build its
 * parameters from newUser.
 */
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.ActionVOs;
using Galtatia.Common.Providers;
using Galtatia.Common.Entities;

namespace Galtatia.Common.Providers
{
	public abstract class RegisterUserProvider : Provider
	{
		protected RegisterUser newUser;

		public RegisterUserProvider(RegisterUser newUser)
		{
			SetParams (newUser);
		}

		public RegisterUserProvider()
		{
		}

		public void SetParams(RegisterUser newUser)
		{
			this.newUser = newUser;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			base.HandleCommandResponse (response);

			// State is set before the event is raised, so handlers already see Idle or Error and
			// may call Retry.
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
