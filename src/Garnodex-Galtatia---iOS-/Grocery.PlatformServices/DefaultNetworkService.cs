/*
 * Fallback network service that always reports the network as available; nothing in it raises
 * NetworkAvailabilityUpdated, so subscribers get no change notifications.
 */
using NorleVio.Core.Providers;
using NorleVio.Core.Logger;
using NorleVio.Core.Common.CoreContext;
using Galtatia.Common.Providers;

namespace Galtatia.Common.PlatformServices
{
	public class DefaultNetworkService : INetworkService
	{
		public DefaultNetworkService()
		{

		}

		public event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

		public bool NetworkAvailable()
		{
			return true;
		}
	}
}
