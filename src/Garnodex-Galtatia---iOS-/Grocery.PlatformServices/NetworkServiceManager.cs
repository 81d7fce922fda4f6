/*
 * Process-wide access point for network availability that wraps one INetworkService and re-raises
 * its change events. The single instance is created under a lock with a second null check.
 * Initialise installs the given service, or DefaultNetworkService when given null. Reading
 * NetworkAvailable before any Initialise call installs the default.
 */
using System;
using Galtatia.Common.Providers;

namespace Galtatia.Common.PlatformServices
{
	public sealed class NetworkServiceManager 
	{
		private static volatile NetworkServiceManager instance;
		private static object syncRoot = new Object();

		INetworkService networkService;

		public event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

		NetworkServiceManager ()
		{
		}

		public static NetworkServiceManager Instance 
		{ 
			get 
			{
				if (instance == null) 
				{
					lock (syncRoot) 
					{
						if (instance == null)
							instance = new NetworkServiceManager ();
					}
				}

				return instance;
			}
		}
			
		public bool NetworkAvailable
		{ 
			get 
			{
				if (networkService == null)
				{
					Initialise ();
				}

				return networkService.NetworkAvailable ();
			} 
		}

		public void Initialise(INetworkService networkService = null)
		{
			this.networkService = networkService;

			if (this.networkService == null)
			{
				this.networkService = new DefaultNetworkService ();
			}

			// Change events from the installed service reach this manager's own listeners through
			// OnNetworkAvailabilityUpdated, which catches and prints their exceptions.
			this.networkService.NetworkAvailabilityUpdated += OnNetworkAvailabilityUpdated;
		}

		void OnNetworkAvailabilityUpdated (bool networkAvailable)
		{
			if (NetworkAvailabilityUpdated != null) 
			{
				try
				{
					NetworkAvailabilityUpdated (networkAvailable);
				}
				catch (Exception ex)
				{
					Console.WriteLine ("Exception OnNetworkAvailabilityUpdated : {0}", ex.Message);
				}
			}
		}


			
	}  

}
