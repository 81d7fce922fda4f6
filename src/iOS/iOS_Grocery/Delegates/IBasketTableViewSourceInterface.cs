/*
 * Lets a basket table source read line items by index along with the item count, and pass user
 * actions back: add and remove by product id, product detail, substitution, picker-note and offers
 * pop-ups, scrolling, and the surcharge header.
 */
using System;

using CoreGraphics;

using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
    public interface IBasketTableViewSourceInterface
    {
        void AddButtonPressed(string productId);
        void RemoveButtonPressed(string productId);
        int GetBasketItemsCount();
        bool IsBasketItemsProductsDownloaded();
        BasketLineItemEntity GetBasketItemForIndex(int index);
        void ShowProductDetailForIndex(int index);
        /// <summary>
        /// Receives both the previous and the new scroll offset as nfloat.
        /// </summary>
        void Scrolled(nfloat lastOffset, nfloat newOffset);
        CGSize GetLabelSizeForBasketItemMessageAtIndex(int index);
        bool IsMessageNotExistAtIndex(int index);

        void ShowSubstitutionPopUP(BasketLineItemEntity product, CGRect position, int index);
        void ShowOffersViewController(BasketLineItemEntity product);
        void ShowPickerNotePopUP(BasketLineItemEntity product, CGRect position, int index);
        bool ShouldShowSurcharge();
        string SurchargeHeaderText();
        void PushSurchargeInformationViewController();
    }
}
