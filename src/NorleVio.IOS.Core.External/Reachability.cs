using System;

namespace NorleVio.IOS.Core.External
{
	public enum ReachabilityStatus
	{
		NotReachable,
		ReachableViaWiFi
	}

	public class ReachabilityEventArgs : EventArgs
	{
		public ReachabilityStatus Status { get; }
	}

	public delegate void ReachabilityUpdatedHandler(object sender, ReachabilityEventArgs e);

	/// <summary>
	/// Whether the internet can be reached. Here the machine's network is taken as always there: a back end that
	/// does not answer shows up as the command's NoNetworkConnectivity status instead.
	/// </summary>
	public class Reachability
	{
		private static Reachability internetReachability = new Reachability();

		public event ReachabilityUpdatedHandler ReachabilityUpdated;

		private Reachability()
		{
		}

		public static Reachability ReachabilityForInternet(bool notify)
		{
			return internetReachability;
		}

		public ReachabilityStatus CurrentStatus
		{
			get { return ReachabilityStatus.ReachableViaWiFi; }
		}

		public bool IsReachable
		{
			get { return CurrentStatus != ReachabilityStatus.NotReachable; }
		}
	}
}
