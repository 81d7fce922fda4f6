// Stand-in for iOS: Foundation's boxed number.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSNumber : NSObject
	{
		/// <summary>
		/// Every number is held as a double here, whereas NSNumber keeps the type it was made from.
		/// </summary>
		readonly double value;

		public NSNumber(double value)
		{
			this.value = value;
		}

		public static NSNumber FromDouble(double value)
		{
			return new NSNumber(value);
		}

		public override bool Equals(object obj)
		{
			NSNumber other = obj as NSNumber;
			return other != null && other.value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public override string ToString()
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
