// Stand-in for ZXing.Net.Mobile's camera view: the camera's frame is the picture named by GROCERY_ScannerImage, decoded with ZXing.Net.
using System;
using System.Threading.Tasks;
using CoreGraphics;
using UIKit;
using ZXing;

namespace ZXing.Mobile
{
	public delegate void ScannerSetupCompleteDelegate();

	public class ZXingScannerView : UIView
	{
		bool scanning;
		int scanNumber;

		public ZXingScannerView(CGRect frame) : base(frame)
		{
		}

		public event ScannerSetupCompleteDelegate OnScannerSetupComplete;

		public bool UseCustomOverlayView { get; set; }

		public UIView CustomOverlayView { get; set; }

		#region Scanning

		/// <summary>Sets up the "camera" (adding the custom overlay), then reads its frame on a worker thread and hands a
		/// code found in it to the handler on the main loop, once. No picture or no code means no scan.</summary>
		public void StartScanning(MobileBarcodeScanningOptions options, Action<Result> scanResultHandler)
		{
			if (UseCustomOverlayView && CustomOverlayView != null && CustomOverlayView.Superview != this)
			{
				AddSubview(CustomOverlayView);
			}

			scanning = true;
			int thisScan = ++scanNumber;

			if (OnScannerSetupComplete != null)
			{
				OnScannerSetupComplete();
			}

			Task.Run(() =>
			{
				Result result = ScannerCamera.ReadFrame();
				if (result == null)
				{
					return;
				}
				BeginInvokeOnMainThread(() =>
				{
					if (scanning && thisScan == scanNumber)
					{
						scanning = false;
						scanResultHandler(result);
					}
				});
			});
		}

		public void StopScanning()
		{
			scanning = false;
		}

		#endregion

		#region Device

		/// <summary>The frame is a picture: turning the device changes nothing.</summary>
		public void DidRotate(UIInterfaceOrientation orientation)
		{
		}

		/// <summary>There is no torch.</summary>
		public bool IsTorchOn
		{
			get { return false; }
		}

		public void SetTorch(bool on)
		{
		}

		public void ToggleTorch()
		{
		}

		#endregion
	}
}
