/*
 * Holds the email, postcode and clubcard for a registration check. It turns the command reply into
 * Idle plus ProviderUpdated on NO_ERROR, or Error plus ProviderUpdateError otherwise.
 */
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using Galtatia.Common.Providers;

namespace Galtatia.Common.Providers
{
	public abstract class RegistrationCheckProvider : Provider
	{
		protected string email;
		protected string postcode;
		protected string clubcard;

		public RegistrationCheckProvider(string email, string postcode, string clubcard)
		{
			SetParams (email, postcode, clubcard);
		}

		public RegistrationCheckProvider()
		{
		}

		public void SetParams(string email, string postcode, string clubcard)
		{
			this.email = email;
			this.postcode = postcode;
			this.clubcard = clubcard;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			// Calling the base first clears the request id and stores the response before
			// handlers, which may call Retry, are notified.
			base.HandleCommandResponse (response);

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
