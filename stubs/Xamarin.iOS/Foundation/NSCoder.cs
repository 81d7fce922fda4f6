// Stand-in for iOS: Foundation's archiver (only passed to the views' NSCoder constructors here).
using System;

namespace Foundation
{
	public class NSCoder : NSObject
	{
		public NSCoder()
		{
		}

		public NSCoder(IntPtr handle) : base(handle)
		{
		}
	}
}
