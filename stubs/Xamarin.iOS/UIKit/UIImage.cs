// Stand-in for iOS: UIKit's image (no pixels: the app's art is not shipped, so every image is blank and sized from
// its CGImage), the image context calls, and the Bezier path.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum UIImageOrientation : long
	{
		Up
	}

	[Register("UIImage", true)]
	public class UIImage : NSObject
	{
		readonly CGImage image;

		#region Constructors

		public UIImage()
		{
			image = new CGImage(0, 0);
			Scale = 1;
		}

		/// <summary>The image of that file: a blank one (the art is not shipped).</summary>
		public UIImage(string filename) : this()
		{
		}

		public UIImage(CGImage cgImage) : this(cgImage, 1, UIImageOrientation.Up)
		{
		}

		public UIImage(CGImage cgImage, nfloat scale, UIImageOrientation orientation)
		{
			image = cgImage ?? new CGImage(0, 0);
			Scale = scale;
		}

		#endregion

		#region Factories

		public static UIImage FromBundle(string name)
		{
			return new UIImage(name);
		}

		public static UIImage FromFile(string filename)
		{
			return new UIImage(filename);
		}

		public static UIImage FromImage(CGImage image)
		{
			return new UIImage(image);
		}

		public virtual UIImage CreateResizableImage(UIEdgeInsets capInsets)
		{
			return new UIImage(image, Scale, UIImageOrientation.Up);
		}

		#endregion

		#region Properties

		public virtual CGImage CGImage
		{
			get { return image; }
		}

		public virtual nfloat Scale { get; private set; }

		public virtual CGSize Size
		{
			get { return new CGSize(image.Width / Scale, image.Height / Scale); }
		}

		#endregion
	}

	/// <summary>The image context calls: a context that draws nothing; the image taken from it is blank.</summary>
	public static class UIGraphics
	{
		[ThreadStatic]
		static CGSize? contextSize;

		[ThreadStatic]
		static CGContext context;

		public static void BeginImageContext(CGSize size)
		{
			contextSize = size;
			context = new CGContext();
		}

		public static CGContext GetCurrentContext()
		{
			return context;
		}

		public static UIImage GetImageFromCurrentImageContext()
		{
			if (contextSize == null)
			{
				return null;
			}
			CGSize size = contextSize.Value;
			return new UIImage(new CGImage((nint)(long)(double)size.Width, (nint)(long)(double)size.Height));
		}

		public static void EndImageContext()
		{
			contextSize = null;
			context = null;
		}
	}

	[Register("UIBezierPath", true)]
	public class UIBezierPath : NSObject
	{
		UIBezierPath(CGRect bounds)
		{
			Bounds = bounds;
			CGPath = new CGPath();
		}

		public static UIBezierPath FromRoundedRect(CGRect rect, nfloat cornerRadius)
		{
			return new UIBezierPath(rect);
		}

		public virtual CGRect Bounds { get; private set; }

		public virtual CGPath CGPath { get; private set; }
	}
}
