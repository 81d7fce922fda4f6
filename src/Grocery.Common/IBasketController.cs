using System;
using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	//Where the basket (or its line items) is with its last command
	public enum BasketUpdateStatus
	{
		Idle,
		Updating,
		Error
	}

	//Callback when the basket is initialised, reset or starts updating
	public delegate void BasketHandler();

	//Callback when a basket command has answered
	public delegate void BasketUpdateHandler(ActionResponse response);

	//Callback when the line of a product is updating / updated
	public delegate void BasketItemUpdatedHandler(String productId);

	//Callback when the line at an index is updating / updated / added / removed
	public delegate void BasketItemUpdateHandler(int index);

	//Callback when the basket could not take the quantity asked for one product (its name, the quantity asked, the quantity now)
	public delegate void ChangeBasketItemFailedHandler(String productName, int requestedQuantity, int currentQuantity);

	//Callback when the basket could not take the quantities asked for several products
	public delegate void ChangeBasketMultipleFailedHandler(int failedCount);

	public interface IBasketController
	{
		//The basket's totals and its lines
		BasketEntity Basket();
		IEnumerable<BasketLineItemEntity> BasketItems();
		int TotalClubcardPoints();
		float MultiBuySavings();
		BasketUpdateStatus BasketStatus();

		//Basket events
		event BasketHandler BasketReset;
		event BasketHandler BasketUpdating;
		event BasketUpdateHandler BasketUpdated;
		event BasketUpdateHandler BasketItemsUpdated;
		event BasketItemUpdatedHandler BasketItemUpdating;
		event BasketItemUpdatedHandler BasketItemUpdated;
		event BasketUpdateHandler BasketItemUpdatedError;
		event BasketItemUpdateHandler BasketItemUpdatingWithIndex;
		event BasketItemUpdateHandler BasketItemUpdatedWithIndex;
		event BasketItemUpdateHandler BasketItemAddedWithIndex;
		event BasketItemUpdateHandler BasketItemRemovedWithIndex;
		event ChangeBasketItemFailedHandler ChangeBasketItemFailed;
		event ChangeBasketMultipleFailedHandler ChangeBasketMultipleFailed;

		//Refresh the basket totals / the basket lines from the server
		int RefreshBasket();
		int RefreshBasketItems();

		//Change the basket
		void AddToBasket(ProductEntity product);
		void AddToBasket(ProductEntity product, float catchWeight);
		void RemoveFromBasket(ProductEntity product);
		void RemoveFromBasket(ProductEntity product, float catchWeight);
		void AddToBasketWithBasketItemIndex(int index);
		void RemoveFromBasketWithBasketItemIndex(int index);
		void RemoveEntirelyFromBasket(string productId);
		int ChangeBasketWithMultiAdd(List<ProductEntity> products);
		void EmptyBasket();
		void SubstituteAll(BasketSubstitutionOption substituteOption);
		void Substitute(String baseProductID, String productID, SubstitutionOption substitutionOption, string noteText);
		void PickerNote(String baseProductID, String productID, string noteText, SubstitutionOption substitutionOption, string substitutionNote);

		//The lines and the pending changes of one product
		int IndexOfBasketItemWithProductId(String productId);
		int BasketQuantityForProductWithId(String productId);
		bool IsBasketItemUpdatingWithId(String productId);
		int BasketItemUpdateQuantityWithId(String productId);
		float CatchWeightForProductWithId(String productId);
		bool BasketItemsAreUpdating(out int totalQuantity);
		ProductEntity CreateProductFromBasketItem(BasketLineItemEntity basketItem);
	}
}
