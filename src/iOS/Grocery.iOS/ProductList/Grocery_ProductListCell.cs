/*
 * Shows one product row in a product list table. The cell builds its subviews once, fills them
 * with a product's data each time it is reused, and places them at fixed frames. Those frames
 * depend on edit mode, offer visibility, the why-not-try flag, availability and whether a
 * restricted message is shown. InitialiseCellWithDelegate must run first, because it creates every
 * view and stores the table handler that the other methods use. UpdateCell stores the flags and
 * offer text that SubviewsLayout later reads, so layout should follow an update. Taps,
 * catch-weight presses, offer presses and add/remove presses from the quantity component go to the
 * handler with the product id, the row index or Tag.
 */
using System;
using CoreGraphics;
using UIKit;
using Foundation;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.WebServices;
using Grocery.Common;
using Grocery.Resources;
using System.Linq;
using SDWebImage;
using System.Collections.Generic;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Logger;
using static Grocery.iOS.ProductTableViewSource;
using Galtatia.iOS.UI;
using AddRemoveReuseableComponent;

namespace Grocery.iOS
{
    /// <summary>
    /// The cell acts as the add/remove delegate for the quantity component it hosts.
    /// InitialiseCellWithDelegate passes this cell to that component, which then calls
    /// AddButtonPressed and RemoveButtonPressed.
    /// </summary>
    public class Grocery_ProductListCell : UITableViewCell, IAddRemoveDelegate
    {

