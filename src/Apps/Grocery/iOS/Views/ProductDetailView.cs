/*
 * Shows one product's details: it asks the host, supplied once through Setup, for the selected
 * product and fills the name, image, price, offer, catch-weight and message views, then loads
 * extended product information into a web view inside a scroll panel. The constructor subscribes
 * to three basket controller events. Each handler re-reads the basket quantity, any pending update
 * quantity and the add/remove enablement, so the embedded quantity stepper follows the basket.
 * Layout is done by moving frames by hand. The running totals appliedMessageHeight and
 * appliedOfferYOffset hold the shifts already made, so repeated layout calls move views only by
 * the difference. Setup must run before any handler or stepper callback, because they use the host
 * interface and the stepper it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Foundation;
using UIKit;
using MessageUI;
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
using MonoTouch.Dialog;
using AddRemoveReuseableComponent;

namespace Grocery.iOS
{
    [Register("ProductDetailView")]
    public partial class ProductDetailView : UIView, IAddRemoveDelegate, ICatchWeightTableViewDelegate
    {
        /// <summary>
        /// Contract the host implements; of its members, this view calls only SelectedProduct and
        /// PushOfferController.
        /// </summary>
        public interface IProductViewInterface
        {
            /// <summary>
            /// Called from OfferTapped with whatever text the offer label currently holds.
            /// </summary>
            void PushOfferController(string offerText);

            /// <summary>
            /// Read again on almost every update, so the host decides which product this view
            /// reflects at each moment; the view caches only the offer text from it.
            /// </summary>
            ProductEntity SelectedProduct();

            ProductEntity SelectedProductInPLP();

            int IndexOfSelectedProduct();
        }

        public interface IDelegate
        {
            ProductEntity CurrentSelectedProduct();
        }

        /// <summary>
        /// Custom spinner created in Setup at the designer indicator's centre; UpdateProductDetails
        /// sets its alpha to zero.
        /// </summary>
        private Galtatia.iOS.UI.GaltatiaActivityView groceryActivity;

        /// <summary>
        /// Offer text captured once in Setup. ShowOffers reads this field rather than the live
        /// product, so a later change to OfferPromotion is not shown until Setup runs again.
        /// </summary>
        private string plpProductOfferMessage;

        /// <summary>
        /// Vertical shift given to the price row when the offer text needs more than one line;
        /// compared with appliedOfferYOffset so only the difference is applied.
        /// </summary>
        private readonly nfloat DoubleLineOfferYOffset = 32.0f;

        /// <summary>
        /// Vertical shift given to the price row for a single-line offer.
        /// </summary>
        private readonly nfloat SingleLineOfferYOffset = 18.0f;

        /// <summary>
        /// Extra width added to the offer background beyond the measured wrapped text width in the
        /// multi-line case; the single-line case adds a literal 28 instead.
        /// </summary>
        private readonly nfloat DoubleLineOfferWidthOffset = 22.0f;

        private readonly nfloat SingleLineOfferWidthOffset = 24.0f;

        /// <summary>
        /// ProductType value for which UpdateProductDetails shows the weight label and weight
        /// picker button.
        /// </summary>
        private const string kCatchWeightProduct = "CatchWeightProduct";

        /// <summary>
        /// Quantity stepper placed inside addedButton by Setup; this view is passed to its
        /// Initialise and implements IAddRemoveDelegate with AddButtonPressed and
        /// RemoveButtonPressed.
        /// </summary>
        private AddRemoveReuseableComponent.AddRemoveReusableComponent addAndRemoveComponentView;

        private IProductViewInterface productViewInterface;

        private bool addItem = false;

        /// <summary>
        /// Created lazily, at most once, by CreateDetailWebView; UpdateWebViewFrame does nothing
        /// while it is null.
        /// </summary>
        private UIWebView detailWebView;

        private Galtatia.iOS.UI.GaltatiaActivityView webActivityView;

        /// <summary>
        /// Guard so ScrollPanelFrameReset shortens the scroll panel by 72 points at most once in
        /// the life of this view; nothing sets it back to false.
        /// </summary>
        private bool isScrollPanelResetOnAmendMode = false;

        /// <summary>
        /// Set from outside and only read here, as the string position sent with each basket
        /// analytics call.
        /// </summary>
        public int selectedProductIndex;
        /// <summary>
        /// Weight sent with AddToBasket; zero means the product is added by quantity. Set in Setup
        /// from the basket or the product, changed by DidSelectCatchWeight, and refreshed by
        /// HandleBasketItemUpdated.
        /// </summary>
        private float defaultCatchWeight = 0.0f;
        /// <summary>
        /// Signed offset already applied to productInformationTitle by ResetProductDetailUI. For
        /// example, a 40-point message first moves the title by +40; calling again with the same
        /// message moves it by 40 - 40 = 0.
        /// </summary>
        private nfloat appliedMessageHeight = 0.0f;
        /// <summary>
        /// Offer shift already applied to the price row. The first single-line layout moves it by
        /// 18; a later multi-line layout moves it by only 32 - 18 = 14.
        /// </summary>
        private nfloat appliedOfferYOffset = 0.0f;

        /// <summary>
        /// Records whether the three basket handlers are attached, so AddEventHandlers never
        /// subscribes or unsubscribes twice.
        /// </summary>
        private bool eventHandlersAdded = false;

        private const string FoodLabelHeaderPath = "Images/PLP/food_labels.png";
        private const string PlaceHolderBigImagePath = "Images/general/taxonomy_placeholder_big.png";
        private const string LineDividerPath = "Images/PLP/lines_dividers.png";
        private const string TickButtonImagePath = "Images/product_details/productdetails_button_tick.png";
        private const string PlusButtonImagePath = "Images/product_details/productdetails_button_plus.png";

        private const string kOfferBannerImagePath = "Images/PLP/plp_ribbon_offer.png";

        private const string kNewBannerImagePath = "Images/PLP/ribbon_new.png";

        private const string kOfferArrowImagePath = "Images/PLP/offer_text_arrow.png";

        private const string kOfferBGImagePath = "Images/PLP/bg_offer.png";
        private const string SixtyGramContains = "N/A"; 
        /// <summary>
        /// Substring that marks LargeImagePath as having no real picture; such paths get the
        /// bundled placeholder.
        /// </summary>
        private const string noImage  = "noimage";

        /// <summary>
        /// Constructor used when the native runtime creates the view, for example from a storyboard
        /// or nib; basket events are subscribed here, before Setup has supplied the host interface.
        /// </summary>
        public ProductDetailView (IntPtr handle) : base (handle)
        {
           AddEventHandlers(true);
        }

        /// <summary>
        /// The table source is detached on every dispose path, but handlers and outlets are
        /// released only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            catchWeightTableView.Source = null;
            if (disposing)
            {
                AddEventHandlers(false);
                ReleaseDesignerOutlets();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Toggles subscription only when the requested state differs from the current one, so
        /// calling it twice with true attaches each handler once.
        /// </summary>
        private void AddEventHandlers(bool addEventHandlers)
        {
            if (eventHandlersAdded != addEventHandlers)
            {
                if (addEventHandlers)
                {
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
                  }
                else
                {
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
                };

                eventHandlersAdded = addEventHandlers;
            }
        }

        /// <summary>
        /// Stepper add callback. With a zero weight the product is added by quantity and tracked as
        /// "Quantity"; otherwise it is added with defaultCatchWeight and tracked as "Weight". A
        /// null product is ignored.
        /// </summary>
        public void AddButtonPressed()
        {
            ProductEntity product = productViewInterface.SelectedProduct();
            if (product != null)
            {
                if(defaultCatchWeight == 0.0f)
                {
                    GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(product.ProductId,selectedProductIndex.ToString(),"scAdd","Quantity","");
                    GroceryIOC.Resolve<IBasketController>().AddToBasket(product);
                }
                else
                {
                    GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(product.ProductId,selectedProductIndex.ToString(),"scAdd","Weight","");
                    GroceryIOC.Resolve<IBasketController>().AddToBasket(product, defaultCatchWeight);
                }

            }
        }
        /// <summary>
        /// Removal is always tracked as "Quantity" and calls RemoveFromBasket without a weight,
        /// even for catch-weight products; a null product is ignored.
        /// </summary>
        public void RemoveButtonPressed()
        {
            ProductEntity product = productViewInterface.SelectedProduct();
            if (product != null)
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(product.ProductId,selectedProductIndex.ToString(),"scRemove","Quantity","");
                GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(product);
            }
        }

        /// <summary>
        /// Must be called once before anything else uses this view. The order matters: styling,
        /// stepper creation, basket state, catch weight, a first UpdateProductDetails so nameLabel
        /// has text, banner and name frames, gestures, name height, then ShowOffers and messaging,
        /// which rely on the frames set earlier.
        /// </summary>
        public void Setup (IProductViewInterface productViewInterface)
        {
            this.productViewInterface = productViewInterface;

            nameLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
            nameLabel.Lines = 0;

            priceDescriptionLabel.Font = UIFont.SystemFontOfSize (12f);
            priceDescriptionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

            checkByWeightButton.SetTitleColor(UIColorExtensions.GaltatiaDarkGrey (), UIControlState.Normal);
            checkByWeightButton.TouchUpInside += HandleCatchWeightTapped;

            catchweightLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14.0f);
            catchweightLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            productInformationTitle.Font = UIFontExtensions.HelveticaNeueMediumFont(16.0f);
            productInformationTitle.Text = GroceryResources.Avocado_ProductDetails_Title;
            productInformationTitle.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

            productInformationTitle.Hidden = false;
            productInfoBackgroundImageView.Hidden = true;

            priceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
            offerLabel.TextColor = UIColorExtensions.GaltatiaRed ();

            offerValidLabel.TextColor = UIColorExtensions.GaltatiaRed ();
            addedButton.Font = UIFont.BoldSystemFontOfSize (21.0f);
            addedButton.SetTitleColor (UIColor.DarkGray, UIControlState.Normal);
            addedButton.SetTitleColor (UIColor.LightGray, UIControlState.Highlighted);
            addedButton.TouchUpInside += HandleAddItems;

            addedButton.IsAccessibilityElement = false;

            scrollPanel.DraggingStarted += HandleDraggingStarted;

            // Replaces the designer indicator with the custom activity view at the same centre;
            // the original stays in place but hidden.
            groceryActivity = new Galtatia.iOS.UI.GaltatiaActivityView (Galtatia.iOS.UI.GaltatiaActivityView.GaltatiaActivitySize.small);
            groceryActivity.Center = activiryIndicator.Center;
            activiryIndicator.Superview.AddSubview (groceryActivity);
            activiryIndicator.Hidden = true;

            // Stepper is 140 by 32 points in addedButton's coordinates and registers this view as
            // its delegate.
            addAndRemoveComponentView = new AddRemoveReuseableComponent.AddRemoveReusableComponent();
            addAndRemoveComponentView.Frame = new CGRect(0, 0, 140, 32);
            addAndRemoveComponentView.Initialise(this, 0, 99, false, false);
            this.addedButton.AddSubview(addAndRemoveComponentView);

            // Dereferenced without a null check, so the host must return a product by the time
            // Setup is called.
            var currentProduct = this.productViewInterface.SelectedProduct();
            plpProductOfferMessage = currentProduct.OfferPromotion;

            // The displayed quantity is the committed basket quantity plus any pending update
            // quantity; for example, 2 in the basket with 1 pending shows 3.
            var addQuantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(currentProduct.ProductId);
            addQuantity = addQuantity + GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId (currentProduct.ProductId);
            var updatingTheProduct = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId (currentProduct.ProductId);
            addAndRemoveComponentView.UpdateQuantity(addQuantity, currentProduct.MaximumPurchaseQuantity, updatingTheProduct, currentProduct.IsAvailable);

            // When the product is already in the basket, add and remove enablement come from the
            // basket item; otherwise they come from the catalogue product.
            var indexOfProductInBasket = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(currentProduct.ProductId);

            if (indexOfProductInBasket >= 0)
            {
                var basketProduct = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(indexOfProductInBasket);
                addAndRemoveComponentView.SetAddButtonState(basketProduct.IsAddEnabled);
                addAndRemoveComponentView.SetRemoveButtonState(basketProduct.IsDeleteEnabled);
            }
            else
            {
                addAndRemoveComponentView.SetAddButtonState (currentProduct.IsAddEnabled);
                addAndRemoveComponentView.SetRemoveButtonState (currentProduct.IsDeleteEnabled);
            }

            // A weight already in the basket wins over the product default. With a default of 0.5
            // and 1.0 in the basket the result is 1.0; with nothing in the basket it is 0.5; if
            // both are zero, quantity mode is used.
            float productCatchWeight = currentProduct.CatchWeight;
            float catchWeightItemInBasket = GroceryIOC.Resolve<IBasketController>().CatchWeightForProductWithId(currentProduct.ProductId);

            if(catchWeightItemInBasket != 0.0)
            {
                productCatchWeight = catchWeightItemInBasket;
            }

            if(productCatchWeight !=0.0)
            {
                defaultCatchWeight = productCatchWeight;
            }
            else
            {
                defaultCatchWeight = 0.0f;
            }

            // Fills nameLabel.Text, which the height measurement below needs, and creates the web
            // view on first use.
            UpdateProductDetails(null);

            string newProductOffer = this.plpProductOfferMessage;

            if (string.IsNullOrEmpty(newProductOffer))
            {
                newProductOffer = currentProduct.OfferPromotion;
            }

            // With an offer, the offer ribbon is shown. The name label is narrowed to 240 points
            // at x 42 only when there is validity text; otherwise it spans 296 points from x 12.
            // The offer label is cleared here and filled later by ShowOffers.
            if (!string.IsNullOrEmpty(newProductOffer))
            {
                this.offerOrNewBannerImage.Hidden = false;
                this.offerOrNewBannerImage.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(kOfferBannerImagePath));

                this.offersPanel.Hidden = false;
                this.offerLabel.Text = string.Empty;

                string offerValidity = currentProduct.OfferValidity;

                if (!string.IsNullOrEmpty(offerValidity))
                {
                    this.offerValidLabel.Hidden = false;
                    this.offerValidLabel.Text = string.Empty;
                    this.nameLabel.Frame = new CGRect(42, 6, 240, 51);
                }
                else
                {
                    this.offerValidLabel.Text = string.Empty;
                    this.offerValidLabel.Hidden = true;
                    this.nameLabel.Frame = new CGRect(12, 6, 296, 51);
                }
            }
            else
            {
                // With no offer, the price row, stepper, message, information title, weight
                // controls and information background are pulled up 40 points into the space the
                // hidden offer panel would take.
                ResetFrameOfUIComponent(false);

                this.offerLabel.Text = string.Empty;
                this.offerValidLabel.Text = string.Empty;
                this.offersPanel.Hidden = true;

                this.offerOrNewBannerImage.Hidden = true;
                // The new-product ribbon appears only when there is no offer; it occupies the left
                // of the name row, so the name starts at x 42.
                if (currentProduct.IsProductNew)
                {
                    this.offerOrNewBannerImage.Hidden = false;
                    this.offerOrNewBannerImage.Image = UIImage.FromBundle(kNewBannerImagePath);

                    this.nameLabel.Frame = new CGRect(42, 6, 240, 51);
                }
                else
                {
                    this.offerOrNewBannerImage.Hidden = true;
                    this.nameLabel.Frame = new CGRect(12, 6, 296, 51);
                }
            }

            //Tap Gesture for Offer
            var tapRecogniserForOffer = new UITapGestureRecognizer();
            // Both the offer text and the validity text open the offer screen. UILabel ignores
            // touches by default, so user interaction is switched on for each.
            tapRecogniserForOffer.AddTarget(() => OfferTapped(tapRecogniserForOffer));
            this.offerLabel.AddGestureRecognizer(tapRecogniserForOffer);
            this.offerLabel.Enabled = true;
            this.offerLabel.UserInteractionEnabled = true;

            var tapRecogniserForOfferValid = new UITapGestureRecognizer();
            tapRecogniserForOfferValid.AddTarget(() => OfferTapped(tapRecogniserForOfferValid));
            this.offerValidLabel.AddGestureRecognizer(tapRecogniserForOfferValid);
            this.offerValidLabel.Enabled = true;
            this.offerValidLabel.UserInteractionEnabled = true;

            // Grows the name label to its wrapped text height within its current width, with 1000
            // as an effectively unlimited bound, then places the details container 15 points below
            // it.
            CGSize size1 = StringHelpers.SizeWithBounds(nameLabel.Text, nameLabel.Font, new CGSize(this.nameLabel.Frame.Width, 1000));
            CGRect newFrame = this.nameLabel.Frame;
            newFrame.Height = size1.Height;
            this.nameLabel.Frame = newFrame;
     
            CGRect frame = productDetailView.Frame;
            frame.Y = newFrame.Y + newFrame.Height + 15;
            productDetailView.Frame = frame;

            // ShowOffers fills the offer label and shifts the price row for one or two offer
            // lines; the second UpdateProductDetails reuses the existing web view and requests its
            // content again.
            ShowOffers();
            ShowProductMessaging(currentProduct.Message);
            UpdateProductDetails(null);
            AddAccessibilityIDs();
        
        }
        void AddAccessibilityIDs()
        {
            nameLabel.SetAccessibilityId("nameLabel");
            offerLabel.SetAccessibilityId("offer_txt");
            offerValidLabel.SetAccessibilityId("offer_validity");
            catchweightLabel.SetAccessibilityId("pro_catch_wt_price");
            checkByWeightButton.SetAccessibilityId("pro_catch_wt_button");
        }

        /// <summary>
        /// The weight picker is added to this view, not to the scroll panel, so it is closed when
        /// scrolling starts rather than left behind at a stale position.
        /// </summary>
        void HandleDraggingStarted(object sender, EventArgs e)
        {
            HideCatchWeightList();
        }

        /// <summary>
        /// Converts the button origin to window coordinates (a null target view) and passes its Y
        /// on to position the picker.
        /// </summary>
        void HandleCatchWeightTapped(object sender, EventArgs e)
        {
            UIButton arrowButton = sender as UIButton;
            var zeroPoint = arrowButton.Superview.ConvertPointToView (arrowButton.Frame.Location, null);
            ShowCatchWeightList (zeroPoint.Y);
        }


        /// <summary>
        /// Picker callback: stores the chosen weight for the next add, refreshes the weight label
        /// and closes the list. The basket itself is not changed here.
        /// </summary>
        public void DidSelectCatchWeight(double catchWeight)
        {
            defaultCatchWeight = (float)catchWeight;
            UpdateCatchWeightWithUpdatedValue();
            HideCatchWeightList();
        }

        /// <summary>
        /// Finds the list entry whose weight, cast to float, equals defaultCatchWeight and shows
        /// weight, unit and price; for example, weight 0.5, unit "kg" and price 2.49 give
        /// "0.5kg/2.49". Both sides go through a float cast, so a picked value matches its own
        /// entry exactly. If nothing matches, the label keeps its previous text and visibility; a
        /// null list hides both controls.
        /// </summary>
        void UpdateCatchWeightWithUpdatedValue()
        {
            var product = productViewInterface.SelectedProduct();
            List<CatchWeight> catchWeightList = product.CatchWeightList;
            if (catchWeightList != null) {
                
                string strWeight = null;
                for(int index = 0; index < catchWeightList.Count; index++) {

                    CatchWeight catchWeightValue = catchWeightList[index];
                    float weight = (float)catchWeightValue.Weight;
                    if(weight == defaultCatchWeight) {

                        strWeight = string.Format("{0}{1}/{2}", catchWeightValue.Weight,product.UnitType,catchWeightValue.Price);
                        break;
                    }
                }

                if(strWeight != null) {
                    this.catchweightLabel.Text = strWeight;
                    this.catchweightLabel.Hidden = false;
                    this.checkByWeightButton.Hidden = false;
                }
                     
            }
            else {
                this.checkByWeightButton.Hidden = true;
            	this.catchweightLabel.Hidden = true;
            }


        }

        /// <summary>
        /// Returns the selected product's weight list; the product must be non-null.
        /// </summary>
        public List<CatchWeight> GetCatchWeightList()
        {
            var product = productViewInterface.SelectedProduct();
            return product.CatchWeightList;
        }

        /// <summary>
        /// Acts as a toggle, so a second tap closes an open list. If a 120-point area below yAxis
        /// would pass the screen bottom, the list opens above (yAxis - 154); otherwise it opens at
        /// yAxis - 35. On a 568-point screen, yAxis 500 gives 346 and yAxis 300 gives 265. A new
        /// source with the current weight is made each time it opens.
        /// </summary>
        public void ShowCatchWeightList(nfloat yAxis)
        {
            if (this.catchWeightTableView.Superview != null)
            {
                this.catchWeightTableView.RemoveFromSuperview ();
            }
            else
            {
                var product = productViewInterface.SelectedProduct ();

                if (yAxis + 120 > UIScreen.MainScreen.Bounds.Size.Height)
                {
                    yAxis -= 154;
                }
                else
                {
                    yAxis -= 35;
                }

                this.catchWeightTableView.Frame = new CGRect (12, yAxis, 135, 91);
                this.AddSubview(this.catchWeightTableView);
                catchWeightTableView.Source = new CatchWeightTableViewSource (this,product.UnitType,defaultCatchWeight);
                catchWeightTableView.ReloadData ();
                catchWeightTableView.FlashScrollIndicators ();
            }
        }

        public void HideCatchWeightList()
        {
            if (this.catchWeightTableView.Superview != null)
            {
                this.catchWeightTableView.RemoveFromSuperview ();
            }
        }

        /// <summary>
        /// Null and empty messages are treated alike. Both branches reset the label width to 296
        /// before SizeToFit, so its height is always recomputed at the same wrapping width before
        /// ResetProductDetailUI reads it.
        /// </summary>
        public void ShowProductMessaging(string message)
        {
            if (message != null && message != string.Empty)
            {
                restrictedMessageLabel.Hidden = false;
                restrictedMessageLabel.Text = message;
                CGRect restrictMessageViewFrame = this.restrictedMessageLabel.Frame;
                this.restrictedMessageLabel.Frame = new CGRect(restrictMessageViewFrame.X, restrictMessageViewFrame.Y, 296, restrictMessageViewFrame.Height);


                this.restrictedMessageLabel.Lines = 0;
                this.restrictedMessageLabel.LineBreakMode = UILineBreakMode.WordWrap;
                this.restrictedMessageLabel.SizeToFit ();

                ResetProductDetailUI (true);

            }
            else
            {
                
                restrictedMessageLabel.Hidden = true;
                restrictedMessageLabel.Text = string.Empty;

                CGRect restrictMessageViewFrame = this.restrictedMessageLabel.Frame;
                this.restrictedMessageLabel.Frame = new CGRect(restrictMessageViewFrame.X, restrictMessageViewFrame.Y, 296, restrictMessageViewFrame.Height);
                this.restrictedMessageLabel.Lines = 0;
                this.restrictedMessageLabel.LineBreakMode = UILineBreakMode.WordWrap;
                this.restrictedMessageLabel.SizeToFit ();
                ResetProductDetailUI (false);

            }


        }




        /// <summary>
        /// Moves the information title by the new signed offset minus the one already applied. With
        /// a message the offset is the label height; without one it is minus that height. The
        /// change is then passed on to the web view and scroll panel.
        /// </summary>
        public void ResetProductDetailUI(bool isMessageAvailable)
        {
            nfloat messageHeight = 0.0f;

            if (!isMessageAvailable)
            {
                messageHeight = -restrictedMessageLabel.Frame.Height;

            }
            else
            {
                messageHeight = restrictedMessageLabel.Frame.Height;
            }
            CGRect informationViewFrame = productInformationTitle.Frame;

            productInformationTitle.Frame = new CGRect(informationViewFrame.X, informationViewFrame.Y + messageHeight - appliedMessageHeight, informationViewFrame.Width, informationViewFrame.Height);
            appliedMessageHeight = messageHeight;

            UpdateWebViewFrame ();

            ScrollPanelFrameReset ();
        }

        /// <summary>
        /// Content height comes from the page's document.height; if that result does not parse as a
        /// number, the scroll view's content height is used instead. The web view is then stacked
        /// under the title, the details container grows to the web view's bottom, and the scroll
        /// content height is set to the container's bottom with its width unchanged.
        /// </summary>
        void UpdateWebViewFrame()
        {
            if (detailWebView != null) {

                nfloat height;
                if(!nfloat.TryParse (detailWebView.EvaluateJavascript ("document.height"), out height)) {
                    height = detailWebView.ScrollView.ContentSize.Height;
                }

                detailWebView.Frame = new CGRect(detailWebView.Frame.X, productInformationTitle.Frame.Bottom, detailWebView.Frame.Width, height);
                productDetailView.Frame = new CGRect(productDetailView.Frame.X, productDetailView.Frame.Y, productDetailView.Frame.Width, detailWebView.Frame.Y + detailWebView.Frame.Height);
            
                CGSize newSize = new CGSize(scrollPanel.ContentSize.Width, productDetailView.Frame.Y + productDetailView.Frame.Height);

                scrollPanel.ContentSize = newSize;
            }
        }
        /// <summary>
        /// In amend-order mode while the basket is shown, the scroll panel is shortened by 72
        /// points once; later calls leave the height as it is.
        /// </summary>
        public void ScrollPanelFrameReset()
        {
            CGRect scrollPanelFrame = this.scrollPanel.Frame;

            if (GroceryIOC.Resolve<IGroceryController> ().IsInAmendOrderMode () && !isScrollPanelResetOnAmendMode && AppDelegate.Instance ().IsBasketShown ()) {
                scrollPanelFrame.Height -= 72f;
                isScrollPanelResetOnAmendMode = true;
            }

            this.scrollPanel.Frame = scrollPanelFrame;
        }

        /// <summary>
        /// Moves seven views by plus or minus 40 points. Unlike the offer and message offsets, no
        /// running total is kept, so each call moves them again. The callers pair it with
        /// offersPanel visibility: Setup pulls the views up when there is no offer, and ShowOffers
        /// pushes them back only when it finds the panel hidden. For example, a Y of 200 becomes
        /// 160 and then 200 again.
        /// </summary>
        public void ResetFrameOfUIComponent(bool isOfferAvailable)
        {
            float resetNumber = 0.0f;

            if(!isOfferAvailable)
            {
                resetNumber = -40.0f;
            }
            else
            {
                resetNumber = 40.0f;
            }

            CGRect priceLabelFrame = this.priceLabel.Frame;
            priceLabel.Frame = new CGRect(priceLabelFrame.X, priceLabelFrame.Y + resetNumber, priceLabelFrame.Width, priceLabelFrame.Height);
            CGRect addedButtonFrame = this.addedButton.Frame;
            addedButton.Frame = new CGRect(addedButtonFrame.X, addedButtonFrame.Y + resetNumber, addedButtonFrame.Width, addedButtonFrame.Height);
            CGRect restrictedMessageLabelFrame = this.restrictedMessageLabel.Frame;
            restrictedMessageLabel.Frame = new CGRect(restrictedMessageLabelFrame.X, restrictedMessageLabelFrame.Y + resetNumber, restrictedMessageLabelFrame.Width, restrictedMessageLabelFrame.Height);
            CGRect productInformationTitleFrame = this.productInformationTitle.Frame;
            productInformationTitle.Frame = new CGRect(productInformationTitleFrame.X, productInformationTitleFrame.Y + resetNumber, productInformationTitleFrame.Width, productInformationTitleFrame.Height);
            CGRect renameByWeightButtonFrame = checkByWeightButton.Frame;
            checkByWeightButton.Frame = new CGRect(renameByWeightButtonFrame.X, renameByWeightButtonFrame.Y + resetNumber, renameByWeightButtonFrame.Width, renameByWeightButtonFrame.Height);
            CGRect renameByWeightPriceFrame = catchweightLabel.Frame;
            catchweightLabel.Frame = new CGRect(renameByWeightPriceFrame.X, renameByWeightPriceFrame.Y + resetNumber, renameByWeightPriceFrame.Width, renameByWeightPriceFrame.Height);
            CGRect informationBackgroundViewFrame = this.productInfoBackgroundImageView.Frame;
            productInfoBackgroundImageView.Frame = new CGRect(informationBackgroundViewFrame.X, informationBackgroundViewFrame.Y + resetNumber, informationBackgroundViewFrame.Width, informationBackgroundViewFrame.Height);

            UpdateWebViewFrame();
        }

        public void HandleAddItems(object sender, EventArgs e)
        {
            addItem = !addItem;
        }

        //if change quantity or weight, enter in here for add and remove button
        public void HandleBasketItemUpdated(String productId)
        {
            // The productId argument is ignored; the selected product is always refreshed. When it
            // is not in the basket, the weight returns to the product default. When it is in the
            // basket, a nonzero basket weight is used; otherwise the current weight is kept,
            // falling back to the default if that is zero. addQuantity first holds the basket
            // index (-1 when absent) and is then reused for the quantity.
            var currentProduct = this.productViewInterface.SelectedProduct();
            var addQuantity = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(currentProduct.ProductId);

            if (addQuantity == -1)
            {
                this.defaultCatchWeight = currentProduct.CatchWeight;
            }
            else
            {
                float productCatchWeight = GroceryIOC.Resolve<IBasketController>().CatchWeightForProductWithId(currentProduct.ProductId);

                if(productCatchWeight != 0.0)
                {
                    this.defaultCatchWeight = productCatchWeight;
                }

                if(this.defaultCatchWeight == 0)
                {
                    this.defaultCatchWeight = currentProduct.CatchWeight;
                }
            }

            UpdateCatchWeightWithUpdatedValue();

            addQuantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(currentProduct.ProductId);
            addQuantity = addQuantity + GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(currentProduct.ProductId);
            var updatingTheProduct = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(currentProduct.ProductId);
            addAndRemoveComponentView.UpdateQuantity(addQuantity, currentProduct.MaximumPurchaseQuantity, updatingTheProduct, currentProduct.IsAvailable);

            var indexOfProductInBasket = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(currentProduct.ProductId);

            if (indexOfProductInBasket >= 0)
            {
                var basketProduct = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(indexOfProductInBasket);
                addAndRemoveComponentView.SetAddButtonState(basketProduct.IsAddEnabled);
                addAndRemoveComponentView.SetRemoveButtonState(basketProduct.IsDeleteEnabled);
            }
            else
            {
                addAndRemoveComponentView.SetAddButtonState (currentProduct.IsAddEnabled);
                addAndRemoveComponentView.SetRemoveButtonState (currentProduct.IsDeleteEnabled);
            }

            // Accessibility summary of name, price description, price and quantity, with the "in
            // basket" text appended when the quantity is nonzero. The quantity here includes
            // pending updates, unlike the one used in UpdateProductDetails.
            if(addQuantity == 0)
            {
                this.imageView.AccessibilityLabel = currentProduct.Name + ","+ currentProduct.PriceDescription + "," + priceLabel.Text + ", " + addQuantity;
            }
            else
            {
                this.imageView.AccessibilityLabel = currentProduct.Name + ","+ currentProduct.PriceDescription + "," + priceLabel.Text + ", " + addQuantity + " " + GroceryResources.InBasket;
            }
        }

        /// <summary>
        /// Runs while a basket update is in flight and refreshes only the stepper quantity and
        /// button enablement, not the weight or the accessibility label.
        /// </summary>
        void HandleBasketItemUpdating (string productId)
        {
            var currentProduct = this.productViewInterface.SelectedProduct();

            var addQuantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(currentProduct.ProductId);
            addQuantity = addQuantity + GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId (currentProduct.ProductId);
            var updatingTheProduct = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId (currentProduct.ProductId);
            addAndRemoveComponentView.UpdateQuantity(addQuantity, currentProduct.MaximumPurchaseQuantity, updatingTheProduct, currentProduct.IsAvailable);

            var indexOfProductInBasket = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(currentProduct.ProductId);

            if (indexOfProductInBasket >= 0)
            {
                var basketProduct = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(indexOfProductInBasket);
                addAndRemoveComponentView.SetAddButtonState(basketProduct.IsAddEnabled);
                addAndRemoveComponentView.SetRemoveButtonState(basketProduct.IsDeleteEnabled);
            }
            else
            {
                addAndRemoveComponentView.SetAddButtonState (currentProduct.IsAddEnabled);
                addAndRemoveComponentView.SetRemoveButtonState (currentProduct.IsDeleteEnabled);
            }
        }

        /// <summary>
        /// On a bulk basket change, delegates to HandleBasketItemUpdated for the selected product;
        /// the response itself is not inspected.
        /// </summary>
        private void HandleBasketItemsUpdated(NorleVio.Core.ActionVOs.ActionResponse response)
        {
            ProductEntity product = productViewInterface.SelectedProduct();
            if (product != null)
            {
                HandleBasketItemUpdated(product.ProductId);
            }
        }

        /// <summary>
        /// Re-runs the offer layout and the message layout for the currently selected product.
        /// </summary>
        public void showProductExtendedDetails(ProductDetailEntity productDetail)
        {
            ProductEntity product = productViewInterface.SelectedProduct();

            ShowOffers();
            ShowProductMessaging(product.Message);
        }


        /// <summary>
        /// Sets absolute Y positions, so it gives the same result however often it is called: 269
        /// and 275 when the product has offer or validity text, 228 and 234 otherwise, keeping the
        /// title 6 points below its background in both cases.
        /// </summary>
        public void ResetFrameOfSomeProperty()
        {
            ProductEntity product = productViewInterface.SelectedProduct();

            if(!String.IsNullOrEmpty(product.OfferPromotion) || !String.IsNullOrEmpty(product.OfferValidity))
            {
                CGRect infoViewFrame = this.productInfoBackgroundImageView.Frame;
                infoViewFrame.Y = 269f;
                this.productInfoBackgroundImageView.Frame = infoViewFrame;

                CGRect infoTitleFrame = this.productInformationTitle.Frame;
                infoTitleFrame.Y = 275f;
                this.productInformationTitle.Frame = infoTitleFrame;
            }
            else
            {
                CGRect infoViewFrame = this.productInfoBackgroundImageView.Frame;
                infoViewFrame.Y = 228f;
                this.productInfoBackgroundImageView.Frame = infoViewFrame;

                CGRect infoTitleFrame = this.productInformationTitle.Frame;
                infoTitleFrame.Y = 234f;
                this.productInformationTitle.Frame = infoTitleFrame;
            }
        }

        /// <summary>
        /// Measures the offer text twice: wrapped within the view width minus 40 (size1) and
        /// unwrapped (size2). If the unwrapped width exceeds that limit, the multi-line layout is
        /// used; on a 320-point view the limit is 280, so text 300 points wide takes two lines.
        /// </summary>
        public void ShowOffers()
        {
            ProductEntity selectedProduct = productViewInterface.SelectedProduct();
            string newProductOffer = this.plpProductOfferMessage;

            if (!string.IsNullOrEmpty(newProductOffer))
            {
                // A hidden panel means Setup pulled the price row up by 40 points, so those views
                // are pushed back down before the panel is shown.
                if(this.offersPanel.Hidden)
                {
                    ResetFrameOfUIComponent(true);
                }

                offerOrNewBannerImage.Hidden = false;
                offerOrNewBannerImage.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(kOfferBannerImagePath));

                this.offersPanel.Hidden = false;
                this.offerLabel.Text = newProductOffer;

                // Background stretched with 2-point fixed caps, so its edges are not scaled when
                // the width changes.
                UIImage bgImage = UIImage.FromBundle(kOfferBGImagePath).CreateResizableImage(new UIEdgeInsets(2, 2, 2, 2));
                this.offerIndicationImageView.Image = bgImage;
              
                CGSize size1 = StringHelpers.SizeWithBounds(newProductOffer, this.offerLabel.Font, new CGSize(this.Frame.Size.Width-40, 1000));

                CGSize size2 = StringHelpers.SizeWithoutBounds(this.offerLabel.Text, this.offerLabel.Font);

                SizeF screenSize = new SizeF(float.MaxValue, float.MaxValue);
                CGRect boundedText = this.offerLabel.AttributedText.GetBoundingRect((CGSize)screenSize, Foundation.NSStringDrawingOptions.UsesLineFragmentOrigin | Foundation.NSStringDrawingOptions.UsesFontLeading, null);

                nfloat possibltyDoubleLineOffset = 0.0f;

                if (size2.Width > this.Frame.Size.Width - 40)
                {
                    //Its a muli line offer, Hence change the UI ccordingly.

                    CGRect offerIndicationImageFrame = new CGRect(this.offerIndicationImageView.Frame.X, this.offerIndicationImageView.Frame.Y, this.Frame.Size.Width - 20, 36);
                    // Background width is the wrapped text width plus 22; the label takes the full
                    // limit width and the wrapped height.
                    offerIndicationImageFrame.Width = size1.Width + DoubleLineOfferWidthOffset;
                    this.offerLabel.Frame = new CGRect(this.offerLabel.Frame.X, this.offerLabel.Frame.Y, this.Frame.Size.Width - 40, size1.Height);

                    this.offerIndicationImageView.Frame = offerIndicationImageFrame;
                    this.offerLabel.LineBreakMode = UILineBreakMode.WordWrap;
                    this.offerLabel.Lines = 0;

                    // Applies only the change from the previous offer layout: 32 on a first
                    // multi-line layout, 14 when switching from a single-line one, and 0 when
                    // repeated.
                    nfloat offerYShift = DoubleLineOfferYOffset - appliedOfferYOffset;
                    appliedOfferYOffset = DoubleLineOfferYOffset;

                    CGRect priceViewFrame = this.priceLabel.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.priceLabel.Frame = priceViewFrame;

                    priceViewFrame = this.addedButton.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.addedButton.Frame = priceViewFrame;
                    // The validity label is placed 10 points further down below a two-line offer.
                    possibltyDoubleLineOffset = 10.0f;

                    priceViewFrame = this.catchweightLabel.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.catchweightLabel.Frame = priceViewFrame;

                    priceViewFrame = this.catchWeightTableView.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.catchWeightTableView.Frame = priceViewFrame;

                    priceViewFrame = this.checkByWeightButton.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.checkByWeightButton.Frame = priceViewFrame;

                }
                else
                {

                    CGRect offerIndicationImageFrame = new CGRect(this.offerIndicationImageView.Frame.X, this.offerIndicationImageView.Frame.Y, this.offerIndicationImageView.Frame.Width, this.offerIndicationImageView.Frame.Height);
                    // Single line: the background gets the text width plus 28 and the label the
                    // text width plus 20, so the text sits inside the background.
                    offerIndicationImageFrame.Width = size1.Width + 28;
                    this.offerLabel.Frame = new CGRect(this.offerLabel.Frame.X, this.offerLabel.Frame.Y, size1.Width + 20, this.offerLabel.Frame.Height);
                    this.offerIndicationImageView.Frame = offerIndicationImageFrame;

                    nfloat offerYShift = SingleLineOfferYOffset - appliedOfferYOffset;
                    appliedOfferYOffset = SingleLineOfferYOffset;

                    CGRect priceViewFrame = this.priceLabel.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.priceLabel.Frame = priceViewFrame;

                    priceViewFrame = this.addedButton.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.addedButton.Frame = priceViewFrame;

                    priceViewFrame = this.catchweightLabel.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.catchweightLabel.Frame = priceViewFrame;

                    priceViewFrame = this.catchWeightTableView.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.catchWeightTableView.Frame = priceViewFrame;

                    priceViewFrame = this.checkByWeightButton.Frame;
                    priceViewFrame.Y += offerYShift;
                    this.checkByWeightButton.Frame = priceViewFrame;
                }

                UIImage offerArrowImage = UIImage.FromBundle(kOfferArrowImagePath);
                this.offerImage.Image = offerArrowImage;

                // Arrow placed 13 points in from the background's right edge and centred on the
                // background's height, with Y computed from zero rather than from the background's
                // Y.
                this.offerImage.Frame = new CGRect(this.offerIndicationImageView.Frame.X + this.offerIndicationImageView.Frame.Width - 13,
                    this.offerIndicationImageView.Frame.Size.Height / 2 - this.offerImage.Frame.Size.Height / 2, offerArrowImage.Size.Width, offerArrowImage.Size.Height);
         
                string offerValidity = selectedProduct.OfferValidity; 
                // Null-safe trim, so the indexer below only ever sees a non-empty string; the
                // first letter is upper-cased, as in "ends sunday" becoming "Ends sunday".
                offerValidity = (offerValidity ?? string.Empty).Trim();

                if (!string.IsNullOrEmpty(offerValidity))
                {
                    this.offerValidLabel.Hidden = false;
                    this.offerValidLabel.Text = char.ToUpper(offerValidity[0]) + offerValidity.Substring(1);
                    this.nameLabel.Frame = new CGRect(42, 6, 240, 51);

                    CGRect offerValidFrame = this.offerValidLabel.Frame;
                    offerValidFrame.Y += possibltyDoubleLineOffset;
                    // Validity label stretched from its X to the right edge of this view.
                    offerValidFrame.Width = Frame.Width - offerValidFrame.X;
                    this.offerValidLabel.Frame = offerValidFrame;
                }
                else
                {
                    this.offerValidLabel.Text = string.Empty;
                    this.offerValidLabel.Hidden = true;
                    this.nameLabel.Frame = new CGRect(12, 6, 296, 51);
                }

            }
            else
            {
                // With no offer, the panel is hidden and either the new ribbon with a narrowed
                // name or a full-width name is shown; the 40-point pull-up is left to Setup.
                this.offerLabel.Text = string.Empty;
                this.offerValidLabel.Text = string.Empty;
                this.offersPanel.Hidden = true;

                this.offerOrNewBannerImage.Hidden = true;
                if(selectedProduct.IsProductNew)
                {
                    this.offerOrNewBannerImage.Hidden = false;
                    this.offerOrNewBannerImage.Image = UIImage.FromBundle(kNewBannerImagePath);

                    this.nameLabel.Frame = new CGRect(42, 6, 240, 51);
                }
                else
                {
                    this.offerOrNewBannerImage.Hidden = true;
                    this.nameLabel.Frame = new CGRect(12, 6, 296, 51);
                }
            }

            // The name width may have just changed, so its height is measured again and the
            // details container is placed 15 points below it.
            CGSize size3 = StringHelpers.SizeWithBounds(nameLabel.Text, this.nameLabel.Font, new CGSize(this.nameLabel.Frame.Width, 1000));
            CGRect newValueFrame = this.nameLabel.Frame;
            newValueFrame.Height = size3.Height;
            this.nameLabel.Frame = newValueFrame;

            CGRect productDetailViewFrame = productDetailView.Frame;
            productDetailViewFrame.Y = newValueFrame.Y + newValueFrame.Height + 15;
            productDetailView.Frame = productDetailViewFrame;
        }

        /// <summary>
        /// Fills the name, image, price and weight controls, starts the web content and sets the
        /// accessibility label, all from the host's selected product. The weight controls appear
        /// only for an available product of the catch-weight type.
        /// </summary>
        public void UpdateProductDetails(ProductDetailEntity productDetail)
        {
            NorleVio.Core.Common.CoreContext.CoreContextManager.Logger.LogTrace("Begin --- UpdateProductDetails");
            ProductEntity product = productViewInterface.SelectedProduct();
            nameLabel.Text = product.Name;

            imageView.Image = null;

            if (product.IsAvailable)
            {
                //check the product type
                var productType = product.ProductType;
                if (productType == kCatchWeightProduct)
                {
                    UpdateCatchWeightWithUpdatedValue ();
                }
                else
                {
                    checkByWeightButton.Hidden = true;
                    catchweightLabel.Hidden = true;

                }
            }
            else
            {
                checkByWeightButton.Hidden = true;
                catchweightLabel.Hidden = true;
            }

            groceryActivity.Alpha = 0;
            bool textureDownloadedFromLargeImagePath = false;
			// A remote image is requested only when LargeImagePath is non-empty and does not
			// contain "noimage"; SDWebImage loads it asynchronously. Every other case gets the
			// bundled placeholder.
			if (!string.IsNullOrEmpty(product.LargeImagePath)) {
				if (!product.LargeImagePath.Contains (noImage))
				{
					textureDownloadedFromLargeImagePath = true;
					imageView.SetImage(new NSUrl(product.LargeImagePath));
				}

			}
            if(!textureDownloadedFromLargeImagePath)
            {
                imageView.Image = UIImage.FromBundle("Images/PLP/image_unvailable_thumbnail_big.png");
            }

            priceLabel.Text = GroceryFormatter.FormatCurrency(product.Price);
            string priceDescription = product.PriceDescription;
            // Brackets are removed from the price description, so "(1.20/kg)" becomes "1.20/kg";
            // PriceDescription must be non-null.
            priceDescription = priceDescription.Replace("(", string.Empty);
            priceDescription = priceDescription.Replace(")", string.Empty);
            priceDescriptionLabel.Text = priceDescription.Trim();

            productInformationTitle.Hidden = false;
            productInformationTitle.Text = GroceryResources.Avocado_ProductDetails_Title;

            //Loading Web view
            CreateDetailWebView ();
            LoadPDPWebView ();

            // Uses only the committed basket quantity, without pending updates.
            var addQuantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId);
            if(addQuantity == 0)
            {
                this.imageView.AccessibilityLabel = product.Name + ","+ product.PriceDescription + "," + priceLabel.Text + ", " + addQuantity;
            }
            else
            {
                this.imageView.AccessibilityLabel = product.Name + ","+ product.PriceDescription + "," + priceLabel.Text + ", " + addQuantity + " " + GroceryResources.InBasket;
            }

            NorleVio.Core.Common.CoreContext.CoreContextManager.Logger.LogTrace("End --- UpdateProductDetails");
        }

        /// <summary>
        /// Starts 10 points high just under the information title; its real height is set by
        /// UpdateWebViewFrame once content loads. The spinner is centred horizontally, three
        /// quarters of the way down this view.
        /// </summary>
        void CreateDetailWebView ()
        {
            if (detailWebView == null) {
                detailWebView = new UIWebView (new CGRect (0, productInformationTitle.Frame.Y + productInformationTitle.Frame.Height, productDetailView.Frame.Width, 10));
                productDetailView.AddSubview (detailWebView);

                webActivityView = new Galtatia.iOS.UI.GaltatiaActivityView (Galtatia.iOS.UI.GaltatiaActivityView.GaltatiaActivitySize.medium);
                webActivityView.Center = new CGPoint (detailWebView.Frame.Width / 2, (Frame.Height / 4) * 3);
                productDetailView.AddSubview (webActivityView);
                webActivityView.StartAnimating ();
            }
        }

        /// <summary>
        /// When the UseProductDetailAPI option is off, loads the extended-information page for the
        /// product id; when it is on, nothing is requested here and LoadHTMLInWebView can supply
        /// HTML instead.
        /// </summary>
        void LoadPDPWebView ()
        {
            if (!GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.UseProductDetailAPI)) {
                detailWebView.LoadRequest (new NSUrlRequest (new NSUrl (String.Format ("https://mobile.shop.example/groceryapi/ProductExtendedInfo.aspx?SEARCHTEXT={0}&isanonymous=y",productViewInterface.SelectedProduct().ProductId))));
            }

            detailWebView.LoadFinished += HandleLoadFinished;
            detailWebView.ShouldStartLoad += HandleShouldStartLoad;
        }

        /// <summary>
        /// After the page loads, the web view is resized to its content and the spinner is hidden.
        /// </summary>
        void HandleLoadFinished (object sender, EventArgs e)
        {
            UpdateWebViewFrame ();
            webActivityView.StopAnimating();
            webActivityView.Hidden = true;
        }

        /// <summary>
        /// Allows every navigation, including links tapped inside the loaded page.
        /// </summary>
        bool HandleShouldStartLoad (UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType)
        {
            return true;
        }

        /// <summary>
        /// Crops from the top-left to the image view's aspect ratio, keeping the full width. For a
        /// 300 by 200 view and an image 600 wide, the crop is 600 by 400.
        /// </summary>
        void SetProductImage (UIImage image)
        {
            nfloat ratio = imageView.Frame.Height / imageView.Frame.Width;
            CGRect rect = new CGRect(0, 0, image.Size.Width, image.Size.Width * ratio);

            CGImage imgRef = image.CGImage.WithImageInRect (rect);

            UIImage fixedImage = UIImage.FromImage(imgRef);
            imageView.Image = fixedImage;
        }

        /// <summary>
        /// Sends the offer label's text, which is empty when no offer is shown.
        /// </summary>
        public void OfferTapped(UIGestureRecognizer sender)
        {
            productViewInterface.PushOfferController(offerLabel.Text);
        }

        /// <summary>
        /// Needs the web view created by Setup. For empty or null HTML, only the spinner is stopped
        /// and hidden, and the web view keeps whatever it held.
        /// </summary>
        public void LoadHTMLInWebView(string htmlString)
        {
            if (!string.IsNullOrEmpty(htmlString))
            {
                detailWebView.BackgroundColor = UIColor.LightGray;
                detailWebView.LoadHtmlString(htmlString, null);
            }
            else
            {
                webActivityView.StopAnimating();
                webActivityView.Hidden = true;
            }
        }

    }
}
