// Stand-in for iOS: Foundation's string object, holding a .NET string.
using System;

namespace Foundation
{
	[Flags]
	public enum NSStringDrawingOptions
	{
		UsesLineFragmentOrigin = 1,
		UsesFontLeading = 2
	}

	public class NSString : NSObject, IEquatable<NSString>
	{
		readonly string value;

		public NSString(string str)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str");
			}
			value = str;
		}

		#region Conversions

		public static implicit operator string(NSString str)
		{
			return ReferenceEquals(str, null) ? null : str.value;
		}

		public static explicit operator NSString(string str)
		{
			return str == null ? null : new NSString(str);
		}

		#endregion

		/// <summary>
		/// A range past the end throws .NET's ArgumentOutOfRangeException from Remove here, where
		/// iOS raises an Objective-C NSRangeException.
		/// </summary>
		public NSString Replace(NSRange range, NSString replacement)
		{
			string text = value.Remove((int)range.Location, (int)range.Length).Insert((int)range.Location, replacement.value);
			return new NSString(text);
		}

		#region Equality

		public bool Equals(NSString other)
		{
			return !ReferenceEquals(other, null) && String.Equals(value, other.value);
		}

		public override bool Equals(object obj)
		{
			NSString other = obj as NSString;
			if (other != null)
			{
				return Equals(other);
			}
			string text = obj as string;
			return text != null && String.Equals(value, text);
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public static bool operator ==(NSString a, NSString b)
		{
			if (ReferenceEquals(a, null))
			{
				return ReferenceEquals(b, null);
			}
			return a.Equals(b);
		}

		public static bool operator !=(NSString a, NSString b)
		{
			return !(a == b);
		}

		#endregion

		public override string ToString()
		{
			return value;
		}
	}
}
