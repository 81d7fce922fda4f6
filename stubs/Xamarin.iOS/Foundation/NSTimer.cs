// Stand-in for iOS: timers that fire on the main loop.
using System;
using System.Threading;

namespace Foundation
{
	public class NSTimer : NSObject
	{
		readonly Action<NSTimer> handler;
		readonly bool repeats;
		readonly TimeSpan interval;
		Timer timer;

		NSTimer(TimeSpan interval, bool repeats, Action<NSTimer> handler)
		{
			// Intervals under 1 ms become 1 ms here, whereas Foundation uses 0.1 ms for intervals
			// that are not positive.
			this.interval = interval < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : interval;
			this.repeats = repeats;
			this.handler = handler;
			timer = new Timer(_ => NSRunLoop.Main.Enqueue(Fire), null, this.interval, repeats ? this.interval : Timeout.InfiniteTimeSpan);
		}

		void Fire()
		{
			if (timer == null)
			{
				return;
			}
			if (!repeats)
			{
				Invalidate();
			}
			handler(this);
		}

		public static NSTimer CreateScheduledTimer(TimeSpan when, Action<NSTimer> action)
		{
			return new NSTimer(when, false, action);
		}

		public static NSTimer CreateRepeatingScheduledTimer(double seconds, Action<NSTimer> action)
		{
			return new NSTimer(TimeSpan.FromSeconds(seconds), true, action);
		}

		public void Invalidate()
		{
			Timer t = timer;
			timer = null;
			if (t != null)
			{
				t.Dispose();
			}
		}

		protected override void Dispose(bool disposing)
		{
			Invalidate();
			base.Dispose(disposing);
		}
	}
}
