// Stand-in for iOS: Objective-C selectors, resolved here to the [Export]ed .NET method of that name.
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
	public class Selector
	{
		public Selector(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public static IntPtr GetHandle(string name)
		{
			return new IntPtr(name == null ? 0 : name.GetHashCode() & 0x7fffffff);
		}

		/// <summary>Calls the method of target exported under the selector's name.</summary>
		internal static void Invoke(object target, Selector selector, object argument)
		{
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.GetCustomAttributes(typeof(ExportAttribute), true).Cast<ExportAttribute>().Any(e => e.Selector == selector.Name));
			if (method == null)
			{
				return;
			}
			object[] args = method.GetParameters().Length == 0 ? new object[0] : new object[] { argument };
			method.Invoke(target, args);
		}
	}
}
