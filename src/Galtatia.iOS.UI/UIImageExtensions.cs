using System;
using CoreGraphics;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Image helpers.
	/// </summary>
	public static class UIImageExtensions
	{
		/// <summary>
		/// A grey copy of the image, of the same size: the image drawn by its luminosity alone into an image context.
		/// </summary>
		public static UIImage ConvertGreyscale(this UIImage image)
		{
			CGRect imageRect = new CGRect(0, 0, image.Size.Width, image.Size.Height);

			UIGraphics.BeginImageContext(image.Size);
			CGContext context = UIGraphics.GetCurrentContext();
			// Core Graphics puts its origin at the bottom left. Flipping the context keeps the
			// drawn image upright.
			context.TranslateCTM(0, image.Size.Height);
			context.ScaleCTM(1, -1);
			context.SetBlendMode(CGBlendMode.Luminosity);
			context.DrawImage(imageRect, image.CGImage);
			UIImage greyscaleImage = UIGraphics.GetImageFromCurrentImageContext();
			// The context must always be ended, since it sits on UIKit's context stack.
			UIGraphics.EndImageContext();

			return greyscaleImage;
		}
	}
}
