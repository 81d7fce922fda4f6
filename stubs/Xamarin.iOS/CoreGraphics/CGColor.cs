// Stand-in for iOS: CoreGraphics' colour and colour space (the components are kept; nothing is drawn).
using System;

namespace CoreGraphics
{
	public class CGColorSpace : IDisposable
	{
		public static CGColorSpace CreateDeviceRGB()
		{
			return new CGColorSpace();
		}

		public void Dispose()
		{
		}
	}

	public class CGColor : IDisposable
	{
		readonly nfloat[] components;

		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			components = new nfloat[] { red, green, blue, alpha };
		}

		/// <summary>
		/// Compares only the four stored components, where iOS also compares the colour spaces of
		/// the two colours.
		/// </summary>
		public static bool operator ==(CGColor a, CGColor b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null) || a.components.Length != b.components.Length)
			{
				return false;
			}
			for (int i = 0; i < a.components.Length; i++)
			{
				if (a.components[i] != b.components[i])
				{
					return false;
				}
			}
			return true;
		}

		public static bool operator !=(CGColor a, CGColor b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj as CGColor;
		}

		public override int GetHashCode()
		{
			int hash = 17;
			foreach (nfloat c in components)
			{
				hash = hash * 31 + c.GetHashCode();
			}
			return hash;
		}

		public void Dispose()
		{
		}
	}
}
