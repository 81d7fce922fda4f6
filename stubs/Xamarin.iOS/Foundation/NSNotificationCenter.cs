// Stand-in for iOS: Foundation's notification centre. Nothing here posts (no keyboard, no system events), so observers are never called.
using System;

namespace Foundation
{
	public class NSNotification : NSObject
	{
	}

	public class NSNotificationCenter : NSObject
	{
		static readonly NSNotificationCenter defaultCenter = new NSNotificationCenter();

		public static NSNotificationCenter DefaultCenter
		{
			get { return defaultCenter; }
		}

		/// <summary>Returns the token RemoveObserver takes.</summary>
		public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			return new NSObject();
		}

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
		{
			return AddObserver(aName, notify, null);
		}

		public void RemoveObserver(NSObject observer)
		{
		}
	}
}