        #region **************************************
        // Properties
        // **************************************
        public static readonly UINib Nib = UINib.FromName("Grocery_ProductListCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("Grocery_ProductListCell");
        /// <summary>
        /// These subviews are created in InitialiseCellWithDelegate. They are null before that call
        /// and again after Dispose, so UpdateCell and SubviewsLayout depend on that order.
        /// </summary>
        UIImageView cellBackgroundImageView;
        UIImageView productImageView;
        UIScrollView productTitleScroller;
        UILabel productTitleLabel;
        UIImageView offerOrNewImageView;
        UILabel whyNotTryLabel;
        UILabel productPricePerQuantity;
        UILabel productPrice;
        UIButton catchByweightButton;
        UILabel restrictedMessageLabel;
        UIImageView restrictedMessageImageView;
        UIImageView offerLabelBGImage;
        const string WhyNotTry = "Why not try";
        /// <summary>
        /// An image path that contains this substring counts as having no image, and the bundled
        /// placeholder thumbnail is shown instead.
        /// </summary>
        const string noImage = "noimage";

        /// <summary>
        /// UpdateCell copies this from the product even when the product is unavailable.
        /// SubviewsLayout uses it to push the title, offer and price rows down to make room for the
        /// why-not-try label.
        /// </summary>
        bool isWhyNotTryAvailable = false;
        /// <summary>
        /// Holds availability from the last UpdateCell. In the normal layout it only decides
        /// whether the lower control rows use the offer positions.
        /// </summary>
        bool isAvailable = false;
        /// <summary>
        /// InitialiseCellWithDelegate sets this. Every tap and add/remove callback dereferences it,
        /// so those callbacks cannot run before initialisation.
        /// </summary>
        ProductTableViewSource.IProductTableView productTableViewHandler = null;
        /// <summary>
        /// The quantity component. It is shown or hidden per product in UpdateCell, and
        /// SubviewsLayout fades it out while editing.
        /// </summary>
        AddRemoveReuseableComponent.AddRemoveReusableComponent addAndRemoveComponentView = null;
        UIImageView cheveronImageView;
        UILabel catchweightLabel;
        /// <summary>
        /// A spinner placed over the product image. It shows only while a remote image is loading.
        /// </summary>
        GaltatiaActivityView groceryActivity = null;
        UILabel offerPromotionLabel;
        string productId;
        public bool initialised = false;
        /// <summary>
        /// This is fixed at initialisation. The offer label, background and chevron appear only
        /// when it is true and the product has offer text.
        /// </summary>
        bool shouldShowOffer;
        /// <summary>
        /// A product with this type shows the catch-weight label and button when a matching weight
        /// option exists.
        /// </summary>
        const string kCatchWeightProduct = "CatchWeightProduct";
        /// <summary>
        /// The row from the last UpdateCell, sent to ProductSelected on a tap. Add and remove send
        /// Tag instead.
        /// </summary>
        int index = 0;
        /// <summary>
        /// When true, SubviewsLayout uses the compact layout, with the title at y 20 and the offer
        /// row at y 63 to 67, whatever the why-not-try flag says.
        /// </summary>
        bool isWNTWithUnavailableOnTop = false;
        /// <summary>
        /// UpdateCell passes the offer banner path through ImageLocaleHelper. The new banner path
        /// is used unchanged.
        /// </summary>
        const string OfferBannerImagePath = "Images/PLP/offer_label.png";
        const string NewBannerImagePath = "Images/PLP/new_label.png";

        /// <summary>
        /// Left inset of the product image and the compact-layout image x.
        /// </summary>
        const float CellXStartOffset = 12.0f;
        /// <summary>
        /// Subtracting 2 gives the title's y of 10 when no why-not-try label is shown.
        /// </summary>
        const float CellYStartOffset = 12.0f;
        /// <summary>
        /// Measured width of the current offer text. SubviewsLayout uses it to decide whether the
        /// offer label fits or must be clamped.
        /// </summary>
        CGSize offerPromotionSize = new CGSize(0, 0);
        string offerPromotion;
        /// <summary>
        /// Width lost in edit mode. While editing, every width calculation uses 320 - 38 = 282
        /// points.
        /// </summary>
        const float OffsetInEditMode = 38;
        /// <summary>
        /// Layout width used for every frame calculation. Only the background view follows the real
        /// cell bounds.
        /// </summary>
        const float CellWidth = 320.0f;
        /// <summary>
        /// These two recognisers are kept in fields so SubviewsLayout can detach them while editing
        /// and attach them again afterwards.
        /// </summary>
        UITapGestureRecognizer tapRecogniserForImageView;
        UITapGestureRecognizer tapRecogniserForTextView;

        #endregion

        #region **************************************
        // Lifecycle
        // **************************************
        public Grocery_ProductListCell(nint handle) : base(handle)
        {
        }

        /// <summary>
        /// Sends the product id and the cell's Tag, cast to int, to the handler. Tag is not set in
        /// this class, so whoever configures the cell must set it.
        /// </summary>
        public void AddButtonPressed()
        {
            this.productTableViewHandler.AddProductWithId(productId, (int)this.Tag);
        }

        public void RemoveButtonPressed()
        {
            // Mirrors AddButtonPressed, with the same product id and Tag.
            this.productTableViewHandler.RemoveProductWithId(productId, (int)this.Tag);
        }

        /// <summary>
        /// Fills a reused cell with one product. Each per-product view is hidden first and shown
        /// again only when this product needs it, so nothing carries over from the previous
        /// product. The title and price frames set here are provisional and SubviewsLayout replaces
        /// them. catchWeight picks which weight option to show, and indexPathRow is kept for tap
        /// selection.
        /// </summary>
        public void UpdateCell(ProductEntity item, float catchWeight, int indexPathRow, bool isWNTWithUnavailableOnTop, bool hideAddRemoveComponent)
        {
            this.isWNTWithUnavailableOnTop = isWNTWithUnavailableOnTop;
            index = indexPathRow;

            this.productId = item.ProductId;

            whyNotTryLabel.Hidden = true;
            this.isWhyNotTryAvailable = item.IsWhyNotTry;

            // Resets visibility. The branches below reveal only the views this product needs.
            restrictedMessageLabel.Hidden = true;
            catchByweightButton.Hidden = true;
            catchweightLabel.Hidden = true;
            offerOrNewImageView.Hidden = true;

            restrictedMessageImageView.Hidden = true;
            productPrice.Hidden = true;

            // Accessibility ids are set on every update.
            catchByweightButton.SetAccessibilityId("pro_catch_wt_price");
            this.SetAccessibilityId("productlist_cell");

            // Resolves the basket controller from the container. The product's basket index
            // decides later whether the button states come from the basket line or from the
            // product.
            var basketController = GroceryIOC.Resolve<IBasketController>();
            int indexInCart = basketController.IndexOfBasketItemWithProductId(item.ProductId);
            isAvailable = item.IsAvailable;

            // An unavailable product keeps price, catch-weight, restricted message and why-not-try
            // label hidden from the reset above. Layout still reserves why-not-try space, because
            // isWhyNotTryAvailable was copied anyway.
            if (item.IsAvailable)
            {
                productPrice.Hidden = false;

                if (item.ProductType == kCatchWeightProduct)
                {
                    List<CatchWeight> catchWeights = item.CatchWeightList;
                    // A catch-weight product with a null list shows no catch-weight views.
                    if (catchWeights != null)
                    {
                        string CatchWeightString = null;

                        // Takes the first option whose weight, cast to float, exactly equals
                        // catchWeight. The text joins weight, unit type, a slash and price with no
                        // spaces. If no option matches, the string stays null and the catch-weight
                        // views stay hidden.
                        for (int j = 0; j < catchWeights.Count; j++)
                        {
                            CatchWeight catchWeightTemp = catchWeights[j];
                            float min = (float)catchWeightTemp.Weight;
                            if (min == catchWeight)
                            {
                                CatchWeightString = string.Format("{0}{1}/{2}", catchWeightTemp.Weight, item.UnitType, catchWeightTemp.Price);
                                break;
                            }
                        }

                        if (CatchWeightString != null)
                        {
                            catchweightLabel.Text = CatchWeightString;
                            catchweightLabel.Hidden = false;
                            catchByweightButton.Hidden = false;
                        }
                    }

                }

                string restrictedMessage = item.Message;
                // The restricted panel shows only for a non-empty message. A non-empty message
                // also makes SubviewsLayout shift the image and title down.
                if (!string.IsNullOrEmpty(restrictedMessage))
                {
                    restrictedMessageLabel.Hidden = false;
                    restrictedMessageImageView.Hidden = false;

                    restrictedMessageLabel.Text = restrictedMessage;
                }

                if (item.IsWhyNotTry)
                {
                    whyNotTryLabel.Hidden = false;
                    whyNotTryLabel.Text = GroceryResources.Avocado_Why_not_try_message;
                }
            }

            // Product title
            productTitleLabel.Text = item.Name;
            // Temporary title frame. The measurement below is bounded by the title label's current
            // width, not the scroller's.
            productTitleScroller.Frame = new CGRect(84, 8, 230, 38);
            CGSize productTitleSize = StringHelpers.SizeWithBounds(productTitleLabel.Text, productTitleLabel.Font, new CGSize(productTitleLabel.Frame.Width, 1000));

            // Caps the measured height at 42 points. SubviewsLayout later re-measures and caps at
            // 39.
            if (productTitleSize.Height > 42)
            {
                productTitleSize.Height = 42;
            }
                
            // Scrolling is disabled on the scroller, so this content size only matters for
            // clipping.
            productTitleScroller.ContentSize = productTitleSize;

            // Product price
            productPrice.Text = GroceryFormatter.FormatCurrency(item.Price);
            CGSize productPriceSize = StringHelpers.SizeWithoutBounds(productPrice.Text, productPrice.Font);
            CGRect tempProductPriceFrame = productPrice.Frame;
            // Keeps the frame's right edge and shrinks the price frame to the text width. For
            // example, a right edge of 300 and text 60 wide gives x 240 and width 60.
            productPrice.Frame = new CGRect(tempProductPriceFrame.Right - productPriceSize.Width, tempProductPriceFrame.Top, productPriceSize.Width, tempProductPriceFrame.Height);

            // Removes parentheses and every space, so "(1.20 / kg)" becomes "1.20/kg".
            // PriceDescription must not be null, or Replace throws.
            string PricePerQuantity = item.PriceDescription;
            PricePerQuantity = PricePerQuantity.Replace("(", string.Empty);
            PricePerQuantity = PricePerQuantity.Replace(")", string.Empty);
            PricePerQuantity = PricePerQuantity.Replace(" ", string.Empty);

            productPricePerQuantity.Text = PricePerQuantity;

            // Load product image in background
            groceryActivity.Alpha = 0;
            // Only the image setup is guarded. An exception here is logged as a critical failure
            // and the rest of the update still runs.
            try
            {
                // An empty path, or one that contains the noImage marker, gets the bundled
                // placeholder. Otherwise SDWebImage loads the URL and the completion handler hides
                // the spinner.
                if (!string.IsNullOrEmpty(item.LargeImagePath) && !item.LargeImagePath.Contains(noImage))
                {
                    groceryActivity.Alpha = 1;
                    groceryActivity.StartAnimating();
                    SDWebImage.WebCacheUIImageViewExtension.SetImage(productImageView, new NSUrl(item.LargeImagePath), HandleSDWebImageCompletionHandler);
                }
                else
                {
                    productImageView.Image = UIImage.FromBundle("Images/PLP/image_unvailable_thumbnail_small.png");
                }
            }
            catch(Exception ex)
            {
                CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.PLP, LogLevels.CriticalFailure, string.Format("*** Exception in UpdateCell event :{0}", ex.Message));
            }

            // The offer text size is measured here and stored for SubviewsLayout, which sizes the
            // offer label from it.
            offerPromotion = item.OfferPromotion;
            offerPromotionSize = StringHelpers.SizeWithoutBounds(offerPromotion, offerPromotionLabel.Font);
            // The offer banner takes priority over the new banner. The new banner appears only
            // when no offer is displayed.
            if (shouldShowOffer && !string.IsNullOrEmpty(offerPromotion))
            {
                offerPromotionLabel.Hidden = false;
                offerLabelBGImage.Hidden = false;
                cheveronImageView.Hidden = false;

                offerPromotionLabel.Text = offerPromotion;
                offerOrNewImageView.Hidden = false;
                offerOrNewImageView.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(OfferBannerImagePath));
            }
            else
            {
                offerPromotionLabel.Hidden = true;
                offerLabelBGImage.Hidden = true;
                cheveronImageView.Hidden = true;

                if (item.IsProductNew)
                {
                    offerOrNewImageView.Hidden = false;
                    offerOrNewImageView.Image = UIImage.FromBundle(NewBannerImagePath);
                }

            }

