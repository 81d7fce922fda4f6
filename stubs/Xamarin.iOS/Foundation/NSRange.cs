// Stand-in for iOS: Foundation's range (location and length) in a string or a list.
using System;

namespace Foundation
{
	public struct NSRange : IEquatable<NSRange>
	{
		public nint Location;
		public nint Length;

		public NSRange(nint start, nint len)
		{
			Location = start;
			Length = len;
		}

		public bool Equals(NSRange other)
		{
			return Location == other.Location && Length == other.Length;
		}

		public override bool Equals(object obj)
		{
			return obj is NSRange && Equals((NSRange)obj);
		}

		public override int GetHashCode()
		{
			return Location.GetHashCode() ^ Length.GetHashCode();
		}

		public override string ToString()
		{
			return String.Format("[Location={0},Length={1}]", Location, Length);
		}
	}
}
