/*
 * Extends the basket table source with two further item groups, unavailable items and missed
 * promotions, each read by count and index along with label sizes, and adds navigation to the rest
 * of a shelf.
 */
using System;
using NorleVio.Grocery.Entity.Tactical;
using Foundation;
using CoreGraphics;

namespace Grocery.iOS
{
    public interface IJustCheckingTableViewSourceInterface : IBasketTableViewSourceInterface
    {
        /// <summary>
        /// Repeats signatures from the base interface, which hides the inherited members; a single
        /// public method in an implementing class satisfies both.
        /// </summary>
        void AddButtonPressed(string productId);
        void RemoveButtonPressed(string productId);
        int GetUnavailableItemsCount();
        int GetPromotionMissedItemCount();
        JustCheckingProductEntity GetUnavailableItemForIndex(int index);
        JustCheckingProductEntity GetPromotionMissedItemForIndex(int index);
        CGSize GetLabelSizeForPromotionMissedItemAtIndex(int index);
        CGSize GetLabelSizeForUnavailableItemAtIndex(int index);
        void ShowRestOfShelfForItem(string productID, string shelfID, string productTitle, NSIndexPath indexPath);
        /// <summary>
        /// An overload of the base ShowOffersViewController that takes a JustCheckingProductEntity
        /// instead of a basket line item.
        /// </summary>
        void ShowOffersViewController(JustCheckingProductEntity product);
        void Scrolled(nfloat lastOffset, nfloat newOffset);
        bool ShouldShowSurcharge();
        string SurchargeHeaderText();
        void PushSurchargeInformationViewController();
    }
}