            productImageView.SetAccessibilityId("pro_img");
            offerPromotionLabel.SetAccessibilityId("pro_offer_lay");
            productPrice.SetAccessibilityId("product_price");

            // The displayed quantity is the basket quantity plus any pending update quantity for
            // this product.
            int quantity = basketController.BasketQuantityForProductWithId(item.ProductId);
            quantity = quantity + basketController.BasketItemUpdateQuantityWithId(item.ProductId);

            // An available product always shows the component, and its busy state comes from the
            // basket. An unavailable product greys the title and price and hides the offer views
            // again. It reports no busy state and hides the component only when
            // hideAddRemoveComponent is true.
            if (item.IsAvailable)
            {
                this.HideAddRemoveView(false);
                productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
                productPrice.TextColor = UIColorExtensions.GaltatiaDarkGrey();

                productPricePerQuantity.Hidden = false;
                bool isBasketQuantityUpdating = basketController.IsBasketItemUpdatingWithId(item.ProductId);

                addAndRemoveComponentView.UpdateQuantity(quantity, item.MaximumPurchaseQuantity, isBasketQuantityUpdating, item.IsAvailable);
            }
            else
            {
                offerPromotionLabel.Hidden = true;
                offerLabelBGImage.Hidden = true;
                cheveronImageView.Hidden = true;
                productTitleLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                productPrice.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                productPricePerQuantity.Hidden = true;
                offerPromotionLabel.Text = Grocery.Resources.GroceryResources.Unavailable_Message;
                addAndRemoveComponentView.UpdateQuantity(quantity, item.MaximumPurchaseQuantity, false, item.IsAvailable);
                this.HideAddRemoveView(hideAddRemoveComponent);
            }

            // A product already in the basket takes its enabled states from its basket line,
            // otherwise from the product. ElementAt depends on the index from
            // IndexOfBasketItemWithProductId following the order of BasketItems().
            if (indexInCart >= 0)
            {
                var lineItem = basketController.BasketItems().ElementAt(indexInCart);
                this.addAndRemoveComponentView.SetAddButtonState(lineItem.IsAddEnabled);
                this.addAndRemoveComponentView.SetRemoveButtonState(lineItem.IsDeleteEnabled);
            }
            else
            {
                this.addAndRemoveComponentView.SetAddButtonState(item.IsAddEnabled);
                this.addAndRemoveComponentView.SetRemoveButtonState(item.IsDeleteEnabled);
            }


