// Stand-in for iOS: Foundation's HTTP cookies and the app's shared cookie store (kept in memory).
using System;
using System.Collections.Generic;

namespace Foundation
{
	/// <summary>
	/// Only two policies exist here, so a new store accepts every cookie (Always); iOS also has
	/// OnlyFromMainDocumentDomain.
	/// </summary>
	public enum NSHttpCookieAcceptPolicy : ulong
	{
		Always,
		Never
	}

	public class NSHttpCookie : NSObject
	{
		public NSHttpCookie(string name, string value, string path = null, string domain = null)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			Name = name;
			Value = value;
			Path = path ?? "/";
			Domain = domain;
		}

		public string Name { get; private set; }
		public string Value { get; private set; }
		public string Path { get; private set; }
		public string Domain { get; private set; }

		public override string ToString()
		{
			return String.Format("<NSHTTPCookie {0}={1}; domain={2}; path={3}>", Name, Value, Domain, Path);
		}
	}

	public class NSHttpCookieStorage : NSObject
	{
		static readonly NSHttpCookieStorage sharedStorage = new NSHttpCookieStorage();

		readonly object sync = new object();
		readonly List<NSHttpCookie> cookies = new List<NSHttpCookie>();

		public static NSHttpCookieStorage SharedStorage
		{
			get { return sharedStorage; }
		}

		public NSHttpCookieAcceptPolicy AcceptPolicy { get; set; }

		public NSHttpCookie[] Cookies
		{
			get
			{
				lock (sync)
				{
					return cookies.ToArray();
				}
			}
		}

		/// <summary>Stores the cookie, in place of one with the same name, domain and path.</summary>
		public void SetCookie(NSHttpCookie cookie)
		{
			if (AcceptPolicy == NSHttpCookieAcceptPolicy.Never)
			{
				return;
			}
			lock (sync)
			{
				cookies.RemoveAll(c => SameCookie(c, cookie));
				cookies.Add(cookie);
			}
		}

		public void DeleteCookie(NSHttpCookie cookie)
		{
			lock (sync)
			{
				cookies.RemoveAll(c => SameCookie(c, cookie));
			}
		}

		static bool SameCookie(NSHttpCookie a, NSHttpCookie b)
		{
			return a.Name == b.Name && String.Equals(a.Domain, b.Domain, StringComparison.OrdinalIgnoreCase) && a.Path == b.Path;
		}
	}
}
