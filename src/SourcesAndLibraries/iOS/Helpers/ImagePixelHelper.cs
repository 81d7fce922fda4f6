/*
 * Returns the colour of one pixel of an image file by drawing the image into a 1×1 RGBA bitmap,
 * offset so the requested point lands on that single pixel. The point is in Core Graphics
 * coordinates, with the origin at the bottom-left.
 */
using System;
using UIKit;
using CoreGraphics;

namespace Grocery.iOS
{
	public static class ImagePixelHelper
	{
		public static UIColor PixelColourFromImageWithFilename(string filename, CGPoint pixelPoint)
		{
			UIImage image = UIImage.FromFile(filename);
			CGImage cgImage = image.CGImage;
			nfloat x = pixelPoint.X;
			nfloat y = pixelPoint.Y;
			nfloat width = image.Size.Width;
			nfloat height = image.Size.Height;		
			
			CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB();
			byte[] pixelData = new byte[4];
			// Four bytes hold one pixel, with premultiplied alpha in RGBA byte order. The colour
			// components come back already multiplied by alpha.
			var context = new CGBitmapContext(pixelData, 1, 1, 8, 4, colorSpace, CGBitmapFlags.PremultipliedLast | CGBitmapFlags.ByteOrder32Big);
			colorSpace.Dispose();

			context.SetBlendMode(CGBlendMode.Copy);
			// Shifting by the negative point moves the requested pixel to the origin, so only that
			// pixel falls inside the 1×1 bitmap.
			context.TranslateCTM(-x, -y);
			context.DrawImage(new CGRect(0,0,width,height), cgImage);
			context.Dispose();
			
			// Example: a stored byte of 255 becomes 1.0 and 128 becomes about 0.502.
			float red   = pixelData[0] / 255.0f;
			float green = pixelData[1] / 255.0f;
			float blue  = pixelData[2] / 255.0f;
			float alpha = pixelData[3] / 255.0f;
			
			return new UIColor (red, green, blue, alpha);
		}
	}
}