            // Stretches the background image view to the cell's current bounds.
            this.cellBackgroundImageView.Frame = new CGRect(Bounds.X, Bounds.Y, Bounds.Size.Width, Bounds.Size.Height);

        }

        /// <summary>
        /// SDWebImage calls this whether or not the load succeeded. UIKit views must be changed on
        /// the main thread, so the spinner update is dispatched there.
        /// </summary>
        void HandleSDWebImageCompletionHandler(UIImage image, NSError error, SDWebImage.SDImageCacheType cacheType, NSUrl imageUrl)
        {
            if (groceryActivity != null)
            {
                InvokeOnMainThread(new System.Action(() =>
                {            
                        groceryActivity.Alpha = 0;
                        groceryActivity.StopAnimating();
                    }
                ));
            }
        }

        /// <summary>
        /// Shows the spinner on the main thread. The size parameters are ignored.
        /// </summary>
        void HandleSDWebImageDownloaderProgressHandler(int receivedSize, int expectedSize)
        {
            if (groceryActivity != null)
            {
                InvokeOnMainThread(new System.Action(() =>
                {                        
                        groceryActivity.Alpha = 1;
                        groceryActivity.StartAnimating();
                    }));
            }
        }

		/// <summary>
		/// Creates every subview, stores the handler and the offer flag, and must run before any
		/// other member. Each call adds a new set of subviews to ContentView. Add order sets
		/// stacking: the background goes first so it sits beneath everything, and each backing
		/// image is added before the label drawn on it.
		/// </summary>
		public void InitialiseCellWithDelegate(IProductTableView cellDelegate, bool showOffer)
        {
            groceryActivity = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);

            ContentView.AddSubview(groceryActivity);

            productTableViewHandler = cellDelegate;
            this.shouldShowOffer = showOffer;

            //Re-usable items first time load of tableview with empty cellView components..
            //and every time onwards cached cell view uses this components and just update view based on item index.
            cellBackgroundImageView = new UIImageView();
            ContentView.AddSubview(cellBackgroundImageView);

            productImageView = new UIImageView();
            ContentView.AddSubview(productImageView);

            productTitleScroller = new UIScrollView();
            ContentView.AddSubview(productTitleScroller);

            // A two-line title inside a non-scrolling scroll view, which clips the label to the
            // scroller's frame.
            productTitleLabel = new UILabel();
            productTitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
            productTitleLabel.Lines = 2;
            productTitleScroller.AddSubview(productTitleLabel);

            offerOrNewImageView = new UIImageView();
            ContentView.AddSubview(offerOrNewImageView);

            whyNotTryLabel = new UILabel();
            whyNotTryLabel.Font = UIFontExtensions.HelveticaNeueFont(13);
            ContentView.AddSubview(whyNotTryLabel);

            productPricePerQuantity = new UILabel();
            productPricePerQuantity.Font = UIFontExtensions.HelveticaNeueFont(13);
            ContentView.AddSubview(productPricePerQuantity);

            productPrice = new UILabel();
            productPrice.Font = UIFontExtensions.HelveticaNeueBoldFont(19);
            productPrice.TextAlignment = UITextAlignment.Right;
            ContentView.AddSubview(productPrice);

            catchByweightButton = new UIButton();
            catchByweightButton.SetBackgroundImage(UIImage.FromBundle("Images/PLP/catchweight_dropdown_background.png"), UIControlState.Normal);
            // A press on the catch-weight button goes to CatchWeightTapped, which anchors a
            // popover at the button.
            catchByweightButton.TouchUpInside += this.CatchWeightTapped;
            catchByweightButton.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
            catchByweightButton.SetTitleColor(UIColorExtensions.CreateColor(51, 51, 51), UIControlState.Normal);
            ContentView.AddSubview(catchByweightButton);

            catchweightLabel = new UILabel();
            catchweightLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
            catchweightLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            ContentView.AddSubview(catchweightLabel);

            restrictedMessageImageView = new UIImageView();
            // Resizable with 3-point caps, so the panel can stretch to the 311-point layout width
            // without distorting its edges.
            UIImage strechableImage = UIImage.FromBundle("Images/PLP/panel_yellow_restricted_delivery_stretchable.png").CreateResizableImage(new UIEdgeInsets(3, 3, 3, 3));
            restrictedMessageImageView.Image = strechableImage;
            ContentView.AddSubview(restrictedMessageImageView);

            restrictedMessageLabel = new UILabel();
            restrictedMessageLabel.Font = UIFontExtensions.HelveticaNeueFont(13);
            restrictedMessageLabel.Lines = 2;
            ContentView.AddSubview(restrictedMessageLabel);

            offerLabelBGImage = new UIImageView();
            ContentView.AddSubview(offerLabelBGImage);

            cheveronImageView = new UIImageView();
            // The offer background frame is still empty here, so this x is -13. SubviewsLayout
            // moves the chevron once the background has a frame.
            cheveronImageView.Frame = new CGRect((offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width) - 13, 70, 7f, 11f);
            cheveronImageView.Image = UIImage.FromBundle("Images/PLP/offer_text_arrow.png");
            ContentView.AddSubview(cheveronImageView);

            offerPromotionLabel = new UILabel();
            offerPromotionLabel.Font = UIFontExtensions.HelveticaNeueFont(12);
            ContentView.AddSubview(offerPromotionLabel);

            this.productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            this.productTitleLabel.SetAccessibilityId("pro_title");

            offerPromotionLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(12);
            this.offerPromotionLabel.TextColor = UIColorExtensions.GaltatiaRed();

