// Stand-in for iOS: Foundation's notification centre. Posting delivers at once, on the posting thread,
// to every observer of that name (and of that object, when the observer named one).
using System;
using System.Collections.Generic;

namespace Foundation
{
	public class NSNotification : NSObject
	{
		public NSNotification(string name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo;
		}

		public string Name { get; private set; }
		public NSObject Object { get; private set; }
		public NSDictionary UserInfo { get; private set; }
	}

	public class NSNotificationCenter : NSObject
	{
		/// <summary>What AddObserver returns: the token RemoveObserver takes.</summary>
		class Observer : NSObject
		{
			public string Name;
			public NSObject FromObject;
			public Action<NSNotification> Notify;
		}

		static readonly NSNotificationCenter defaultCenter = new NSNotificationCenter();

		readonly object sync = new object();
		readonly List<Observer> observers = new List<Observer>();

		public static NSNotificationCenter DefaultCenter
		{
			get { return defaultCenter; }
		}

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			Observer observer = new Observer();
			observer.Name = aName;
			observer.FromObject = fromObject;
			observer.Notify = notify;
			lock (sync)
			{
				observers.Add(observer);
			}
			return observer;
		}

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
		{
			return AddObserver(aName, notify, null);
		}

		public void RemoveObserver(NSObject observer)
		{
			lock (sync)
			{
				observers.Remove(observer as Observer);
			}
		}

		public void PostNotification(NSNotification notification)
		{
			List<Observer> targets = new List<Observer>();
			lock (sync)
			{
				foreach (Observer observer in observers)
				{
					if ((observer.Name == null || observer.Name == notification.Name)
						&& (observer.FromObject == null || ReferenceEquals(observer.FromObject, notification.Object)))
					{
						targets.Add(observer);
					}
				}
			}
			foreach (Observer observer in targets)
			{
				observer.Notify(notification);
			}
		}

		public void PostNotificationName(string aName, NSObject anObject)
		{
			PostNotification(new NSNotification(aName, anObject, null));
		}

		public void PostNotificationName(string aName, NSObject anObject, NSDictionary aUserInfo)
		{
			PostNotification(new NSNotification(aName, anObject, aUserInfo));
		}
	}
}
