namespace Galtatia.Common.Barcode
{
	/// <summary>
	/// The symbologies the app draws barcodes in.
	/// </summary>
	public enum BarcodeType
	{
		CODE128
	}
}
