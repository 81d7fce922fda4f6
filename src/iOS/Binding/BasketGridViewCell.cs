using System;
using System.Linq;

using Foundation;
using UIKit;
using CoreGraphics;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;
using Galtatia.Common;
using Galtatia.iOS.UI;
using SDWebImage;

namespace Grocery.iOS
{
    [Register("BasketGridViewCell")]
    public partial class BasketGridViewCell : UICollectionViewCell
    {
        /// <summary>
        /// Nib and Key share the cell's registered name. The collection view registers and dequeues
        /// this cell with these values.
        /// </summary>
        public static readonly UINib Nib = UINib.FromName("BasketGridViewCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("BasketGridViewCell");

        // Strings
        private const string NoImage = "noimage";

        /// <summary>
        /// Guards the one-time layout edits in Initialise. Initialise runs again each time the cell
        /// is repopulated, and the frame changes must not be reapplied.
        /// </summary>
        private bool isInitialized = false;

        // Main collectionviewcell background image
        private UIImageView backgroundImageView = new UIImageView();

        // White shaded Background image
        private UIImage panelWhiteStretchableImage = UIImage.FromBundle("Images/Basket/panel_white_stretchable.png").CreateResizableImage(new UIEdgeInsets(2, 2, 2, 2));

        // Grey shaded Background image - used when things are unavailable
        private UIImage panelGrayStretchableImage = UIImage.FromBundle("Images/Basket/panel_grey_stretchable.png").CreateResizableImage(new UIEdgeInsets(2, 2, 2, 2));

        // Quantity 'bubble' image
        private UIImage basketGridCircleImage = UIImage.FromBundle("Images/Basket/basket_grid_circle.png");

        // Quantity 'bubble' image when unavailable
        private UIImage basketGridCircleGreyImage = UIImage.FromBundle("Images/Basket/basket_grid_circle_grey.png");

        // WHether or not product is available
        private bool itemAvailable = false;

        // Filled or blank image
        private UIImage productImage = null;

        // Product image path 
        private string itemImagePath = null;

        //Tempstore to show activity indicator while Image is being Fetched
        GaltatiaActivityView groceryActivity;

        #region Constructors

        public BasketGridViewCell(IntPtr handle) : base(handle)
        {
        }

        public static BasketGridViewCell Create()
        {
            // The nib's first top-level object must be this cell, or the cast throws.
            var item = (BasketGridViewCell)Nib.Instantiate(null, null)[0];

            return item;
        }

        #endregion

        // Called by the collection view delegate to populate the cell
        public void Initialise(BasketLineItemEntity item)
        {
            // cache item availability
            itemAvailable = item.IsAvailable;

            // cache the product image path
            itemImagePath = item.LargeImagePath;

            // Do initialisation once
            if (!isInitialized)
            {
                // Initialisation needed - only called once
                isInitialized = true;

                // Assigned once. Later calls only swap backgroundImageView.Image between the white
                // and grey panels.
                BackgroundView = backgroundImageView;

                holderView.Layer.CornerRadius = 1.5f;

               
                // Move the quantity bubble to the top right of the parent frame and adjust the sizes
                var thumbnailImageViewRect = thumbnailImageView.Frame;
                // CGRect is a struct, so these are copies. Edits take effect only when written
                // back to the views below.
                var holderViewRect = holderView.Frame;
                var quantityImageRect = quantityImageView.Frame;

                // Make frames slightly narrower
                thumbnailImageViewRect.Width = 98;

                // Fixed sizes in points. They overwrite whatever the nib laid out.
                holderViewRect.Width = 99f;
                holderViewRect.Height = 99f;

                quantityImageRect.X = 65f;
                quantityImageRect.Y = 65f;

                // Write the frames back before the labels are centred below, because the centring
                // reads the updated quantityImageView.Center.
                quantityImageView.Frame = quantityImageRect;
                thumbnailImageView.Frame = thumbnailImageViewRect;
                holderView.Frame = holderViewRect;

                // Center the quantity and unavailable UILabels in the respective quantityImageView and cell
                quantityLabel.Center = quantityImageView.Center;
                unavaiableText.Center = backgroundImageView.Center;

                // Set up the unavailable overlay label
                unavaiableText.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Normal);
                unavaiableText.SetTitle("Unavailable", UIControlState.Normal);
                unavaiableText.Font = UIFontExtensions.HelveticaNeueMediumFont(13);
            }

            //Initialise the pending Activity indicator which must be removed once thumbnail is loaded 
            if (groceryActivity == null)
            {
                // Created once per cell and kept hidden and stopped. It is shown only while a
                // remote image loads.
                groceryActivity = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
                groceryActivity.Frame = new CGRect(40, 40, 20, 20);
                ContentView.AddSubview(groceryActivity);
                groceryActivity.Alpha = 0;
                groceryActivity.StopAnimating();

            }

            // Common part of initialisation
            quantityLabel.TextColor = UIColorExtensions.TextWhiteColor();
            quantityLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16f);

            // get the total local quantity and see if it's something we need to show in the indicator
            int totalQuantityInBasket = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(item.ProductId);
            // Adds the quantity from a pending basket update to the stored basket quantity. For
            // example, 2 in the basket plus 1 pending shows 3.
            totalQuantityInBasket += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(item.ProductId);

