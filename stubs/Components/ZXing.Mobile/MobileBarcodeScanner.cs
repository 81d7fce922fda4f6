// Stand-in for ZXing.Net.Mobile: the scanner object the app creates (its camera screen is the app's own GroceryScanViewController).
using System;

namespace ZXing.Mobile
{
	public class MobileBarcodeScanner
	{
	}

	public class MobileBarcodeScanningOptions
	{
		public static MobileBarcodeScanningOptions Default
		{
			get { return new MobileBarcodeScanningOptions(); }
		}
	}
}
