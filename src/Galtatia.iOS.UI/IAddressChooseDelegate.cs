namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Told by the address list when the user has picked an address.
	/// </summary>
	public interface IAddressChooseDelegate
	{
		void AddressSelected();
	}
}