            // Despite the name, true hides the bubble. A total of 0 or 1 shows no bubble; 2 or
            // more shows the count.
            bool showQuantity = totalQuantityInBasket <= 1;
            quantityImageView.Hidden = showQuantity;
            quantityLabel.Hidden = showQuantity;

            // Set even when hidden, so the label never keeps a previous product's count.
            quantityLabel.Text = totalQuantityInBasket.ToString();

            // We don't need to modify the product thumbnail image as this is handled in the basket filter event also in the 
            // UpdatedImage event

            if (itemAvailable)
            {
                // Both branches set every image, because the cell may still show the previous
                // product's state.
                unavaiableText.Hidden = true;
                quantityImageView.Image = basketGridCircleImage;
                backgroundImageView.Image = panelWhiteStretchableImage;
            }
            else
            {
                unavaiableText.Hidden = false;
                quantityImageView.Image = basketGridCircleGreyImage;
                backgroundImageView.Image = panelGrayStretchableImage;
            }

            // Load the image into the image view
            // If we haven't got any associated large image load up the unvailable product image

            if (!String.IsNullOrEmpty(item.LargeImagePath) && !item.LargeImagePath.Contains(NoImage))
            {
				// Shown for the remote fetch. HandleSDWebImageCompletionHandler hides it whether
				// the load succeeds or fails.
				groceryActivity.Alpha = 1;
                groceryActivity.StartAnimating();
                thumbnailImageView.SetImage(new NSUrl(item.LargeImagePath), HandleSDWebImageCompletionHandler);
            }
            else
            {
                // An empty path, or one containing "noimage", uses the bundled placeholder with no
                // network request.
                thumbnailImageView.Image = UIImage.FromBundle("Images/Basket/image_unavailable_grid.png");
                groceryActivity.Alpha = 0;
            }

            // Reapplied on every populate.
            AddAccessibilityIDs();
        }
		/// <summary>
		/// Hides the indicator on the main thread, because the download callback may arrive on
		/// another thread.
		/// </summary>
		private void HandleSDWebImageCompletionHandler(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if (groceryActivity != null)
			{
				InvokeOnMainThread(() =>
					{
						groceryActivity.Alpha = 0;
						groceryActivity.StopAnimating();
					});
			}

		}

		private void HandleSDWebImageDownloaderProgressHandler (Int32 receivedSize, Int32 expectedSize)
		{
			// the receivedSize and expectedSize are intended to be used to update the ActivityIndicator

			// to be called from the main thread 
			if (groceryActivity != null)
			{
				// UIKit changes are marshalled to the main thread.
				InvokeOnMainThread(() =>
					{
						groceryActivity.Alpha = 1;
						groceryActivity.StartAnimating();
					});
			}
		}



        /// <summary>
        /// Set the accessibilty ids for the cell, for the purpose of core automated testing
        /// </summary>
        private void AddAccessibilityIDs()
        {
            // Automated tests find the thumbnail by this id, so changing it breaks that lookup.
            thumbnailImageView.SetAccessibilityId("pro_img");
        }

        /// <summary>
        /// Updates the product image
        /// </summary>
        /// <param name="uri">Uri of the loaded product image.</param>
        public void UpdatedImage(Uri uri)
        {
            // For some reason after refresh of content the Uri doesn't come back with the same case when
            // encoded, I think this could be an edge case which may not need to be resolved
            // As long as we are careful with case sensitivity in unit tests

            if (itemImagePath == null || uri == null)
            {
                // Nothing to match against before Initialise has cached a path, or without a uri.
                return;
            }

            // Strips the image host prefix so the rest can be compared with uri.AbsolutePath. The
            // comparison is exact and case-sensitive.
            string comparableItemImagePath = itemImagePath.Replace("http://img.galtatia.com", String.Empty);

            // Only the cell showing this image reacts. Every other cell ignores the event.
            if (comparableItemImagePath == uri.AbsolutePath)
            {
                groceryActivity.StopAnimating();
                groceryActivity.Alpha = 0;
                try
                {
                    productImage = MonoTouch.Dialog.Utilities.ImageLoader.DefaultRequestImage(uri, null);
                }
                catch (Exception)
                {
                    // This exception happens when the image is not in the global cache
                    productImage = null;
                }

                // Falls back to the small placeholder both when the loader returns null and when
                // it throws.
                if (productImage == null)
                {
                    thumbnailImageView.Image = UIImage.FromBundle("Images/PLP/image_unvailable_thumbnail_small.png");

                }
                else
                {
                    if (!itemAvailable)
                    {
                        // Unavailable products are dimmed and greyscaled. Alpha is reset to 1 in
                        // the other branch because the cell is reused.
                        thumbnailImageView.Alpha = 0.3f;
                        thumbnailImageView.Image = productImage.ConvertGreyscale();
                        backgroundImageView.Image = panelGrayStretchableImage;
                    }
                    else
                    {
                        thumbnailImageView.Alpha = 1f;
                        thumbnailImageView.Image = productImage;
                        backgroundImageView.Image = panelWhiteStretchableImage;
                    }

                }
            }
        }
    }
}
