// Stand-in for iOS: Foundation's immutable array of objects (also what nib loading returns).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSArray : NSObject
	{
		readonly NSObject[] items;

		public NSArray()
		{
			items = new NSObject[0];
		}

		internal NSArray(IEnumerable<NSObject> items)
		{
			this.items = items.ToArray();
			foreach (NSObject item in this.items)
			{
				ObjCRuntime.Runtime.Register(item);
			}
		}

		#region Factories

		public static NSArray FromObjects(params NSObject[] items)
		{
			return new NSArray(items);
		}

		public static NSArray FromNSObjects(params NSObject[] items)
		{
			return new NSArray(items);
		}

		#endregion

		public nuint Count
		{
			get { return (nuint)items.Length; }
		}

		/// <summary>The handle of the object at the index (Runtime.GetNSObject gives the object back).</summary>
		public IntPtr ValueAt(nuint idx)
		{
			NSObject item = items[(int)idx];
			return item == null ? IntPtr.Zero : item.Handle;
		}

		public T GetItem<T>(nuint index) where T : NSObject
		{
			return items[(int)index] as T;
		}
	}
}
