namespace Galtatia.Common.PlatformServices
{
	public delegate void NetworkAvailabilityHandler(bool networkAvailable);

	/// <summary>
	/// Tells whether the network can be reached, and when that changes.
	/// </summary>
	public interface INetworkService
	{
		event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

		bool NetworkAvailable();
	}
}
