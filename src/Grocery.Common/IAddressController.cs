using Galtatia.Common.Providers;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public interface IAddressController
	{
		//The provider of the customer's default delivery address (its events, state and update)
		IEntityProvider<DefaultDeliveryAddressEntity> AddressProvider();

		//The default delivery address last read
		DefaultDeliveryAddressEntity DefaultDeliveryAddress();

		//Make the address chosen or added the default one
		void SetDefaultDeliveryAddress(string nickName, string postCode, string clickAndCollectAvailable);

		//Refresh what depends on the address (the basket) after it changed
		void ResetAppStateOnChangeAddress();
	}
}
