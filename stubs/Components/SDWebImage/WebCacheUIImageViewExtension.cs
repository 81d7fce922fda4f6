// Stand-in for the SDWebImage binding: there is no image server, so the view gets a blank image (the placeholder or a new UIImage) and the completion is called with it.
using System;
using Foundation;
using UIKit;

namespace SDWebImage
{
	public enum SDImageCacheType
	{
		None
	}

	[Flags]
	public enum SDWebImageOptions
	{
		ProgressiveDownload = 1 << 3
	}

	public delegate void SDWebImageCompletionHandler(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl);

	public delegate void SDWebImageDownloaderProgressHandler(nint receivedSize, nint expectedSize);

	public static class WebCacheUIImageViewExtension
	{
		public static void SetImage(this UIImageView imageView, NSUrl url)
		{
			SetImage(imageView, url, null, 0, null, null);
		}

		public static void SetImage(this UIImageView imageView, NSUrl url, SDWebImageCompletionHandler completedHandler)
		{
			SetImage(imageView, url, null, 0, null, completedHandler);
		}

		public static void SetImage(this UIImageView imageView, NSUrl url, UIImage placeholder, SDWebImageOptions options,
			SDWebImageDownloaderProgressHandler handleProgress, SDWebImageCompletionHandler completed)
		{
			UIImage image = placeholder ?? new UIImage();
			imageView.Image = image;
			if (completed != null)
			{
				completed(image, null, SDImageCacheType.None, url);
			}
		}
	}
}
