/*
 * A 75-point carousel tile that shows one product image loaded from a URL, a spinner while the
 * image downloads, and an offer-or-new label in the top-left corner. The constructor loads the nib
 * with this view as owner, which fills the designer outlets, then adds the label and a custom
 * activity view on top. LoadImageForItem starts the download, and the completion handler hides the
 * spinner again. ResetSize switches the tile between the enlarged current layout and the inset
 * layout.
 */
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;
using Galtatia.iOS.UI;
using System.Drawing;
using NorleVio.Grocery.Entity.Tactical;
using SDWebImage;
using NorleVio.Core.Common;
using NorleVio.Core;
using Grocery.iOS;

namespace Grocery.Dashboard
{
    [Register ("FavouritesCarouselItemView")]
    public partial class FavouritesCarouselItemView : UIView
    {

        /// <summary>
        /// Created in code rather than loaded from the nib, so it is not among the outlets disposed
        /// by ReleaseDesignerOutlets.
        /// </summary>
        private UIImageView offerOrNewImageView = null;

        public UIImageView OfferOrNewImageView
        {
            get
            {
                return offerOrNewImageView;
            }
        }


        private GaltatiaActivityView activityView = null;

        #region Constructors
        
        /// <summary>
        /// Used when the runtime builds the view from a native handle; this path skips nib loading,
        /// so the label and the activity view stay null.
        /// </summary>
        public FavouritesCarouselItemView(IntPtr h) : base(h)
        {
            
        }

        public FavouritesCarouselItemView() {
            // Passing this as owner connects productImageView and imageDowloaderActivityView,
            // which the lines below rely on; the first top-level object in the nib becomes the
            // content view.
            NSArray views = NSBundle.MainBundle.LoadNib("FavouritesCarouselItemView", this, null);
            UIView view = Runtime.GetNSObject(views.ValueAt(0)) as UIView;
            view.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
            AddSubview(view);

            // Added after the nib content so it draws above the product image; it stays hidden
            // until a product is on offer or new.
            offerOrNewImageView = new UIImageView(new CGRect(5.0f, 5.0f, 45.0f, 45.0f));
            offerOrNewImageView.Hidden = true;
            AddSubview(offerOrNewImageView);


            activityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            // The nib's own indicator only supplies a position and stays hidden; the custom
            // activity view is shown and hidden by setting Alpha rather than Hidden.
            activityView.Center = imageDowloaderActivityView.Center;
            imageDowloaderActivityView.Hidden =true;                                                   
            activityView.Alpha = 0.0f;
            AddSubview(activityView);
            AddAccessibilityIDs();
        }

        public void EndItemViewWobble()
        {
            // Setting the identity transform inside an animation block animates the view back from
            // any rotation or scale that was applied to it.
            UIView.BeginAnimations ("endwobble");
            CGAffineTransform identity = CGAffineTransform.MakeIdentity ();
            Transform = identity;
            UIView.CommitAnimations ();
        }

        public void LoadImageForItem(ProductEntity item) {

            // Hidden first so that a recycled tile does not keep a spinner from an earlier
            // product.
            activityView.Alpha = 0.0f;

            try
            {
                if (!String.IsNullOrEmpty(item.LargeImagePath))
                {
                    activityView.Alpha = 1.0f;
                    activityView.StartAnimating();
                    // The completion handler stops the spinner whether or not the download
                    // succeeded.
                    productImageView.SetImage(new NSUrl(item.LargeImagePath), HandleSDWebImageCompletionHandler);
                }
                else
                {
                    // A product without an image path gets a bundled placeholder image and no
                    // spinner.
                    productImageView.Image = UIImage.FromBundle("Images/PLP/image_unvailable_thumbnail_small.png");
                }
            }
            catch (Exception ex)
            {
                // Failures, such as one raised while building the NSUrl, are logged rather than
                // thrown, which leaves the tile as it was.
                CoreContext.CoreContextManager.Logger.LogMessage(NorleVio.Core.Logger.LogTypes.Error, NorleVio.Core.Logger.LogLevels.Debug, String.Format("*** Exception in LoadImageForItem event :{0}", ex.Message));
            }
        }


        private void HandleSDWebImageCompletionHandler(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
        {
            if (activityView != null)
            {
                // Marshalled so that the spinner is only touched on the main thread, whichever
                // thread calls the handler.
                InvokeOnMainThread(() =>
                                   {

                        activityView.Alpha = 0.0f;
                        activityView.StopAnimating();
                    });
            }
        }

        private void HandleSDWebImageDownloaderProgressHandler(int receivedSize, int expectedSize)
        {
            if (activityView != null)
            {
                InvokeOnMainThread(() =>
                {
                    activityView.Alpha = 1.0f;
                    activityView.StartAnimating();
                    });
            }
        }


        public void ResetSize(bool current) {

            // For example, ResetSize(false) gives the image the frame (5, 5, 65, 65) and the label
            // (5, 5, 45, 45); the label keeps its size and only follows the origin.
            float size = current ? 75f : 65f;

            float origin = current ? 0f : 5f;
            CGRect rect = new CGRect(origin, origin, size, size);

            CGRect offerSize = new CGRect(origin, origin, 45f, 45f);
            offerOrNewImageView.Frame = offerSize;
            productImageView.Frame = rect;
        }


        #endregion

        private void AddAccessibilityIDs()
        {
            this.SetAccessibilityId ("home_fvt_img");
        }
    }

}