            this.whyNotTryLabel.TextColor = UIColorExtensions.GaltatiaRed();
            whyNotTryLabel.Text = GroceryResources.Avocado_Why_not_try_message;

            this.restrictedMessageLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            this.restrictedMessageLabel.HighlightedTextColor = UIColorExtensions.GaltatiaDarkGrey();

            this.productPrice.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            this.productPricePerQuantity.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            // Labels and image views ignore touches by default, so interaction is turned on for
            // the views that carry recognisers.
            this.productImageView.UserInteractionEnabled = true;
            this.productTitleScroller.UserInteractionEnabled = true;
            this.offerPromotionLabel.UserInteractionEnabled = true;
            this.productTitleLabel.UserInteractionEnabled = true;
            this.restrictedMessageLabel.UserInteractionEnabled = true;
            productTitleScroller.ScrollEnabled = false;

            // These two recognisers are attached only by a non-editing SubviewsLayout pass. Taps
            // on the image and title do nothing until that pass has run.
            tapRecogniserForImageView = new UITapGestureRecognizer(() => this.OnViewTapped(tapRecogniserForImageView));
            tapRecogniserForTextView = new UITapGestureRecognizer(() => this.OnViewTapped(tapRecogniserForTextView));

            // The offer tap stays attached and does not check edit mode. While editing,
            // SubviewsLayout hides the offer label instead.
            var tapRecogniserForOffer = new UITapGestureRecognizer();
            tapRecogniserForOffer.AddTarget(() => this.OfferTapped(tapRecogniserForOffer));
            offerPromotionLabel.AddGestureRecognizer(tapRecogniserForOffer);


            // A tap on the restricted message selects the row, the same as a tap on the image or
            // title.
            var tapRecogniserForRestictedMessageLabel = new UITapGestureRecognizer();
            tapRecogniserForRestictedMessageLabel.AddTarget(() => this.OnViewTapped(tapRecogniserForRestictedMessageLabel));
            restrictedMessageLabel.AddGestureRecognizer(tapRecogniserForRestictedMessageLabel);

            UILongPressGestureRecognizer cellLongPressRecogniser = new UILongPressGestureRecognizer();
            productTitleLabel.AddGestureRecognizer(cellLongPressRecogniser);

