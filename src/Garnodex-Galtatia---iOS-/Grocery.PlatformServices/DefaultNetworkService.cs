using CCube.Core.Providers;
using CCube.Core.Logger;
using CCube.Core.Common.CoreContext;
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
