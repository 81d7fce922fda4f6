// Stand-in for iOS: CoreGraphics' bitmap image: only its size is kept (there are no pixels).
using System;

namespace CoreGraphics
{
	[Flags]
	public enum CGBitmapFlags : uint
	{
		PremultipliedLast = 1,
		ByteOrder32Big = 4 << 12
	}

	public class CGImage : IDisposable
	{
		readonly nint width;
		readonly nint height;

		/// <summary>A blank image of the given size in pixels (what the stand-in's images hold).</summary>
		public CGImage(nint width, nint height)
		{
			this.width = width;
			this.height = height;
		}

		public nint Width
		{
			get { return width; }
		}

		public nint Height
		{
			get { return height; }
		}

		public CGImage WithImageInRect(CGRect rect)
		{
			CGRect bounds = new CGRect(0, 0, (nfloat)(long)width, (nfloat)(long)height);
			nfloat left = rect.X > bounds.X ? rect.X : bounds.X;
			nfloat top = rect.Y > bounds.Y ? rect.Y : bounds.Y;
			nfloat right = rect.Right < bounds.Right ? rect.Right : bounds.Right;
			nfloat bottom = rect.Bottom < bounds.Bottom ? rect.Bottom : bounds.Bottom;
			if (right <= left || bottom <= top)
			{
				return null;
			}
			return new CGImage((nint)(long)(right - left), (nint)(long)(bottom - top));
		}

		public void Dispose()
		{
		}
	}
}
