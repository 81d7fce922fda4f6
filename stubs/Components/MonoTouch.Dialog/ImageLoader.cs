// Stand-in for MonoTouch.Dialog's image loader: there is no image server, so a requested image is a blank one, at once.
using System;
using UIKit;

namespace MonoTouch.Dialog.Utilities
{
	public interface IImageUpdated
	{
	}

	public static class ImageLoader
	{
		public static UIImage DefaultRequestImage(Uri uri, IImageUpdated notify)
		{
			return new UIImage();
		}
	}
}
