using System;
using UIKit;
using ZXing.Mobile;

namespace Grocery.Common
{
	/// <summary>
	/// A screen that scans barcodes with the camera (GroceryScanViewController): the scanner, its options, the
	/// torch, and the event a decoded barcode raises.
	/// </summary>
	public interface IScannerViewController
	{
		event Action<ZXing.Result> OnScannedResult;

		MobileBarcodeScanningOptions ScanningOptions { get; set; }

		MobileBarcodeScanner Scanner { get; set; }

		void Cancel();

		UIViewController AsViewController();

		void Torch(bool on);

		void ToggleTorch();

		bool IsTorchOn { get; }
	}
}
