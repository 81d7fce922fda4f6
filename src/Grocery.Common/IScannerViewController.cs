namespace Grocery.Common
{
	/// <summary>
	/// A screen that scans barcodes with the camera (GroceryScanViewController).
	/// </summary>
	public interface IScannerViewController
	{
	}
}
