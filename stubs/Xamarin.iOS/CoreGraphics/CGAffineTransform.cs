// Stand-in for iOS: CoreGraphics' affine transform (the matrix is kept; nothing is drawn).
using System;

namespace CoreGraphics
{
	/// <summary>
	/// Keeps the six coefficients of a 2-D affine matrix, builds identity, rotation and scale
	/// matrices, and compares them field by field; no other operations are defined.
	/// </summary>
	public struct CGAffineTransform : IEquatable<CGAffineTransform>
	{
		public nfloat xx;
		public nfloat yx;
		public nfloat xy;
		public nfloat yy;
		public nfloat x0;
		public nfloat y0;

		public CGAffineTransform(nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
		{
			this.xx = xx;
			this.yx = yx;
			this.xy = xy;
			this.yy = yy;
			this.x0 = x0;
			this.y0 = y0;
		}

		#region Factories

		public static CGAffineTransform MakeIdentity()
		{
			return new CGAffineTransform(1, 0, 0, 1, 0, 0);
		}

		public static CGAffineTransform MakeRotation(nfloat angle)
		{
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			return new CGAffineTransform((nfloat)cos, (nfloat)sin, (nfloat)(-sin), (nfloat)cos, 0, 0);
		}

		public static CGAffineTransform MakeScale(nfloat sx, nfloat sy)
		{
			return new CGAffineTransform(sx, 0, 0, sy, 0, 0);
		}

		#endregion

		public static bool operator ==(CGAffineTransform a, CGAffineTransform b)
		{
			return a.xx == b.xx && a.yx == b.yx && a.xy == b.xy && a.yy == b.yy && a.x0 == b.x0 && a.y0 == b.y0;
		}

		public static bool operator !=(CGAffineTransform a, CGAffineTransform b)
		{
			return !(a == b);
		}

		public bool Equals(CGAffineTransform other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is CGAffineTransform && this == (CGAffineTransform)obj;
		}

		public override int GetHashCode()
		{
			return xx.GetHashCode() ^ yx.GetHashCode() ^ xy.GetHashCode() ^ yy.GetHashCode() ^ x0.GetHashCode() ^ y0.GetHashCode();
		}

		public override string ToString()
		{
			return String.Format("[{0}, {1}, {2}, {3}, {4}, {5}]", xx, yx, xy, yy, x0, y0);
		}
	}
}
