using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public interface IBookSlotProvider : IProvider
	{
		//Initialiser to call before reserving a delivery slot of a slot type ("0" for the default type)
		void InitialiseWithDeliverySlot(Slot slot, string slotTypeId);

		//Initialiser to call before reserving a collection slot at a collection point
		void InitialiseWithCollectionSlot(Slot slot, string virtualStoreId, string postcode);
	}
}
