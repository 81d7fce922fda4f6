/*
 * Names the screen on which an error alert appears. The members have implicit values in
 * declaration order, counting from zero, so inserting one renumbers every later member.
 */
namespace Grocery.iOS
{
	/// <summary>
	/// The screen an error alert is shown on.
	/// </summary>
	public enum ApplicationContext
	{
		/// <summary>
		/// Value 0. The members follow alphabetical order, and the numbering comes from that order
		/// alone.
		/// </summary>
		AddClubcard,
		AddNewAddress,
		AmendSaveAmend,
		Basket,
		CancelAmend,
		CheckOut,
		ChooseAddress,
		ChooseCollectionPoint,
		ChooseCollectionSlot,
		ChooseDeliverySlot,
		ChooseSlotType,
		JustChecking,
		Lastorder,
		ListFavourites,
		ListProductSearchWithManyNoResultMessage,
		ListUsuals,
		MissedOffers,
		Myorders,
		Offers,
		ProductDetails,
		ProductSearch,
		ProductSearchFiltered,
		ProductSearchWithManyNoResultMessage,
		ProductsList,
		ProductsListSortFilter,
		Register,
		RestOfShelf,
		Search,
		ShopAllGroceries,
		SignIn,
		SortFilter,
		SortFilterApplied
	}
}
