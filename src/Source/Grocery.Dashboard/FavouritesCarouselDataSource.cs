/*
 * Supplies the favourites carousel with one view per product, reusing a recycled view when the
 * carousel passes one in. Each view is a FavouritesCarouselItemView whose image frames are set
 * here to the same current and non-current sizes that FavouritesCarouselItemView.ResetSize
 * applies. Its corner label shows the localised offer image when the product has an offer
 * promotion; otherwise it shows the new image for a new product, and it is hidden for any other
 * product.
 */
using System;
using System.Collections.Generic;
using NorleVio.Grocery.Entity.Tactical;
using Carousels;
using CoreGraphics;
using Foundation;
using UIKit;
using Grocery.iOS;

namespace Grocery.Dashboard
{
    public class FavouritesCarouselDataSource : iCarouselDataSource
    {
        /// <summary>
        /// Backing list; its Count is the carousel's item count, so it must be set before the
        /// carousel asks for items.
        /// </summary>
        List<ProductEntity> tableItems;
        const string OfferBannerImagePath = "Images/PLP/offer_label.png";
        const string NewBannerImagePath = "Images/PLP/new_label.png";
        public FavouritesCarouselDataSource(List<ProductEntity> items)
        {
            tableItems = items;
        }

        public List<ProductEntity> TableItems {
            get {
                return tableItems;
            } 
            set {
                tableItems = value;
            }   
        }

        public override nint GetNumberOfItems (iCarousel carousel)
        {
            return tableItems.Count;
        }

        public override UIView GetViewForItem(iCarousel carousel, nint index, UIView view)
        {
            // Named cell but holds the product at this index; the nint index is cast to int, so it
            // must fall within the list.
            var cell = tableItems[(int)index];

            // A null view means there is nothing to recycle, so a fresh 75 by 75 item view is
            // built. A recycled view keeps the frames, image and label state of its last product,
            // which is why every one of them is set again below on each call.
            if (view == null)
            {
                view = new FavouritesCarouselItemView();
                view.Frame = new CGRect(0, 0, 75,75);
            }


            ((FavouritesCarouselItemView)view).LoadImageForItem(cell);
            // The centred item fills the whole 75-point square; other items are inset by 5 on each
            // side to 65 points, e.g. frame (5, 5, 65, 65), and the 45-point label moves to the
            // same origin.
            if (carousel.CurrentItemIndex == index)
            {
                ((FavouritesCarouselItemView)view).productImageView.Frame = new CGRect(0, 0, 75f, 75f);
                ((FavouritesCarouselItemView)view).OfferOrNewImageView.Frame = new CGRect(0, 0, 45f, 45f);
            }
            else
            {
                
                ((FavouritesCarouselItemView)view).productImageView.Frame = new CGRect(5, 5, 65f, 65f);
                ((FavouritesCarouselItemView)view).OfferOrNewImageView.Frame = new CGRect(5, 5, 45f, 45f);
            }

            ((FavouritesCarouselItemView)view).ClipsToBounds = true;

            //now set the special offer text code here
            string offerPromo = cell.OfferPromotion;
            // If the product is on offer show an 'Offer' label
            if (!String.IsNullOrEmpty(offerPromo))
            {						
                ((FavouritesCarouselItemView)view).OfferOrNewImageView.Hidden = false;
                ((FavouritesCarouselItemView)view).OfferOrNewImageView.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(OfferBannerImagePath));
            }
            else
            {
                // If the product is not on offer check if its new to the range
                if (cell.IsProductNew)
                {	
                    ((FavouritesCarouselItemView)view).OfferOrNewImageView.Hidden = false;
                    ((FavouritesCarouselItemView)view).OfferOrNewImageView.Image = UIImage.FromBundle(NewBannerImagePath);
                }                     
                else
                {	
                    ((FavouritesCarouselItemView)view).OfferOrNewImageView.Hidden = true;
                }
            }
            // A product with both an offer and the new flag shows only the offer label, because
            // the new check runs only when the promotion text is empty.
            return view;
        }

    }
}
