// Stand-in for iOS: Foundation's set of objects (the touches of a touch event).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSSet : NSObject
	{
		readonly List<NSObject> items = new List<NSObject>();

		public NSSet()
		{
		}

		public NSSet(params NSObject[] objs)
		{
			foreach (NSObject obj in objs)
			{
				if (!items.Contains(obj))
				{
					items.Add(obj);
				}
			}
		}

		public NSObject AnyObject
		{
			get { return items.Count == 0 ? null : items[0]; }
		}

		public nuint Count
		{
			get { return (nuint)items.Count; }
		}

		public T[] ToArray<T>() where T : NSObject
		{
			return items.OfType<T>().ToArray();
		}
	}
}
