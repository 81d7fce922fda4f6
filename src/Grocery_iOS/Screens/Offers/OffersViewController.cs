/*
 * Shows the products of one offer in the inherited product table, under a 46-point header holding
 * a background image and a two-line label with the offer title. The constructor stores the title
 * and flags and trims and capitalises the validity text. ViewDidLoad lays out the views and calls
 * productProvider.Update(true); the result comes back through HandleProviderUpdated, which may
 * replace the header text, or through HandleProviderUpdateError, which shows an alert. The alert
 * callbacks either start the update again or set the error state from the product count.
 */
namespace Grocery.iOS
{
    using System.Linq;
    using NorleVio.Core.ActionVOs;
    using NorleVio.Grocery.Entity.Tactical;
    using Common;
    using CoreGraphics;
    using Foundation;
    using Grocery;
    using Resources;
    using Galtatia.iOS.UI;
    using UIKit;

    [Register("OffersViewController")]
    public class OffersViewController : BaseProductViewController
    {
        private string offersTitle = null;
        private string offerValidity = null;
        private UIImageView offerImageView;
        private UIView headerView;
        private UILabel offerDescriptionLabel;
        /// <summary>
        /// Both SearchRequired and ShowTitle read this flag, so the screen shows either the search
        /// option or the title, never both.
        /// </summary>
        private bool barcodeSearch = true;
        private bool isFromBasket = false;
        /// <summary>
        /// Returned as the table's section header height, which leaves room for the validity
        /// banner.
        /// </summary>
        private float offerValidityBannerHeight = 31f;

        public OffersViewController(IProductProvider offersProvider, string offersTitle, bool showSearchOption = true, bool showTitle = false, string offerValidity = "", bool isFromBasket = false)
            : base(offersProvider, null, null, new GroceryNavBar(), showSearchOption, true)
        {
            this.offersTitle = offersTitle;
            this.barcodeSearch = showSearchOption;

            // Trim removes surrounding spaces and the first character is uppercased: " valid until
            // friday " becomes "Valid until friday". If nothing is left after trimming, the value
            // stays empty, so ShouldShowBanner returns false.
            this.offerValidity = offerValidity.Trim();
            
            if (!string.IsNullOrEmpty(this.offerValidity))
            {
                this.offerValidity = char.ToUpper(this.offerValidity[0]) + this.offerValidity.Substring(1);
            }
            else
            {
                this.offerValidity = string.Empty;
            }

            this.isFromBasket = isFromBasket;
        }

        [Outlet]
        private UITableView offerListView { get; set; }

        [Outlet]
        private UILabel offerTitle { get; set; }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The table starts at y = 46, just below the header. In amend-order mode it is 73
            // points shorter: 387 instead of 460 on the Phone5 size, and 299 instead of 372
            // otherwise.
            if (groceryController.IsInAmendOrderMode())
            {
                productTableView.Frame = new CGRect(0, 46, 320, Galtatia.iOS.Utils.iOSUtils.UserInterfaceIsPhone5 ? 387 : 299);
            }
            else
            {
                productTableView.Frame = new CGRect(0, 46, 320, Galtatia.iOS.Utils.iOSUtils.UserInterfaceIsPhone5 ? 460 : 372);
            }
                
            //Add Header
            headerView = new UIView(new CGRect(0, 0, 320, 46));
            headerView.BackgroundColor = UIColor.Clear;
            headerView.ClipsToBounds = false;
            this.View.AddSubview(headerView);

            // The 45-point image sits inside the 46-point header, behind the description label.
            offerImageView = new UIImageView();
            offerImageView.Image = UIImage.FromBundle("Images/ShopNavigation/subnav_offers_background.png");
            offerImageView.Frame = new CGRect(0, 0, 320, 45);
            headerView.AddSubview(offerImageView);

            offerDescriptionLabel = new UILabel();
            offerDescriptionLabel.Lines = 2;
            offerDescriptionLabel.Frame = new CGRect(5, 2, 315, 40);
            offerDescriptionLabel.BackgroundColor = UIColor.Clear;
            offerDescriptionLabel.TextColor = UIColor.White;
            offerDescriptionLabel.Font = UIFont.HelveticaNeueMediumFont(16);
            offerDescriptionLabel.SetAccessibilityId("offer_description_label");
            headerView.AddSubview(offerDescriptionLabel);
            // The constructor's title shows until HandleProviderUpdated replaces it.
            offerDescriptionLabel.Text = offersTitle;
            // The load starts here, once the header exists, because HandleProviderUpdated writes
            // to offerDescriptionLabel.
            productProvider.Update(true);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Offers", false);
        }

        #region Search
        public override bool SearchRequired()
        {
            return barcodeSearch;
        }


        public override bool ShowTitle()
        {
            return !barcodeSearch;
        }

