// Stand-in for iOS: AVFoundation's capture device. There is a camera stand-in here (the barcode scanners read
// their frame from a picture file) but no torch.
using System;
using Foundation;

namespace AVFoundation
{
	public enum AVCaptureTorchMode : long
	{
		Off,
		On
	}

	public static class AVMediaType
	{
		public static readonly NSString Video = new NSString("vide");
	}

	public class AVCaptureDevice : NSObject
	{
		static readonly AVCaptureDevice videoDevice = new AVCaptureDevice();

		AVCaptureDevice()
		{
		}

		public static AVCaptureDevice DefaultDeviceWithMediaType(string mediaType)
		{
			return mediaType == AVMediaType.Video ? videoDevice : null;
		}

		#region Torch (none here)

		public bool HasTorch
		{
			get { return false; }
		}

		public bool TorchAvailable
		{
			get { return false; }
		}

		/// <summary>Always Off: the stand-in has no torch to switch on.</summary>
		public AVCaptureTorchMode TorchMode
		{
			get { return AVCaptureTorchMode.Off; }
			set { }
		}

		#endregion

		#region Configuration

		public bool LockForConfiguration(out NSError error)
		{
			error = null;
			return true;
		}

		public void UnlockForConfiguration()
		{
		}

		#endregion
	}
}