            // Registers this cell as the component's delegate, so add and remove presses come back
            // through AddButtonPressed and RemoveButtonPressed.
            addAndRemoveComponentView = new AddRemoveReusableComponent();
            addAndRemoveComponentView.Frame = new CGRect(170, 85, 140, 30);
            ContentView.AddSubview(addAndRemoveComponentView);
            addAndRemoveComponentView.Initialise(this, 0, 99, false, false);        
        }

        /// <summary>
        /// Converts the button's origin to window coordinates, because a null target view means the
        /// window. The handler then gets a point it can anchor a popover to.
        /// </summary>
        public void CatchWeightTapped(object sender, EventArgs e) 
        {
            UIButton buttonTapped = sender as UIButton;
            CGPoint popoverPoint = buttonTapped.Superview.ConvertPointToView(buttonTapped.Frame.Location, null);
            this.productTableViewHandler.ShowCatchWeightForProductWithId(productId, popoverPoint);
        }

        /// <summary>
        /// Sends only the product id. The gesture itself is not inspected.
        /// </summary>
        public void OfferTapped(UIGestureRecognizer sender)
        {
            this.productTableViewHandler.ShowOfferForProductWithId(productId);
        }

        /// <summary>
        /// Sets every subview frame from fixed numbers and calls base.LayoutSubviews itself.
        /// Editing narrows the width by 38 points, detaches the tap recognisers, fades the quantity
        /// component out and hides the catch-weight and offer views. Leaving edit mode reattaches
        /// the recognisers and fades the component in after 0.6 seconds. Positions come from state
        /// stored by the last UpdateCell.
        /// </summary>
        public void SubviewsLayout()
        {
            float cellOriginalWidth = 0;
            if (this.Editing)
            {
                this.productTitleScroller.UserInteractionEnabled = false;
                productImageView.RemoveGestureRecognizer(tapRecogniserForImageView);
                productTitleLabel.RemoveGestureRecognizer(tapRecogniserForTextView);
                cellOriginalWidth = CellWidth - OffsetInEditMode;
                double duration = 0.3;
                UIView.Animate(duration, 0, UIViewAnimationOptions.CurveEaseIn, () =>
                {
                    addAndRemoveComponentView.Alpha = 0;
                }, () =>
                {
                });
                // Editing is true inside this branch, so these views are hidden. Leaving edit mode
                // does not unhide them; the next UpdateCell sets their visibility again.
                catchByweightButton.Hidden = this.Editing;
                catchweightLabel.Hidden = this.Editing;
                offerPromotionLabel.Hidden = this.Editing;
                offerLabelBGImage.Hidden = this.Editing;
                cheveronImageView.Hidden = this.Editing;
            }
            else
            {
                this.productTitleScroller.UserInteractionEnabled = true;
                productImageView.AddGestureRecognizer(tapRecogniserForImageView);
                productTitleLabel.AddGestureRecognizer(tapRecogniserForTextView);
                cellOriginalWidth = CellWidth;
                double duration = 0.3;
                double delay = 0.6;
                UIView.Animate(duration, delay, UIViewAnimationOptions.CurveEaseIn, () =>
                {
                    addAndRemoveComponentView.Alpha = 1;
                }, () =>
                {
                });
            }

            // Starting offer background frame: x 84, y 53, height 25. The width is 200 normally
            // (320 - 120) or 162 while editing.
            CGRect originalImageFrame = new CGRect(84.0f, 53.0f, cellOriginalWidth - 120f, 25f);
            CGRect imageFrame = originalImageFrame;
            // Resizable with 2-point caps so the offer background stretches to the width chosen
            // below.
            UIImage stretchableOfferBackground = UIImage.FromBundle("Images/PLP/bg_offer.png").CreateResizableImage(new UIEdgeInsets(2, 2, 2, 2));
            base.LayoutSubviews();

            // The compact layout uses its own fixed rows and ignores the why-not-try flag and the
            // restricted message.
            if(this.isWNTWithUnavailableOnTop)
            {
                offerOrNewImageView.Frame = new CGRect(4f, -2f, 45.0f, 45.0f);

                groceryActivity.Frame = new CGRect(33.0f, 29.0f, 20.0f, 20.0f);
                productImageView.Frame = new CGRect(CellXStartOffset, 7, 65, 65);

                whyNotTryLabel.Frame = new CGRect(84, 5, 79, 16);
                productTitleScroller.Frame = new CGRect(84, 20, cellOriginalWidth - 90, 38);
                CGSize productTitleSize = StringHelpers.SizeWithBounds(productTitleLabel.Text, productTitleLabel.Font, new CGSize(cellOriginalWidth - 90, 1000));

                if (productTitleSize.Height > 39)
                {
                    productTitleSize.Height = 39;
                }

                int productTitleTopOffset = 0;
                // Before iOS 7, the title is raised one point.
                if ((AppDelegate.Instance().IOSVersion) < 7.0f)
                {
                    productTitleTopOffset--;
                }

                productTitleScroller.ContentSize = new CGSize(cellOriginalWidth - 90, productTitleSize.Height);
                productTitleLabel.Frame = new CGRect(0, productTitleTopOffset, cellOriginalWidth - 95, productTitleSize.Height);

                if (shouldShowOffer && !string.IsNullOrEmpty(offerPromotion))
                {
                    // Offer text wider than the width minus 131 (189 points normally) is clamped
                    // to a 204-point label and a 223-point background. Shorter text gets its width
                    // plus 20 for the label and plus 25 for the background; for example, 100-point
                    // text gives 120 and 125.
                    if (offerPromotionSize.Width > (cellOriginalWidth - 131))
                    {
                        offerPromotionLabel.Frame = new CGRect(91, 67, cellOriginalWidth - 116, 16);
                        imageFrame.Width = cellOriginalWidth - 97;
                        imageFrame.Y = 63;
                    }
                    else
                    {
                        offerPromotionLabel.Frame = new CGRect(91, 67, offerPromotionSize.Width + 20, 16);
                        imageFrame.Width = offerPromotionSize.Width + 25;
                        imageFrame.Y = 63;
                    }

                    offerLabelBGImage.Image = stretchableOfferBackground;
                    offerLabelBGImage.Frame = imageFrame;
                    // Puts the chevron 13 points in from the background's right edge. For example,
                    // 84 + 125 - 13 = 196.
                    cheveronImageView.Frame = new CGRect((offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width) - 13, 70, cheveronImageView.Frame.Width, cheveronImageView.Frame.Height);

                    // With an offer, the price and control rows sit 37 points lower than without
                    // one, and the restricted message sits 41 points lower.
                    productPricePerQuantity.Frame = new CGRect(84, 94, 96, 19);
                    productPrice.Frame = new CGRect(cellOriginalWidth - 140, 91, 129, 21);

                    catchByweightButton.Frame = new CGRect(12, 118, 137, 30);
                    catchweightLabel.Frame = new CGRect(17, 118, 95, 30);
                    addAndRemoveComponentView.Frame = new CGRect(cellOriginalWidth - 152, 118, 140, 30);

                    restrictedMessageLabel.Frame = new CGRect(10, 158, 300, 37);
                    restrictedMessageImageView.Frame = new CGRect(4.75f, 159, 311, 37);
                }
                else
                {
                    productPricePerQuantity.Frame = new CGRect(84, 57, 96, 19);
                    productPrice.Frame = new CGRect(cellOriginalWidth - 140, 54, 129, 21);

                    catchByweightButton.Frame = new CGRect(12, 81, 137, 30);
                    catchweightLabel.Frame = new CGRect(17, 81, 95, 30);
                    addAndRemoveComponentView.Frame = new CGRect(cellOriginalWidth - 152, 81, 140, 30);

                    restrictedMessageLabel.Frame = new CGRect(10, 117, 300, 37);
                    restrictedMessageImageView.Frame = new CGRect(4.75f, 118, 311, 37);
                }
            }
            else
            {


                // Defaults for the normal layout, before the why-not-try flag and the restricted
                // message adjust them.
                float productImageTopOffset = 12f; 
                float titleTopOffset = 4.0f;
                float titleScrollYPosition = 7f;
                float priceLabelYposition = 43;
                float outOfStockMessageLabelyPosition = 59f;

                groceryActivity.Frame = new CGRect(33.0f, 34.0f, 20.0f, 20.0f);

                whyNotTryLabel.Frame = new CGRect(84, 11, 79, 16);
                // Without why-not-try, the title starts at y 10 (12 - 2). With it, the title
                // starts at y 27 (7 + 20), below the label at y 11.
                if (!isWhyNotTryAvailable)
                {
                    titleScrollYPosition = CellYStartOffset - 2.0f;
                    priceLabelYposition = titleScrollYPosition + 39f;
                    // Without why-not-try, the offer label sits at y 58 and its background keeps y
                    // 53 from the starting frame.
                    if (shouldShowOffer && !string.IsNullOrEmpty(offerPromotion))
                    {
                        if (offerPromotionSize.Width > (cellOriginalWidth - 131))
                        {
                            offerPromotionLabel.Frame = new CGRect(91, 58, cellOriginalWidth - 116, 16);
                            imageFrame.Width = cellOriginalWidth - 97;
                        }
                        else
                        {
                            offerPromotionLabel.Frame = new CGRect(91, 58, offerPromotionSize.Width + 20, 16);
                            imageFrame.Width = offerPromotionSize.Width + 25;
                        }

                        offerLabelBGImage.Image = stretchableOfferBackground;
                        offerLabelBGImage.Frame = imageFrame;
                        cheveronImageView.Frame = new CGRect((offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width) - 13, 60, cheveronImageView.Frame.Width, cheveronImageView.Frame.Height);
                    }
                }
                else
                {
                    titleScrollYPosition += 20.0f;
                    priceLabelYposition = titleScrollYPosition + 37f;
                    if (shouldShowOffer && !string.IsNullOrEmpty(offerPromotion))
                    {
                        if (offerPromotionSize.Width > (cellOriginalWidth - 131))
                        {
                            offerPromotionLabel.Frame = new CGRect(91, 72, cellOriginalWidth - 116, 16);
                            imageFrame.Width = cellOriginalWidth - 97;
                        }
                        else
                        {
                            offerPromotionLabel.Frame = new CGRect(91, 72, offerPromotionSize.Width + 20, 16);
                            imageFrame.Width = offerPromotionSize.Width + 25;
                        }

                        offerLabelBGImage.Image = stretchableOfferBackground;
                        // With why-not-try, the offer background moves to y 69 and the label sits
                        // at y 72.
                        imageFrame.Y = 69;
                        offerLabelBGImage.Frame = imageFrame;
                        cheveronImageView.Frame = new CGRect((offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width) - 13, 76, cheveronImageView.Frame.Width, cheveronImageView.Frame.Height);
                    }
                }

                // Control-row and restricted-message y values for each case: why-not-try with an
                // offer gives 122 and 162; offer only gives 108 and 146; why-not-try only gives 98
                // and 138; neither gives 81 and 122. An unavailable product uses the no-offer rows
                // even when it has offer text.
                if (shouldShowOffer && !string.IsNullOrEmpty(offerPromotion) && isAvailable)
                {
                    if (isWhyNotTryAvailable)
                    {
                        catchByweightButton.Frame = new CGRect(12, 122, 137, 31);
                        catchweightLabel.Frame = new CGRect(16, 122, 95, 30);
                        addAndRemoveComponentView.Frame = new CGRect(cellOriginalWidth - 152, 122, 140, 30);

                        restrictedMessageLabel.Frame = new CGRect(10, 162, 300, 37);
                        restrictedMessageImageView.Frame = new CGRect(4.75f, 163, 311, 37);
                    }
                    else 
                    {
                        catchByweightButton.Frame = new CGRect(12, 108, 137, 31);
                        catchweightLabel.Frame = new CGRect(16, 108, 95, 30);
                        addAndRemoveComponentView.Frame = new CGRect(cellOriginalWidth - 152, 108, 140, 30);

                        restrictedMessageLabel.Frame = new CGRect(10, 146, 300, 37);
                        restrictedMessageImageView.Frame = new CGRect(4.75f, 147, 311, 37);
                    }
                }
                else
                {
                    if(isWhyNotTryAvailable)
                    {
                        catchByweightButton.Frame = new CGRect(12, 98, 137, 31);
                        catchweightLabel.Frame = new CGRect(16, 98, 95, 30);
                        addAndRemoveComponentView.Frame = new CGRect(cellOriginalWidth - 152, 98, 140, 30);

                        restrictedMessageLabel.Frame = new CGRect(10, 138, 300, 37);
                        restrictedMessageImageView.Frame = new CGRect(4.75f, 139, 311, 37);
                    }
                    else
                    {
                        catchByweightButton.Frame = new CGRect(12, 81, 137, 31);
                        catchweightLabel.Frame = new CGRect(16, 81, 85, 30);
                        addAndRemoveComponentView.Frame = new CGRect(cellOriginalWidth - 152, 81, 140, 30);

                        restrictedMessageLabel.Frame = new CGRect(10, 122, 300, 37);
                        restrictedMessageImageView.Frame = new CGRect(4.75f, 123, 311, 37);
                    }
                }

                // A visible restricted message moves the image and title down 2 points and the new
                // or offer banner down 1 point.
                if (!restrictedMessageLabel.Hidden)
                {
                    productImageTopOffset += 2.0f;
                    titleTopOffset++;
                    titleScrollYPosition += 2.0f;
                    priceLabelYposition += 2.0f;
                    CGRect tempOfferPromolabel = offerPromotionLabel.Frame;
                    tempOfferPromolabel.Y +=  2;
                    outOfStockMessageLabelyPosition += 2.0f;
                }

                // The image sits at y 12, or y 14 when the restricted message shows.
                productImageView.Frame = new CGRect(CellXStartOffset, productImageTopOffset, 65, 65);
                offerOrNewImageView.Frame = new CGRect(4.0f, titleTopOffset, 45.0f, 45.0f);
            
                productTitleScroller.Frame = new CGRect(84, titleScrollYPosition, cellOriginalWidth - 90, 38);
                // Re-measures the title against the layout width rather than the label's width,
                // and caps it at 39 points so it stays within the 38-point scroller.
                CGSize productTitleSize = StringHelpers.SizeWithBounds(productTitleLabel.Text, productTitleLabel.Font, new CGSize(cellOriginalWidth - 90, 1000));

                if (productTitleSize.Height > 39)
                {
                    productTitleSize.Height = 39;
                }

                int productTitleTopOffset = 0;
                if ((AppDelegate.Instance().IOSVersion) < 7.0f)
                {
                    productTitleTopOffset--;
                }

                productTitleScroller.ContentSize = new CGSize(cellOriginalWidth - 90, productTitleSize.Height);
                productTitleLabel.Frame = new CGRect(0, productTitleTopOffset, cellOriginalWidth - 95, productTitleSize.Height);

                //  Adjust product price based on whether the offer is visible or not
                if (shouldShowOffer && !string.IsNullOrEmpty(offerPromotion))
                {
                    if (isWhyNotTryAvailable)
                    {
                        productPricePerQuantity.Frame = new CGRect(84, 100, 96, 19);
                        productPrice.Frame = new CGRect(cellOriginalWidth - 140, 97, 129, 21);
                    }
                    else
                    {
                        productPricePerQuantity.Frame = new CGRect(84, 84, 96, 19);
                        productPrice.Frame = new CGRect(cellOriginalWidth - 140, 81, 129, 21);
                    }
                }
                else
                {
                    if (isWhyNotTryAvailable)
                    {
                        productPricePerQuantity.Frame = new CGRect(84, 74, 96, 19);
                        productPrice.Frame = new CGRect(cellOriginalWidth - 140, 71, 129, 21);
                    }
                    else
                    {
                        productPricePerQuantity.Frame = new CGRect(84, 57, 96, 19);
                        productPrice.Frame = new CGRect(cellOriginalWidth - 140, 54, 129, 21);
                    }
                }
            }

            // While editing, the price rows go back to the plain positions, since the offer and
            // why-not-try spacing does not apply once those views are hidden.
            if (this.Editing)
            {
                productPricePerQuantity.Frame = new CGRect(84, 57, 96, 19);
                productPrice.Frame = new CGRect(cellOriginalWidth - 140, 54, 129, 21);

            }
        }

        /// <summary>
        /// Needs the background view from InitialiseCellWithDelegate; it is null before that call
        /// and after Dispose.
        /// </summary>
        public void SetBackgroundImageTo (UIImage imageToSet)
        {
            cellBackgroundImageView.Image = imageToSet;
        }

        /// <summary>
        /// Passing true hides the quantity component and false shows it.
        /// </summary>
        public void HideAddRemoveView(bool show)
        {
            addAndRemoveComponentView.Hidden = show;
        }

        static Grocery_ProductListCell Create()
        {
            // Casts the first top-level object of the nib. If that object is not this cell type,
            // the cast throws.
            return (Grocery_ProductListCell)Nib.Instantiate(null, null)[0];
        }

        protected void OnViewTapped(UIGestureRecognizer sender)
        {
            // Taps are ignored in edit mode. Otherwise the row index stored by the last UpdateCell
            // goes to the handler.
            if(!Editing)
                this.productTableViewHandler.ProductSelected(this.index);
        }

        /// <summary>
        /// Disposes the subviews listed below and sets their fields to null, so a repeated call
        /// skips them. The activity view, the quantity component and the recognisers are not
        /// touched. After this call, UpdateCell and SubviewsLayout would dereference null fields.
        /// </summary>
        public void Dispose()
        {
            if (cellBackgroundImageView != null)
            {
                cellBackgroundImageView.Dispose();
                cellBackgroundImageView = null;
            }

            if (catchByweightButton != null)
            {
                catchByweightButton.Dispose();
                catchByweightButton = null;
            }

            if (catchweightLabel != null)
            {
                catchweightLabel.Dispose();
                catchweightLabel = null;
            }

            if (cheveronImageView != null)
            {
                cheveronImageView.Dispose();
                cheveronImageView = null;
            }

            if (offerLabelBGImage != null)
            {
                offerLabelBGImage.Dispose();
                offerLabelBGImage = null;
            }

            if (offerOrNewImageView != null)
            {
                offerOrNewImageView.Dispose();
                offerOrNewImageView = null;
            }

            if (offerPromotionLabel != null)
            {
                offerPromotionLabel.Dispose();
                offerPromotionLabel = null;
            }

            if (productImageView != null)
            {
                productImageView.Dispose();
                productImageView = null;
            }

            if (productPrice != null)
            {
                productPrice.Dispose();
                productPrice = null;
            }

            if (productPricePerQuantity != null)
            {
                productPricePerQuantity.Dispose();
                productPricePerQuantity = null;
            }

            if (productTitleLabel != null)
            {
                productTitleLabel.Dispose();
                productTitleLabel = null;
            }

            if (productTitleScroller != null)
            {
                productTitleScroller.Dispose();
                productTitleScroller = null;
            }

            if (restrictedMessageImageView != null)
            {
                restrictedMessageImageView.Dispose();
                restrictedMessageImageView = null;
            }

            if (restrictedMessageLabel != null)
            {
                restrictedMessageLabel.Dispose();
                restrictedMessageLabel = null;
            }

            if (whyNotTryLabel != null)
            {
                whyNotTryLabel.Dispose();
                whyNotTryLabel = null;
            }
        }

        /// <summary>
        /// Callback shape for add, remove, offer and catch-weight presses, keyed by product id. The
        /// cell itself reports through the table handler.
        /// </summary>
        public interface IGroceryProdcutCellDelegate
        {
            void AddPressed(string productID, int quantity);

            void RemovePressed(string productID, int quantity);

            void OfferSelected(string offerID);

            void CatchByWeightTapped(object sender, string productID);
        };
        #endregion
    }


}
