// Stand-in for iOS: the Objective-C runtime's map from native handles to managed objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using Foundation;

namespace ObjCRuntime
{
	public static class Runtime
	{
		static readonly object sync = new object();
		static readonly Dictionary<IntPtr, WeakReference<NSObject>> objects = new Dictionary<IntPtr, WeakReference<NSObject>>();

		/// <summary>Keeps a weak link from the object's handle to the object, so GetNSObject finds it.</summary>
		internal static void Register(NSObject obj)
		{
			if (obj == null || obj.Handle == IntPtr.Zero)
			{
				return;
			}
			lock (sync)
			{
				objects[obj.Handle] = new WeakReference<NSObject>(obj);
			}
		}

		public static NSObject GetNSObject(IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			lock (sync)
			{
				WeakReference<NSObject> reference;
				NSObject obj;
				if (objects.TryGetValue(ptr, out reference) && reference.TryGetTarget(out obj))
				{
					return obj;
				}
				return null;
			}
		}
	}

	/// <summary>Answers DllImports of the Objective-C runtime library with the native stand-in
	/// (libobjc_stub.so, built from Native/objc.c and shipped beside this assembly).</summary>
	static class NativeStandIn
	{
		const string ObjcLibrary = "/usr/lib/libobjc.dylib";
		const string StubLibrary = "libobjc_stub.so";

		[ModuleInitializer]
		internal static void Install()
		{
			AssemblyLoadContext.GetLoadContext(typeof(Runtime).Assembly).ResolvingUnmanagedDll += Resolve;
		}

		static IntPtr Resolve(Assembly assembly, string libraryName)
		{
			if (libraryName != ObjcLibrary)
			{
				return IntPtr.Zero;
			}
			IntPtr handle;
			string folder = Path.GetDirectoryName(typeof(NativeStandIn).Assembly.Location);
			if (!String.IsNullOrEmpty(folder) && NativeLibrary.TryLoad(Path.Combine(folder, StubLibrary), out handle))
			{
				return handle;
			}
			return NativeLibrary.TryLoad(Path.Combine(AppContext.BaseDirectory, StubLibrary), out handle) ? handle : IntPtr.Zero;
		}
	}
}
