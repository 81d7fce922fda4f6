using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;

namespace Galtatia.Common.Managers
{
	/// <summary>
	/// What the app does for one identity step (sign-in, registration check, registration): the provider that
	/// sends it and what happens when it succeeds or fails.
	/// </summary>
	public interface IUserIdentityAction
	{
		Provider CreateProvider();
		void ActionSuccess(ActionResponse response, UserIdentityResponseData data);
		bool ActionError(ActionResponse response);
	}
}
