using SDWebImage;
using Galtatia.iOS.UI;
using Grocery.Common;
using NorleVio.Grocery.Entity.Tactical;
using ZXing.Mobile;
using NorleVio.Core.Exceptions;
using NorleVio.Core.Common;
using NorleVio.Core.ErrorHandling;
using NorleVio.Grocery.Entity.Retail;
using CoreGraphics;
using NorleVio.Common.Constants;
using Grocery.Resources;
using Foundation;
using UIKit;
using MonoTouch.Dialog;



namespace Grocery.iOS
{
    public partial class ProductDetailView
    {
        [Outlet]
        UIKit.UIActivityIndicatorView activiryIndicator { get; set; }

        [Outlet]
        UIKit.UIButton addedButton { get; set; }

        [Outlet]
        UIKit.UILabel catchweightLabel { get; set; }

        [Outlet]
        UIKit.UITableView catchWeightTableView { get; set; }

        [Outlet]
        UIKit.UIButton checkByWeightButton { get; set; }

        [Outlet]
        UIKit.UIImageView cheveronImageView { get; set; }

        [Outlet]
        UIKit.UILabel descriptionLabel { get; set; }

        [Outlet]
        UIKit.UIImageView imageView { get; set; }

        [Outlet]
        UIKit.UILabel nameLabel { get; set; }

        [Outlet]
        UIKit.UIImageView offerImage { get; set; }

        [Outlet]
        UIKit.UIImageView offerIndicationImageView { get; set; }

        [Outlet]
        UIKit.UILabel offerLabel { get; set; }

        [Outlet]
        UIKit.UIImageView offerOrNewBannerImage { get; set; }

        [Outlet]
        UIKit.UIView offersPanel { get; set; }

        [Outlet]
        UIKit.UILabel offerValidLabel { get; set; }

        [Outlet]
        UIKit.UILabel priceDescriptionLabel { get; set; }

        [Outlet]
        UIKit.UILabel priceLabel { get; set; }

        [Outlet]
        UIKit.UIView productDetailView { get; set; }

        [Outlet]
        UIKit.UIImageView productInfoBackgroundImageView { get; set; }

        [Outlet]
        UIKit.UIImageView productInformationBackground { get; set; }

        [Outlet]
        UIKit.UILabel productInformationTitle { get; set; }

        [Outlet]
        UIKit.UILabel restrictedMessageLabel { get; set; }

        [Outlet]
        UIKit.UIScrollView scrollPanel { get; set; }
        
        void ReleaseDesignerOutlets ()
        {
            if (activiryIndicator != null) {
                activiryIndicator.Dispose ();
                activiryIndicator = null;
            }

            if (addedButton != null) {
                addedButton.Dispose ();
                addedButton = null;
            }

            if (catchweightLabel != null) {
                catchweightLabel.Dispose ();
                catchweightLabel = null;
            }

            if (catchWeightTableView != null) {
                catchWeightTableView.Dispose ();
                catchWeightTableView = null;
            }

            if (checkByWeightButton != null) {
                checkByWeightButton.Dispose ();
                checkByWeightButton = null;
            }

            if (cheveronImageView != null) {
                cheveronImageView.Dispose ();
                cheveronImageView = null;
            }

            if (descriptionLabel != null) {
                descriptionLabel.Dispose ();
                descriptionLabel = null;
            }

            if (imageView != null) {
                imageView.Dispose ();
                imageView = null;
            }

            if (nameLabel != null) {
                nameLabel.Dispose ();
                nameLabel = null;
            }

            if (offerImage != null) {
                offerImage.Dispose ();
                offerImage = null;
            }

            if (offerIndicationImageView != null) {
                offerIndicationImageView.Dispose ();
                offerIndicationImageView = null;
            }

            if (offerLabel != null) {
                offerLabel.Dispose ();
                offerLabel = null;
            }

            if (offerOrNewBannerImage != null) {
                offerOrNewBannerImage.Dispose ();
                offerOrNewBannerImage = null;
            }

            if (offersPanel != null) {
                offersPanel.Dispose ();
                offersPanel = null;
            }

            if (offerValidLabel != null) {
                offerValidLabel.Dispose ();
                offerValidLabel = null;
            }

            if (priceDescriptionLabel != null) {
                priceDescriptionLabel.Dispose ();
                priceDescriptionLabel = null;
            }

            if (priceLabel != null) {
                priceLabel.Dispose ();
                priceLabel = null;
            }

            if (productDetailView != null) {
                productDetailView.Dispose ();
                productDetailView = null;
            }

            if (productInfoBackgroundImageView != null) {
                productInfoBackgroundImageView.Dispose ();
                productInfoBackgroundImageView = null;
            }

            if (productInformationBackground != null) {
                productInformationBackground.Dispose ();
                productInformationBackground = null;
            }

            if (productInformationTitle != null) {
                productInformationTitle.Dispose ();
                productInformationTitle = null;
            }

            if (restrictedMessageLabel != null) {
                restrictedMessageLabel.Dispose ();
                restrictedMessageLabel = null;
            }

            if (scrollPanel != null) {
                scrollPanel.Dispose ();
                scrollPanel = null;
            }
        }

        
    }
}
