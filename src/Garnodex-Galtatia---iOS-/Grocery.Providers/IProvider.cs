/*
 * Contract for an asynchronous loader. Update or Retry starts a request, and the three events
 * report its progress and outcome. State, RequestId and UpdateResponse expose the current status.
 */
using NorleVio.Core.ActionVOs;

namespace Galtatia.Common.Providers
{
	public delegate void ProviderHandler();
	public delegate void ProviderUpdateHandler(ActionResponse response);

	public interface IProvider
	{
		event ProviderHandler ProviderUpdating;
		event ProviderUpdateHandler ProviderUpdated;
		event ProviderUpdateHandler ProviderUpdateError;

		int RequestId();
		ProviderState State();
		ActionResponse UpdateResponse();

		void Update(bool forceApi);

		bool Retry();
		void Cancel();
		void Reset();

	}
}
