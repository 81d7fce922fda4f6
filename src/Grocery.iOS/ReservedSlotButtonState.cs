namespace Grocery.iOS
{
	/// <summary>
	/// Which kind of slot the customer holds, as the delivery type screen's buttons show it.
	/// </summary>
	public enum ReservedSlotButtonState
	{
		Empty,
		Delivery,
		ClickAndCollect
	}
}
