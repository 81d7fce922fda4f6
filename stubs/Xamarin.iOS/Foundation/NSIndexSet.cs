// Stand-in for iOS: Foundation's set of indexes (the sections a table view reloads).
using System;
using System.Collections.Generic;

namespace Foundation
{
	public class NSIndexSet : NSObject
	{
		readonly SortedSet<nuint> indexes = new SortedSet<nuint>();

		public NSIndexSet(nuint index)
		{
			indexes.Add(index);
		}

		public bool Contains(nuint index)
		{
			return indexes.Contains(index);
		}

		public static NSIndexSet FromIndex(nint index)
		{
			return new NSIndexSet((nuint)index);
		}
	}
}
