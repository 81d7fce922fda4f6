// Stand-in for iOS: Foundation's immutable array of objects (also what nib loading returns).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSArray : NSObject
	{
		readonly NSObject[] items;

		internal NSArray(IEnumerable<NSObject> items)
		{
			this.items = items.ToArray();
			foreach (NSObject item in this.items)
			{
				ObjCRuntime.Runtime.Register(item);
			}
		}

		#region Factories

		public static NSArray FromNSObjects(params NSObject[] items)
		{
			return new NSArray(items);
		}

		#endregion

		/// <summary>The handle of the object at the index (Runtime.GetNSObject gives the object back).</summary>
		public IntPtr ValueAt(nuint idx)
		{
			NSObject item = items[(int)idx];
			// Null gives IntPtr.Zero here; Xamarin stores NSNull instead.
			return item == null ? IntPtr.Zero : item.Handle;
		}
	}
}
