// Stand-in for iOS: Foundation's index path (section and row/item of a table or collection view).
using System;

namespace Foundation
{
	public class NSIndexPath : NSObject, IEquatable<NSIndexPath>
	{
		readonly int section;
		readonly int row;

		NSIndexPath(int row, int section)
		{
			this.row = row;
			this.section = section;
		}

		#region Factories

		public static NSIndexPath FromRowSection(nint row, nint section)
		{
			// Both values are cut to int here, whereas iOS keeps the full nint.
			return new NSIndexPath((int)row, (int)section);
		}

		public static NSIndexPath FromItemSection(nint item, nint section)
		{
			return new NSIndexPath((int)item, (int)section);
		}

		#endregion

		#region Properties

		/// <summary>The row (an int, as the app's code reads it).</summary>
		public int Row
		{
			get { return row; }
		}

		public int Section
		{
			get { return section; }
		}

		#endregion

		#region Equality

		public bool Equals(NSIndexPath other)
		{
			return !ReferenceEquals(other, null) && other.row == row && other.section == section;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as NSIndexPath);
		}

		public override int GetHashCode()
		{
			return (section * 397) ^ row;
		}

		public static bool operator ==(NSIndexPath a, NSIndexPath b)
		{
			if (ReferenceEquals(a, null))
			{
				return ReferenceEquals(b, null);
			}
			return a.Equals(b);
		}

		public static bool operator !=(NSIndexPath a, NSIndexPath b)
		{
			return !(a == b);
		}

		#endregion

		public override string ToString()
		{
			return String.Format("<NSIndexPath> {{length = 2, path = {0} - {1}}}", section, row);
		}
	}
}
