using System;

namespace NorleVio.Grocery
{
	/// <summary>
	/// How an order reaches the customer. The callers use several spellings for each kind: each spelling of
	/// a kind has the kind's value, so any two of them compare equal.
	/// </summary>
	public enum SlotType
	{
		Delivery = 0,
		HomeDelivery = Delivery,
		Home_Delivery = Delivery,
		Collection = 1,
		CollectionPoint = Collection,
		ClickAndCollect = Collection,
		CollectAndReturn = Collection
	}
}
