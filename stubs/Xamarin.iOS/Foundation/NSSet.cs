// Stand-in for iOS: Foundation's set of objects (the touches of a touch event).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSSet : NSObject
	{
		readonly List<NSObject> items = new List<NSObject>();

		public NSObject AnyObject
		{
			get { return items.Count == 0 ? null : items[0]; }
		}
	}
}
