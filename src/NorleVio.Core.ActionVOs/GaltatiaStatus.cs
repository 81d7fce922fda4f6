namespace NorleVio.Core.ActionVOs
{
	/// <summary>
	/// Status codes of the basket and order commands.
	/// </summary>
	public enum GaltatiaStatus
	{
		Success = 0,
		ItemsRemoved = 2245,
		CoreItemSlotExpired = 2265,
		CoreOrderSlotExpired = 2270,
		OrderNotFound = 2300,
		AmendOrderFailedasAnotherOrderAmended = 2305,
		AmendAlreadyActive = 2380
	}
}