        public override string TitleText()
        {
            // The basket header is used only when the screen was built from the basket and the
            // basket is currently shown. A null or empty resource becomes string.Empty. Every
            // other case uses the scan-result title.
            if (isFromBasket && AppDelegate.Instance().IsBasketShown())
            {
				string checkoutBasketName=Resources.GroceryResources.Avocado_Offer_PLP_Header_In_Basket_Flow;
				return !string.IsNullOrEmpty(checkoutBasketName) ? checkoutBasketName : string.Empty;                
            }
            else
            {
                return Resources.GroceryResources.AVOCADO_SCAN_RESULT_TITLE;
            }
        }
        #endregion

        #region OfferFlow 
        public override bool InBasketFlow()
        {
            return isFromBasket;
        }

        #endregion

        #region Hiding PLP Header and Banner on scroll
        protected override UIView ViewToAutoHide()
        {
            return headerView;
        }
        #endregion

        #region OfferValidity banner

        /// <summary>
        /// The banner appears only when the trimmed validity text is not empty.
        /// </summary>
        public override bool ShouldShowBanner()
        {
            return !string.IsNullOrEmpty(offerValidity);
        }

        public override string BannerTitle()
        {
            // Text of one character is returned as it is; the constructor has already uppercased
            // it.
            if (!string.IsNullOrEmpty(offerValidity) && offerValidity.Length > 1)
            {
                return char.ToUpper(offerValidity[0]) + offerValidity.Substring(1);
            }
            return offerValidity;
        }
        #endregion

        #region LHN
        /// <summary>
        /// Dragging the LHN is turned off in the basket flow; otherwise the base class decides.
        /// </summary>
        public override bool ShouldAllowLHNDrag()
        {
            if (InBasketFlow())
            {
                return false;
            }
            else
            {
                return base.ShouldAllowLHNDrag();
            }
        }
        #endregion

		#region Table Source Overrides
		protected override float HeightOfScetionHeader ()
		{
			return offerValidityBannerHeight;
		}
        #endregion

        #region Database changes
        /// <summary>
        /// The progress indicator is hidden first. With no products, status 2230 shows the error
        /// state and no alert. Any other status removes the error state and goes on to the alert.
        /// With products present, the base handler runs and then the alert. AppDelegate decides
        /// from the status code whether the alert offers a retry.
        /// </summary>
        protected override void HandleProviderUpdateError(ActionResponse response)
        {
            ShowProgress(false, false);
            bool handled = false;
            if (productProvider.ProductCount() == 0)
            {
                if (response.ResponseVO.StatusCode == 2230)
                {
                    this.ShowErrorState();
                }
                else
                {
                    this.RemoveErrorState();
                    handled = true;
                }
            }
            else
            {
				base.HandleProviderUpdateError(response);
                handled = true;
            }

            if (handled)
            {
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListProductsByOfferID, ApplicationContext.Offers, HandleAlertForRetryOffer);
                }
                else
                {
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListProductsByOfferID, ApplicationContext.Offers, HandleAlertForNormalOffer);                    
                }
            }
        }

        /// <summary>
        /// The header changes only when a validity text exists. With products, it takes the first
        /// product's OfferPromotion, keeping the old title if that is empty. With no products, the
        /// header is cleared. For example, a first product whose promotion is "3 for 2" makes the
        /// header read "3 for 2".
        /// </summary>
        protected override void HandleProviderUpdated(ActionResponse response)
        {
            base.HandleProviderUpdated(response);
            if (!string.IsNullOrEmpty(offerValidity))
            {
                string name = productProvider.ProductCount() > 0 ? productProvider.ProductList().ElementAt(0).OfferPromotion : null;
                offersTitle = productProvider.ProductCount() > 0 ? (string.IsNullOrEmpty(name) ? offersTitle : name) : string.Empty;
                offerDescriptionLabel.Text = offersTitle;
            }
        }

        /// <summary>
        /// Button index 1 runs Update(true) again, which leads back to HandleProviderUpdated or
        /// HandleProviderUpdateError. Any other button sets the error state from whether the list
        /// is empty.
        /// </summary>
        private void HandleAlertForRetryOffer(object sender, UIButtonEventArgs e)
        {
            int buttonIndex = (int)e.ButtonIndex;
            if (buttonIndex == 1)
            {
                productProvider.Update(true);
            }
            else
            {
                if (productProvider.ProductCount() == 0)
                {
                    this.ShowErrorState();
                }
                else
                {
                    this.RemoveErrorState();
                }

            }
        }

        /// <summary>
        /// When the plain alert closes, an empty list shows the error state and a non-empty list
        /// removes it.
        /// </summary>
        private void HandleAlertForNormalOffer(object sender, UIButtonEventArgs e)
        {

            if (productProvider.ProductCount() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }
        }
        #endregion

        /// <summary>
        /// Each outlet is disposed and then set to null, so a second call skips it.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (offerListView != null)
            {
                offerListView.Dispose();
                offerListView = null;
            }

            if (offerTitle != null)
            {
                offerTitle.Dispose();
                offerTitle = null;
            }
        }
    }
}
