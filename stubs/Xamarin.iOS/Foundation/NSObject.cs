// Stand-in for iOS: the root object of Foundation, with the calls that run work on the main loop.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Foundation
{
	public class NSObject : IDisposable, IEquatable<NSObject>
	{
		static long nextHandle = 1;
		static readonly Dictionary<IntPtr, WeakReference<NSObject>> live = new Dictionary<IntPtr, WeakReference<NSObject>>();

		IntPtr handle;

		public NSObject()
		{
			handle = new IntPtr(Interlocked.Increment(ref nextHandle));
			lock (live)
			{
				live[handle] = new WeakReference<NSObject>(this);
			}
		}

		/// <summary>A new unique handle, for an object made with its (IntPtr) constructor (as nib loading does).</summary>
		internal static IntPtr AllocHandle()
		{
			return new IntPtr(Interlocked.Increment(ref nextHandle));
		}

		public NSObject(IntPtr handle)
		{
			this.handle = handle;
		}

		public virtual IntPtr Handle
		{
			get { return handle; }
		}

		#region Main loop

		/// <summary>Runs the action on the main loop and waits for it (at once when already there).</summary>
		public void InvokeOnMainThread(Action action)
		{
			NSRunLoop.Main.Invoke(action);
		}

		/// <summary>Posts the action to the main loop (runs it at once when already there).</summary>
		public void BeginInvokeOnMainThread(Action action)
		{
			NSRunLoop.Main.BeginInvoke(action);
		}

		public virtual void PerformSelector(ObjCRuntime.Selector selector, NSObject withObject, double delay)
		{
			NSRunLoop.Main.Post(() => ObjCRuntime.Selector.Invoke(this, selector, withObject), delay);
		}

		#endregion

		public bool Equals(NSObject other)
		{
			return ReferenceEquals(this, other);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
