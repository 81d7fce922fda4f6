// Stand-in for iOS: Xamarin.iOS's native float, here always a double.
using System.Globalization;

namespace System
{
	public struct nfloat : IComparable, IComparable<nfloat>, IEquatable<nfloat>, IFormattable
	{
		readonly double v;

		public nfloat(double value)
		{
			v = value;
		}

		public nfloat(float value)
		{
			v = value;
		}

		#region Conversions

		public static implicit operator nfloat(float value) { return new nfloat(value); }
		public static explicit operator nfloat(double value) { return new nfloat(value); }
		public static implicit operator nfloat(int value) { return new nfloat(value); }
		public static implicit operator nfloat(long value) { return new nfloat(value); }
		public static implicit operator double(nfloat value) { return value.v; }
		public static explicit operator float(nfloat value) { return (float)value.v; }
		public static explicit operator int(nfloat value) { return (int)value.v; }
		public static explicit operator long(nfloat value) { return (long)value.v; }

		#endregion

		#region Operators

		public static nfloat operator +(nfloat a) { return a; }
		public static nfloat operator -(nfloat a) { return new nfloat(-a.v); }
		public static nfloat operator +(nfloat a, nfloat b) { return new nfloat(a.v + b.v); }
		public static nfloat operator -(nfloat a, nfloat b) { return new nfloat(a.v - b.v); }
		public static nfloat operator *(nfloat a, nfloat b) { return new nfloat(a.v * b.v); }
		public static nfloat operator /(nfloat a, nfloat b) { return new nfloat(a.v / b.v); }
		public static bool operator ==(nfloat a, nfloat b) { return a.v == b.v; }
		public static bool operator !=(nfloat a, nfloat b) { return a.v != b.v; }
		public static bool operator <(nfloat a, nfloat b) { return a.v < b.v; }
		public static bool operator >(nfloat a, nfloat b) { return a.v > b.v; }
		public static bool operator <=(nfloat a, nfloat b) { return a.v <= b.v; }
		public static bool operator >=(nfloat a, nfloat b) { return a.v >= b.v; }

		#endregion

		public static bool TryParse(string s, out nfloat result)
		{
			double d;
			// This stub parses with the invariant culture, whereas Xamarin's nfloat.TryParse uses
			// the current culture, as double.TryParse(string, out double) does.
			bool ok = double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
			result = new nfloat(d);
			return ok;
		}

		public int CompareTo(object obj)
		{
			// Here any value that is not an nfloat compares as 1, whereas Xamarin's nfloat, like
			// double, returns 1 only for null and throws ArgumentException for other types.
			return obj is nfloat ? v.CompareTo(((nfloat)obj).v) : 1;
		}

		public int CompareTo(nfloat other)
		{
			return v.CompareTo(other.v);
		}

		public bool Equals(nfloat other)
		{
			return v.Equals(other.v);
		}

		public override bool Equals(object obj)
		{
			return obj is nfloat && Equals((nfloat)obj);
		}

		public override int GetHashCode()
		{
			return v.GetHashCode();
		}

		public override string ToString()
		{
			return v.ToString();
		}

		public string ToString(string format)
		{
			return v.ToString(format);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return v.ToString(format, provider);
		}
	}
}
