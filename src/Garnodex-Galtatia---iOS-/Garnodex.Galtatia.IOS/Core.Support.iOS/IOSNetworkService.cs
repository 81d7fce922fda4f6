/*
 * Turns internet reachability into a yes/no answer and a yes/no change event. The constructor
 * keeps one Reachability subscribed for updates, which HandleReachabilityUpdated maps to a bool
 * and OnNetworkAvailabilityUpdated forwards to listeners, catching and printing any exception they
 * throw.
 */
using System;
using NorleVio.IOS.Core.External;
using Galtatia.Common.PlatformServices;

namespace Core.Support.iOS
{

	public class IOSNetworkService : INetworkService
	{
		Reachability reachability;

		public IOSNetworkService()
		{
			reachability = Reachability.ReachabilityForInternet (true);
			reachability.ReachabilityUpdated += HandleReachabilityUpdated;
		}

		public event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

		public bool NetworkAvailable ()
		{
			// Builds a fresh Reachability for each query rather than reading the stored one; any
			// status except NotReachable counts as available.
			return (Reachability.ReachabilityForInternet(true).CurrentStatus != ReachabilityStatus.NotReachable);
		}

		void HandleReachabilityUpdated (object sender, ReachabilityEventArgs e)
		{
			OnNetworkAvailabilityUpdated (e.Status != ReachabilityStatus.NotReachable);
		}

		public void OnNetworkAvailabilityUpdated (bool networkAvaiable)
		{
			if (NetworkAvailabilityUpdated != null) 
			{
				try
				{
					NetworkAvailabilityUpdated(networkAvaiable);
				}
				catch (Exception ex)
				{
					Console.WriteLine ("Exception in network availability updated : {0}", ex.Message);
				}
			}
		}
	}
}
