// Stand-in for iOS: Foundation's dictionary of objects (the user info of a notification, the header fields of
// a response). Keys match by value (NSString keys by their text).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject
	{
		class KeyComparer : IEqualityComparer<NSObject>
		{
			public bool Equals(NSObject a, NSObject b)
			{
				return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals((object)b);
			}

			public int GetHashCode(NSObject obj)
			{
				return obj.GetHashCode();
			}
		}

		readonly Dictionary<NSObject, NSObject> entries = new Dictionary<NSObject, NSObject>(new KeyComparer());

		public NSDictionary()
		{
		}

		public static NSDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys)
		{
			NSDictionary dictionary = new NSDictionary();
			for (int i = 0; i < keys.Length; i++)
			{
				dictionary.entries[keys[i]] = objects[i];
			}
			return dictionary;
		}

		public NSObject ObjectForKey(NSObject key)
		{
			NSObject value;
			return entries.TryGetValue(key, out value) ? value : null;
		}

		public NSObject this[NSObject key]
		{
			get { return ObjectForKey(key); }
		}
	}
}
