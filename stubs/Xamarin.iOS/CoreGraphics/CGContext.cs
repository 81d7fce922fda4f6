// Stand-in for iOS: CoreGraphics' drawing contexts. Their calls are accepted; nothing is drawn.
using System;

namespace CoreGraphics
{
	public enum CGBlendMode
	{
		Normal,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		SoftLight,
		HardLight,
		Difference,
		Exclusion,
		Hue,
		Saturation,
		Color,
		Luminosity,
		Clear,
		Copy
	}

	public class CGContext : IDisposable
	{
		public void SetBlendMode(CGBlendMode mode)
		{
		}

		public void TranslateCTM(nfloat tx, nfloat ty)
		{
		}

		public void ScaleCTM(nfloat sx, nfloat sy)
		{
		}

		public void DrawImage(CGRect rect, CGImage image)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	/// <summary>A context over the caller's bytes; as nothing is drawn, the bytes stay as they were.</summary>
	public class CGBitmapContext : CGContext
	{
		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
		{
		}
	}

	public class CGPath : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
