// Stand-in for iOS: the main run loop. UIApplication.Main runs it on the calling thread; every UI call and
// every reply the app handles goes through it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Foundation
{
	public enum NSRunLoopMode
	{
		Default
	}

	public class NSRunLoop : NSObject
	{
		static NSRunLoop main = new NSRunLoop();

		readonly object sync = new object();
		readonly Queue<Action> queue = new Queue<Action>();
		int mainThreadId = -1;
		bool running;
		bool ended;

		public static NSRunLoop Main
		{
			get { return main; }
		}

		public bool IsMainThread
		{
			get { return mainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == mainThreadId; }
		}

		public bool IsRunning
		{
			get { return running; }
		}

		public void AddTimer(NSTimer timer, NSRunLoopMode mode)
		{
		}

		/// <summary>Runs the loop on the calling thread until Stop is called.</summary>
		public void Run()
		{
			lock (sync)
			{
				mainThreadId = Thread.CurrentThread.ManagedThreadId;
				running = true;
			}
			while (true)
			{
				Action next;
				lock (sync)
				{
					while (running && queue.Count == 0)
					{
						Monitor.Wait(sync);
					}
					if (!running)
					{
						break;
					}
					next = queue.Dequeue();
				}
				RunAction(next);
			}
			lock (sync)
			{
				// The app has ended: what is posted to it from now on is dropped, as on iOS.
				ended = true;
				queue.Clear();
			}
		}

		public void Stop()
		{
			lock (sync)
			{
				running = false;
				Monitor.PulseAll(sync);
			}
		}

		static void RunAction(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(String.Format("Unhandled exception on the main loop: {0}", ex));
			}
		}

		internal void Enqueue(Action action)
		{
			lock (sync)
			{
				if (ended)
				{
					return;
				}
				queue.Enqueue(action);
				Monitor.PulseAll(sync);
			}
		}

		internal void BeginInvoke(Action action)
		{
			if (IsMainThread)
			{
				action();
			}
			else
			{
				Enqueue(action);
			}
		}

		internal void Invoke(Action action)
		{
			if (IsMainThread)
			{
				action();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim(false))
			{
				Enqueue(() =>
				{
					try
					{
						action();
					}
					catch (Exception ex)
					{
						error = ex;
					}
					finally
					{
						done.Set();
					}
				});
				while (!done.Wait(100))
				{
					lock (sync)
					{
						if (ended)
						{
							return;
						}
					}
				}
			}
			if (error != null)
			{
				throw new AggregateException(error);
			}
		}

		/// <summary>Posts the action to the loop after the delay, in seconds.</summary>
		internal void Post(Action action, double delay)
		{
			if (delay <= 0)
			{
				Enqueue(action);
				return;
			}
			Timer timer = null;
			timer = new Timer(_ =>
			{
				timer.Dispose();
				Enqueue(action);
			}, null, Timeout.Infinite, Timeout.Infinite);
			timer.Change(TimeSpan.FromSeconds(delay), Timeout.InfiniteTimeSpan);
		}
	}
}
