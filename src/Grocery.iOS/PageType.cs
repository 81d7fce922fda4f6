namespace Grocery.iOS
{
	/// <summary>
	/// The kind of page analytics reports a view as.
	/// </summary>
	public enum PageType
	{
		PageTypeNil,
		PageTypeDepartment,
		PageTypeAisle,
		PageTypeShelf,
		PageTypeProduct,
		PageTypeSearchResults,
		PageTypeShoppingList,
		PageTypeCheckout
	}
}
