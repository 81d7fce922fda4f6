namespace Galtatia.iOS.Utils
{
	/// <summary>
	/// The other Galtatia apps this app opens.
	/// </summary>
	public enum EGaltatiaApps
	{
		eGaltatiaDigitalCoupon,
		eTescoiPadGroceries
	}
}
