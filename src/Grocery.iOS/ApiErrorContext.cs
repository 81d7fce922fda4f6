/*
 * Names the back-end command that an error alert is about, one member per command. The members
 * have no explicit values, so each takes its position in the list, counting from zero. Adding or
 * reordering members shifts the numbers of every member after it.
 */
namespace Grocery.iOS
{
	/// <summary>
	/// The command an error alert is about.
	/// </summary>
	public enum ApiErrorContext
	{
		/// <summary>
		/// The enum's numbering starts here at 0. Any stored or compared numeric value depends on
		/// this exact alphabetical order.
		/// </summary>
		AddNewDeliveryAddress,
		AddProfile,
		AmendOrder,
		CancelAmendOrder,
		CancelOrder,
		ChangeBasket,
		ChangeDeliveryAddress,
		ChooseCollectionSlot,
		ChooseDeliverySlot,
		ClubcardPoints,
		DefaultDeliveryAddress,
		GetChosenSlotInfo,
		GetCollectionPointAddress,
		GetOrderDetails,
		JustChecking,
		ListAddressesByPostCode,
		ListCollectionPoints,
		ListCollectionSlots,
		ListDeliveryAddresses,
		ListDeliverySlots,
		ListFavourites,
		ListPendingOrders,
		ListProductByCategory,
		ListProductCategories,
		ListProductCategories_Anonymous,
		ListProductsByCategory_Anonymous,
		ListProductsByOfferID,
		ListProductsByspecialOffer,
		ListUsuals,
		Login,
		MissedOffers,
		ProductSearch,
		ProductSearch_Anonymous,
		ReadyForCheckout,
		Register,
		RestOfShelf,
		SaveAmendOrder
	}
}
