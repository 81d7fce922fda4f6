using System;
using Foundation;

namespace Galtatia.iOS.UI
{
	public delegate void TaskTimerHandler(object sender, EventArgs e);

	/// <summary>
	/// A one-shot timer: Start() raises TimerEvent once on the main loop after the interval; Stop() or a new
	/// Start() drops the pending one.
	/// </summary>
	public class TaskTimer : IDisposable
	{
		readonly int intervalMilliseconds;
		NSTimer timer;

		public event TaskTimerHandler TimerEvent;

		public TaskTimer(int intervalMilliseconds)
		{
			this.intervalMilliseconds = intervalMilliseconds;
		}

		public void Start()
		{
			Stop();
			timer = NSTimer.CreateScheduledTimer(TimeSpan.FromMilliseconds(intervalMilliseconds), HandleTimerFired);
		}

		public void Stop()
		{
			if (timer != null)
			{
				timer.Invalidate();
				timer = null;
			}
		}

		public void Dispose()
		{
			Stop();
		}

		void HandleTimerFired(NSTimer firedTimer)
		{
			if (firedTimer != timer)
			{
				return;
			}
			timer = null;
			if (TimerEvent != null)
			{
				TimerEvent(this, EventArgs.Empty);
			}
		}
	}
}
