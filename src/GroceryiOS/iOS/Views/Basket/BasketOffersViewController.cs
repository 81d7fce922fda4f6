/*
 * Shows the products behind one missed offer, with a banner message built from the promotion text,
 * a basket summary view and a Continue banner that pops this screen. On load it subscribes to
 * basket controller events and asks the product provider to load. Those events refresh the
 * summary. Item-list updates also recompute offer qualification by comparing basket lines that
 * carry messages against the missed-offer count passed in. Provider failures either show the
 * inherited error state or raise an alert, with a retry path when the app delegate reports the
 * status needs one. Dispose unsubscribes and tears down the added views.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Foundation;
using UIKit;

using NorleVio.Core;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;

using Grocery.Common;

using MonoTouch.DesignerServices;
using Galtatia.Common.Navigation;
using Galtatia.Common.Providers;

using Galtatia.iOS.UI;

using NorleVio.Common.Entity.Tactical;
using CoreGraphics;
using Grocery.Resources;

using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    // Missed Offers
    [Register ("BasketOffersViewController")]
    public class BasketOffersViewController : BaseProductViewController
    {
        
        /// <summary>
        /// Set by IsOfferItemPresent: true when a product shown here is also a basket line.
        /// </summary>
        bool isOfferItemPresent;
        /// <summary>
        /// Missed-offer count given by the caller; SetOfferQualificationStatus compares the current
        /// count of basket lines with messages against it.
        /// </summary>
        int numberOfMissedOffersFromBasketScreen;

        private BasketSummaryView basketSummaryView;
        /// <summary>
        /// Last result of SetOfferQualificationStatus, returned by getOfferQualificationStatus.
        /// </summary>
        public OfferQualificationStatus offerQualificationStatus;

        private BottomBannerView bottomBannerView;

        /// <summary>
        /// Tracks whether the basket handlers are attached, so AddBasketChangeEventHandlers can
        /// skip a repeated add or remove.
        /// </summary>
        bool basketChangeEventHandlersAdded = false;
        /// <summary>
        /// Promotion text that CreateAttributedString turns into the banner message.
        /// </summary>
        string offerPromotions = string.Empty;
        /// <summary>
        /// Product id removed by RemoveProductCompletelyFromBasket.
        /// </summary>
        string productID = string.Empty;
        bool productRemoved = false;
        [Outlet] UIView MissedOffersHeaderView { get; set; }
        [Outlet] UIView OffersQualifiedView { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasketOffersViewController"/> class.
        /// </summary>
        /// <param name="restOfShelfProvider">Rest of shelf provider.</param>
        public BasketOffersViewController (OffersByIdProvider restOfShelfProvider, string offerPromotions, string productID,int numberOfMissedOffersFromBasketScreen) : base (restOfShelfProvider, null, null, new GroceryNavBar(), false, false)
        {
            this.offerPromotions = offerPromotions;
            this.productID = productID;
            this.numberOfMissedOffersFromBasketScreen = numberOfMissedOffersFromBasketScreen;
        }

        #region View Life Cycle

        /// <summary>
        /// Views did load.
        /// </summary>
        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            blockMovingToPDPAndOffer = true;

            // Resize the table to allow for the basket summary view at the bottom.
            productTableView.Frame = new CGRect (0.0f, 56.0f, 320.0f, iOSUtils.UserInterfaceIsPhone5 ? 383.0f : 295.0f);

            CreateBottomBannerView ();
            View.AddSubview(bottomBannerView);
            SetUpBasketSummaryView ();
            Title = GroceryResources.MISSED_OFFERS_TITLE;

            // Handlers are attached before productProvider.Update starts the load, so basket
            // changes made during the load already reach the summary view.
            AddBasketChangeEventHandlers (true);
            productProvider.Update (true);
            SetTitleLabelColor ();

        }

        /// <summary>
        /// Sets the attributes on the navigation controller's own bar, so NavigationController must
        /// be non-null when ViewDidLoad runs. The style stays on that bar for other screens on the
        /// same stack.
        /// </summary>
        void SetTitleLabelColor ()
        {
            
            NSShadow shadow = new NSShadow ();
            shadow.ShadowColor = UIColor.White;
            shadow.ShadowOffset = new CGSize (0, 0);

            var navBarTitleAttributes = new UIStringAttributes ();
            navBarTitleAttributes.ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour ();
            navBarTitleAttributes.Shadow = shadow;
            navBarTitleAttributes.Font = UIFontExtensions.GaltatiaBoldFont (23);

            NavigationController.NavigationBar.TitleTextAttributes = navBarTitleAttributes;
        }

        public override bool ShouldAllowLHNDrag ()
        {
            return false;
        }

        /// <summary>
        /// Builds the banner message in three parts: a description, the offer part in the offer
        /// style, and a fixed request to add another product. All three parts get 1.0 line spacing.
        /// </summary>
        NSMutableAttributedString CreateAttributedString ()
        {
            var fullstring = new NSMutableAttributedString (string.Empty);

            UIStringAttributes descAttr = new UIStringAttributes ();
            descAttr.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey ();
            descAttr.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);

            UIStringAttributes offerAttr = new UIStringAttributes ();
            offerAttr.ForegroundColor = UIColorExtensions.GaltatiaRed ();
            offerAttr.Font = UIFontExtensions.HelveticaNeueMediumFont (13f);

            UIStringAttributes paraInfo = new UIStringAttributes ();
            paraInfo.ParagraphStyle = new NSMutableParagraphStyle () {
                LineSpacing = 1.0f,
             };

            // Example: for "missed a promotion: Buy 2" the colon is at 18, so characters 0 to 17
            // keep the description style and 19 to 24 (" Buy 2") get the offer style. Replacing
            // ':' with '.' keeps the length unchanged, so ranges taken from the original text
            // still fit. Without a colon, the whole text stays in the description style.
            if (this.offerPromotions.Contains ("missed a promotion: Any") || this.offerPromotions.Contains ("missed a promotion")) 
            {
                int index = offerPromotions.IndexOf (":");
                string replaceWith = offerPromotions.Replace (":", ".");
                var attString = new NSMutableAttributedString (replaceWith, descAttr);
                attString.AddAttributes (descAttr, new NSRange (0, index < 0 ? offerPromotions.Length : index));
                if (index >= 0)
                    attString.AddAttributes (offerAttr, new NSRange (index + 1, offerPromotions.Length - (index + 1)));

                var string2 = new NSMutableAttributedString (" To qualify please add another product to your basket.", descAttr);
                fullstring.Append (attString);
                fullstring.Append (string2);
                fullstring.AddAttributes (paraInfo, new NSRange (0, fullstring.Length));
            } 
            else
            {
                
                // Any other promotion text is shown whole in the offer style after a fixed
                // lead-in, with a full stop added.
                var limitedString = new NSMutableAttributedString ("You have missed an offer. ", descAttr);
                var offerString = new NSMutableAttributedString (this.offerPromotions + ".", offerAttr);
                var addMoreString = new NSMutableAttributedString (" To qualify please add another product to your basket.", descAttr);
                fullstring.Append (limitedString);
                fullstring.Append (offerString);
                fullstring.Append (addMoreString);
                fullstring.AddAttributes (paraInfo, new NSRange (0, fullstring.Length));
            }
            return fullstring;
        }

        /// <summary>
        /// Views did appear.
        /// </summary>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear (animated);
        }

        #endregion

        #region UI Setup

        /// <summary>
        /// Setups the banner view.
        /// </summary>
        void CreateBottomBannerView ()
        {
            // Created only once. The y position puts the banner's bottom on the view's bottom: a
            // 480-point view and a 50-point banner give y = 430.
            if (this.bottomBannerView == null) 
            {
                this.bottomBannerView = UIViewExtensions.LoadViewFromNib ("BottomBannerView", this.View) as BottomBannerView;
                this.bottomBannerView.Initialise (
                    GroceryResources.Continue_Button_Title,
                    new EventHandler (this.ContinueButtonPressed),
                    false);

                this.bottomBannerView.SetBannerButtonAccessibilityID ("continue_btn");
                this.bottomBannerView.Frame = new CGRect (0.0f, (View.Frame.Height - this.bottomBannerView.Frame.Height), this.bottomBannerView.Frame.Width, this.bottomBannerView.Frame.Height);
            }
        }

        /// <summary>
        /// Destroies the banner view.
        /// </summary>
        void DestroyBottomBannerView ()
        {
            // Removed, disposed and cleared, so a second call does nothing.
            if (this.bottomBannerView != null) 
            {
                this.bottomBannerView.RemoveFromSuperview ();
                this.bottomBannerView.Dispose ();
                this.bottomBannerView = null;
            }
        }

        /// <summary>
        /// Setups the summary view.
        /// </summary>
        void SetUpMissedOffersView ()
        {
            // Loads the nib with this controller as owner so the MissedOffersHeaderView outlet is
            // connected. basketSummaryView must already exist, since the header is placed 5 points
            // below its bottom edge.
            NSBundle.MainBundle.LoadNib("PLPMissedOffersView", this, null);

            CGRect basketSummaryFrame = this.basketSummaryView.Frame;
            CGRect missedOffersHeaderView = this.MissedOffersHeaderView.Frame;
           MissedOffersHeaderView.BackgroundColor = UIColor.FromPatternImage (UIImage.FromBundle ("Images/Basket/background_slingshot_yellow.png"));
            MissedOffersHeaderView.Frame = new CGRect (missedOffersHeaderView.X, basketSummaryFrame.Y + basketSummaryFrame.Height + 5.0f, missedOffersHeaderView.Width, missedOffersHeaderView.Height);
            View.AddSubview (MissedOffersHeaderView);
        }

        /// <summary>
        /// Setups the summary view.
        /// </summary>
        void SetUpBasketSummaryView ()
        {
            // The summary starts from the basket, Clubcard points and multi-buy savings the basket
            // controller holds at load time. Later changes arrive through UpdateSummaryDetails.
            this.basketSummaryView = UIViewExtensions.LoadViewFromNib ("BasketSummaryView", this.View) as BasketSummaryView;
            this.basketSummaryView.Initialise (GroceryIOC.Resolve<IBasketController>().Basket (), GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints (), GroceryIOC.Resolve<IBasketController>().MultiBuySavings (), null);
            this.View.AddSubview (this.basketSummaryView);
        }

        #endregion

        #region BaseProductViewController

        /// <summary>
        /// Banners the attributed title.
        /// </summary>
        /// <returns>The attributed title.</returns>
        public override Foundation.NSAttributedString BannerAttributedTitle ()
        {
            return CreateAttributedString();
        }

        /// <summary>
        /// Shoulds the show banner.
        /// </summary>
        /// <returns><c>true</c>, if should show banner was shoulded, <c>false</c> otherwise.</returns>
        public override bool ShouldShowBanner ()
        {
            return true;
        }

        #endregion

        void DestroySummaryView ()
        {
            if (this.basketSummaryView != null) 
            {
                this.basketSummaryView.RemoveFromSuperview ();
                this.basketSummaryView.Dispose ();
                this.basketSummaryView = null;
            }
        }

        void ContinueButtonPressed (object sender, EventArgs e)
        {
            this.NavigationController.PopViewController(true);
        }

        /// <summary>
        /// Adds or removes all six basket handlers together. A call that matches the current flag
        /// does nothing, so handlers are never attached twice or removed when absent.
        /// </summary>
        void AddBasketChangeEventHandlers (bool addBasketChangeEventHandler)
        {
            if (this.basketChangeEventHandlersAdded != addBasketChangeEventHandler) {
                if (addBasketChangeEventHandler) {
                    GroceryIOC.Resolve<IBasketController> ().BasketUpdated += HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController> ().BasketUpdating += HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemsUpdated += HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated += HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError += HandleBasketItemUpdatedError;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemUpdating += HandleBasketItemUpdating;
                } else {
                    GroceryIOC.Resolve<IBasketController> ().BasketUpdated -= HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController> ().BasketUpdating -= HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemsUpdated -= HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated -= HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError -= HandleBasketItemUpdatedError;
                    GroceryIOC.Resolve<IBasketController> ().BasketItemUpdating -= HandleBasketItemUpdating;
                }

                this.basketChangeEventHandlersAdded = addBasketChangeEventHandler;
            }
        }

        /// <summary>
        /// Clears the summary's updating state before showing its error state, then shows an alert
        /// in the change-basket context.
        /// </summary>
        void HandleBasketItemUpdatedError (ActionResponse response)
        {
            CheckSummaryUpdating ();
            HandleSummaryError ();
            AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChangeBasket, ApplicationContext.MissedOffers);
        }



        /// <summary>
        /// Counts basket lines that carry a non-empty message and compares that count with the
        /// missed-offer count from the caller. With 3 passed in, 2 such lines give OfferQualified,
        /// and 3 or more give OfferMissed. If no line matches a product shown here, or the basket
        /// items are empty or not a List, the status is AllProductsRemoved. A missing controller or
        /// null items give Unknown.
        /// </summary>
        protected void SetOfferQualificationStatus()
        {
            int offcountinbasket = 0;
            if (GroceryIOC.Resolve<IBasketController>() != null && GroceryIOC.Resolve<IBasketController>().BasketItems() != null)
            {
                List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity> basketItemList =GroceryIOC.Resolve<IBasketController>().BasketItems() as List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>;
                if (basketItemList != null && basketItemList.Count > 0)
                {
                    foreach (NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity item in GroceryIOC.Resolve<IBasketController>().BasketItems())
                    {
                        if (!string.IsNullOrEmpty(item.Message))
                        {
                            offcountinbasket = offcountinbasket + 1;
                        }

                    }
                    IsOfferItemPresent(basketItemList);
                    if (!isOfferItemPresent)
                        offerQualificationStatus = OfferQualificationStatus.AllProductsRemoved;
                    else
                    {
                        if (offcountinbasket < numberOfMissedOffersFromBasketScreen)
                            offerQualificationStatus = OfferQualificationStatus.OfferQualified;
                        else
                            offerQualificationStatus = OfferQualificationStatus.OfferMissed;
                    }
                }
                else
                {
                    offerQualificationStatus = OfferQualificationStatus.AllProductsRemoved;
                }
            }
            else
            {
                offerQualificationStatus = OfferQualificationStatus.Unknown;
            }
        }


        /// <summary>
        /// Walks the shown products in order and stops at the first whose ProductId matches a
        /// basket line's ProductId, leaving the flag true. If the list has products and none match,
        /// the flag ends false.
        /// </summary>
        private void IsOfferItemPresent(List<BasketLineItemEntity> basketItemList)
        {
            for (int i = 0; i < productProvider.ProductList().Count(); i++)
            {
                this.isOfferItemPresent = false;
                ProductEntity productEntity = productProvider.ProductList().ElementAt(i);
                int index = basketItemList.FindIndex(x => x.ProductId.Equals(productEntity.ProductId));
                if (index != -1)
                {
                    this.isOfferItemPresent = true;
                    break;
                }
            }
        }


        /// <summary>
        /// Qualification and the summary are refreshed even when the response failed; a non-zero
        /// status then switches the summary to its error state.
        /// </summary>
        void HandleBasketItemsUpdated (ActionResponse response)
        {
           
            SetOfferQualificationStatus();
            UpdateSummaryDetails ();
            CheckSummaryUpdating ();
            if (response.ResponseVO.StatusCode != 0) {
                HandleSummaryError();
            }
        }
        void UpdateSummaryDetails ()
        {
            if (this.basketSummaryView != null) 
            {
                this.basketSummaryView.UpdateSummaryDetails (GroceryIOC.Resolve<IBasketController>().Basket (), GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints (), GroceryIOC.Resolve<IBasketController>().MultiBuySavings ());
            }
        }

        void HandleSummaryError ()
        {
            if (this.basketSummaryView != null) 
            {
                this.basketSummaryView.HandleErrorState ();
            }
        }

        void CheckSummaryUpdating ()
        {
            if (this.basketSummaryView != null) 
            {
                this.basketSummaryView.CheckUpdating ();
            }
        }

        /// <summary>
        /// After the base handling, a null or empty product list shows the error state; otherwise
        /// any error state is removed.
        /// </summary>
        protected override void HandleProviderUpdated (ActionResponse response)
        {
            base.HandleProviderUpdated(response);
        
            if (productProvider.ProductList() == null || productProvider.ProductList().Count() == 0)
            {
                ShowErrorState();
            }
            else
            {
                RemoveErrorState();
            }
        }

        /// <summary>
        /// With no products loaded, status 2230 shows the error state and no alert, and any other
        /// status clears the error state and alerts. With products already loaded, the base class
        /// handles the error and an alert follows. The alert offers retry only when the app
        /// delegate reports that retry is needed for that status.
        /// </summary>
        protected override void HandleProviderUpdateError (ActionResponse response)
        {
            this.ShowProgress (false,false);

            bool showAlert = false;

            if (productProvider.ProductCount () == 0) 
            {
                if(response.ResponseVO.StatusCode == 2230)
                {
                    ShowErrorState();
                }
                else
                {
                    RemoveErrorState();
                    showAlert = true;
                }
            } 
            else 
            {
                base.HandleProviderUpdateError (response);
                showAlert = true;
            }

            if (showAlert) 
            {
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(
                        response, ApiErrorContext.MissedOffers, ApplicationContext.MissedOffers, HandleRestOfShelfRetryAlert);
                }
                else
                {
                    AppDelegate.Instance().ShowOkAlert(
                        response, ApiErrorContext.MissedOffers, ApplicationContext.MissedOffers, HandleRestOfShelfNormalAlert);
                }
            }
           
        }

        /// <summary>
        /// After the alert is dismissed, the view falls back to the error state if it is still
        /// empty, otherwise to the product list.
        /// </summary>
        void HandleRestOfShelfNormalAlert (object sender, UIButtonEventArgs e)
        {
            if (productProvider.ProductCount () == 0) 
            {
                ShowErrorState();
            } 
            else {
                RemoveErrorState();
            }
        }

        /// <summary>
        /// Returns the value left by the last SetOfferQualificationStatus run. Before any basket
        /// items update it holds the field's default.
        /// </summary>
        public override OfferQualificationStatus getOfferQualificationStatus ()
        {
            return offerQualificationStatus;
        }

        /// <summary>
        /// Button index 1 retries the product load. Any other button restores the error or content
        /// state by product count, as HandleRestOfShelfNormalAlert does.
        /// </summary>
        void HandleRestOfShelfRetryAlert (object sender, UIButtonEventArgs e) {
            if(e.ButtonIndex == 1)
            {
                productProvider.Retry();
            }
            else
            {
                if (productProvider.ProductCount () == 0) 
                {
                    ShowErrorState();
                } 
                else 
                {
                    RemoveErrorState();
                }
            }
        }
            
        /// <summary>
        /// Index 0 dismisses with no action, and index 1 starts a fresh load with Update(true).
        /// Other indexes do nothing.
        /// </summary>
        public void HandleRetryButtonOfRestOfShelfFailed (object sender, UIButtonEventArgs e)
        {
            switch (e.ButtonIndex)
            {
            case 0:
                // Dismiss
                break;
            case 1:
                // Retry
                this.productProvider.Update(true);
                break;
            }
        }

        /// <summary>
        /// A single item change refreshes the summary but does not recompute offer qualification;
        /// only HandleBasketItemsUpdated does that.
        /// </summary>
        void HandleBasketItemUpdated (string productId)
        {
            UpdateSummaryDetails ();
            CheckSummaryUpdating ();
        }

        /// <summary>
        /// A failed basket update shows an alert and puts the summary into its error state.
        /// CheckSummaryUpdating runs in both cases.
        /// </summary>
        void HandleBasketUpdated (ActionResponse response)
        {
            if (response.ResponseVO.StatusCode == 0) {
                UpdateSummaryDetails ();
            } else {
                AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChangeBasket, ApplicationContext.MissedOffers);
                HandleSummaryError ();
            }
            
            CheckSummaryUpdating ();
        }

        void HandleBasketUpdating ()
        {
            CheckSummaryUpdating ();
        }

        void HandleBasketItemUpdating (string productId)
        {
            CheckSummaryUpdating ();
        }

        /// <summary>
        /// Basket handlers are detached first, so no basket event reaches the banner or summary
        /// views while they are disposed and cleared.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing) 
            {
                AddBasketChangeEventHandlers (false);
                DestroyBottomBannerView();
                DestroySummaryView();
            }

            base.Dispose (disposing);
        }

        /// <summary>
        /// Sets productRemoved and asks the basket controller to remove, in full, the product id
        /// given to the constructor.
        /// </summary>
        public void RemoveProductCompletelyFromBasket () 
        {
            this.productRemoved = true;
            GroceryIOC.Resolve<IBasketController> ().RemoveEntirelyFromBasket (productID);
        }

        protected override UIView ViewToAutoHide ()
        {
            return basketSummaryView;


        }
public override bool IsMissedOffers ()
        {
            return true;


        }

        /// <summary>
        /// Disposes the two outlet views connected by nib loading and clears them, so a second call
        /// does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (MissedOffersHeaderView != null) {
                MissedOffersHeaderView.Dispose ();
                MissedOffersHeaderView = null;
            }

            if (OffersQualifiedView != null) {
                OffersQualifiedView.Dispose ();
                OffersQualifiedView = null;
            }
        }
    }
}
