// Stand-in for iOS: CoreGraphics' points, sizes and rectangles.
using System;

namespace CoreGraphics
{
	public struct CGPoint : IEquatable<CGPoint>
	{
		public nfloat X;
		public nfloat Y;

		public static readonly CGPoint Empty = new CGPoint(0, 0);

		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(float x, float y) { X = x; Y = y; }

		public static bool operator ==(CGPoint a, CGPoint b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(CGPoint a, CGPoint b) { return !(a == b); }
		public bool Equals(CGPoint other) { return this == other; }
		public override bool Equals(object obj) { return obj is CGPoint && this == (CGPoint)obj; }
		public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
		public override string ToString() { return String.Format("{{X={0}, Y={1}}}", X, Y); }
	}

	public struct CGSize : IEquatable<CGSize>
	{
		public nfloat Width;
		public nfloat Height;

		public static readonly CGSize Empty = new CGSize(0, 0);

		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public CGSize(float width, float height) { Width = width; Height = height; }

		public static explicit operator CGSize(System.Drawing.SizeF size) { return new CGSize(size.Width, size.Height); }

		public static bool operator ==(CGSize a, CGSize b) { return a.Width == b.Width && a.Height == b.Height; }
		public static bool operator !=(CGSize a, CGSize b) { return !(a == b); }
		public bool Equals(CGSize other) { return this == other; }
		public override bool Equals(object obj) { return obj is CGSize && this == (CGSize)obj; }
		public override int GetHashCode() { return Width.GetHashCode() ^ Height.GetHashCode(); }
		public override string ToString() { return String.Format("{{Width={0}, Height={1}}}", Width, Height); }
	}

	public struct CGRect : IEquatable<CGRect>
	{
		public nfloat X;
		public nfloat Y;
		public nfloat Width;
		public nfloat Height;

		public static readonly CGRect Empty = new CGRect(0, 0, 0, 0);

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { X = x; Y = y; Width = width; Height = height; }
		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(float x, float y, float width, float height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(int x, int y, int width, int height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(CGPoint location, CGSize size) : this(location.X, location.Y, size.Width, size.Height) { }

		public CGPoint Location
		{
			get { return new CGPoint(X, Y); }
			set { X = value.X; Y = value.Y; }
		}

		public CGSize Size
		{
			get { return new CGSize(Width, Height); }
			set { Width = value.Width; Height = value.Height; }
		}

		public nfloat Left { get { return X; } }
		public nfloat Top { get { return Y; } }
		public nfloat Right { get { return X + Width; } }
		public nfloat Bottom { get { return Y + Height; } }
		public bool IsEmpty { get { return Width <= 0 || Height <= 0; } }

		public nfloat GetMidX() { return X + Width / 2; }
		public nfloat GetMidY() { return Y + Height / 2; }

		public bool Contains(CGPoint point)
		{
			return point.X >= Left && point.X < Right && point.Y >= Top && point.Y < Bottom;
		}

		public bool IntersectsWith(CGRect other)
		{
			return other.Left < Right && Left < other.Right && other.Top < Bottom && Top < other.Bottom;
		}

		public void Inflate(nfloat width, nfloat height)
		{
			X -= width;
			Y -= height;
			Width += 2 * width;
			Height += 2 * height;
		}

		public void Inflate(CGSize size)
		{
			Inflate(size.Width, size.Height);
		}

		public static implicit operator CGRect(System.Drawing.RectangleF rect) { return new CGRect(rect.X, rect.Y, rect.Width, rect.Height); }

		public static bool operator ==(CGRect a, CGRect b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
		public static bool operator !=(CGRect a, CGRect b) { return !(a == b); }
		public bool Equals(CGRect other) { return this == other; }
		public override bool Equals(object obj) { return obj is CGRect && this == (CGRect)obj; }
		public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode(); }
		public override string ToString() { return String.Format("{{X={0},Y={1},Width={2},Height={3}}}", X, Y, Width, Height); }
	}
}
