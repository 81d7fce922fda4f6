/*
 * Drives a compact basket bar that shows either the basket guide price or, while basket items are
 * being changed, the signed quantity being added or removed, swapping between the two with flip
 * animations. Initialise must run first: it builds the extra activity spinner, styles the labels,
 * wires the button and sets the initial text and width. BasketUpdated and CheckUpdating then feed
 * new data in, and UpdateState turns the stored guide price into cached label text. Every text
 * change ends in SetFrameBasedOnGuidePrice, which resizes the bar and raises
 * BasketGuidePriceLabelFrameUpdate. The state field decides whether labels are written directly or
 * left to the animations.
 */
using Foundation;
using System;
using System.Diagnostics;
using UIKit;
using CoreGraphics;
using Grocery.Resources;
using Grocery.Common;
using Galtatia.iOS.UI;
using NorleVio.Core.Common;

namespace Grocery.iOS
{
    [Register("BasketBarView")]
    public partial class BasketBarView : UIView
    {

        /// <summary>
        /// Idle shows the guide price text; Updating shows the pending quantity, with the spinner
        /// in place of the basket icon.
        /// </summary>
        public enum BasketUpdatingState {
            Idle,
            Updating
        }

        /// <summary>
        /// Starts Idle so the first UpdateState writes the labels directly; only AnimateUpdating
        /// and AnimateIdle change it.
        /// </summary>
        private BasketUpdatingState state = BasketUpdatingState.Idle;
        /// <summary>
        /// Raised with the bar's new frame each time the width is recalculated, so other views can
        /// follow its size.
        /// </summary>
        public event BasketGuidePriceLabelFrameUpdateHandler BasketGuidePriceLabelFrameUpdate;

        /// <summary>
        /// Last guide price passed to BasketUpdated; zero or below selects the item-count display
        /// in UpdateState.
        /// </summary>
        private float currentGuidePrice = 0.0f;

        /// <summary>
        /// Texts computed by UpdateState and cached so AnimateIdle can flip back to them after the
        /// updating display.
        /// </summary>
        private string currentBasketGuideText = string.Empty;
        private string currentBasketStateText = string.Empty;

        /// <summary>
        /// Created in Initialise and centred on the basket icon; the updating animations use this
        /// spinner, while BasketUpdating and BasketUpdated use the designer activityView.
        /// </summary>
        GaltatiaActivityView groceryActivityView;

        public BasketBarView (IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// Call once before any other method, because groceryActivityView stays null until this
        /// runs. The passed handler is attached to the button's TouchUpInside.
        /// </summary>
        public void Initialise(EventHandler BasketButtonPressed) {
            activityView.Hidden = true;

            // Setup Activity View
            groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            groceryActivityView.Center = basketIconImageView.Center;
            groceryActivityView.Hidden = true;
            this.AddSubview(groceryActivityView);

            // Setup Labels
            basketGuidePriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
            basketGuidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            basketGuidePriceLabel.TextAlignment = UITextAlignment.Right;
            basketGuidePriceLabel.Hidden = false;

            basketStateLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(9);
            basketStateLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
            basketStateLabel.TextAlignment = UITextAlignment.Right;
            basketStateLabel.Hidden = false;

            // Add action handler for button
            basketButton.TouchUpInside += BasketButtonPressed;

            // Move the button 5pts to the right (out of the way of the guide price)
            CGRect basketButtonFrame = basketButton.Frame;
            basketButtonFrame.X = basketButtonFrame.X + 5;
            basketButton.Frame = basketButtonFrame;

            basketButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_OPEN_BASKET;

            // Sets the initial labels and bar width from currentGuidePrice, which is still zero
            // here, so the bar starts with the item-count title and "0".
            UpdateState();

            AddAccessibilityIDs();
            // Makes the whole bar one accessibility element, so VoiceOver reads the combined text
            // from the AccessibilityLabel override instead of the separate labels.
            IsAccessibilityElement = true;
        }

        /// <summary>
        /// Built from the current label text on every read, so a value given to the setter goes to
        /// the base but is not returned here. While updating it reads the adding/removing text and
        /// then the count; otherwise it reads the guide price prefix and the price.
        /// </summary>
        public override string AccessibilityLabel {
            get{
                if (state == BasketUpdatingState.Updating) {
                    return basketStateLabel.Text + " " + basketGuidePriceLabel.Text;
                } else {
                    return GroceryResources.BasketGuidePriceAccessibility + basketGuidePriceLabel.Text;
                }
            }
            set{
                base.AccessibilityLabel = value;
            }
        }

        private void AddAccessibilityIDs() {
            basketButton.SetAccessibilityId("actionbar_right_linearlayout");
            basketGuidePriceLabel.SetAccessibilityId("basket_action_bar_up");
        }

        /// <summary>
        /// Pairs with BasketUpdated, which stops this spinner and shows the price label again.
        /// </summary>
        public void BasketUpdating() {
            //Start the Activity View & hide the guide price label
            basketGuidePriceLabel.Hidden = true;
            activityView.Hidden = false;
            activityView.StartAnimating();
        }

        /// <summary>
        /// Updates the basket with the latest guide price
        /// </summary>
        /// <param name="basketGuidePrice">Basket guide price.</param>
        public void BasketUpdated(float basketGuidePrice)
        {
            //Update the frame and labels to the current guide price.
            currentGuidePrice = basketGuidePrice;
            // Runs before the label is shown again so it reappears with the new text and width.
            // While the bar is Updating, only the cached texts change and the labels keep their
            // quantity display.
            UpdateState();

            //Hide the activity & show the guide price label
            activityView.StopAnimating();
            activityView.Hidden = true;
            basketGuidePriceLabel.Hidden = false;
        }

        /// <summary>
        /// Asks the basket controller whether items are still being changed; the out quantity is
        /// the signed amount in flight and is passed on to AnimateUpdating.
        /// </summary>
        public void CheckUpdating() {
            int quantity = 0;
            if (GroceryIOC.Resolve<IBasketController>().BasketItemsAreUpdating(out quantity)) {
                AnimateUpdating(quantity);
            } else {
                AnimateIdle();
            }
        }

        /// <summary>
        /// Example: quantity -3 shows "3" with the removing text, and 2 shows "2" with the adding
        /// text. The flips and the spinner swap happen only on the call that leaves Idle; repeat
        /// calls while Updating just overwrite the text.
        /// </summary>
        private void AnimateUpdating(int quantity)
        {
            //Update the labels first before animating the state if not in updating state (to improve experience)
            string basketGuideUpdateText = Math.Abs(quantity).ToString();

            string basketStateUpdateText = GroceryResources.BasketAdding;
            if (quantity < 0) {
                basketStateUpdateText = GroceryResources.BasketRemoving;
            }

            if (state == BasketUpdatingState.Updating) {
                basketGuidePriceLabel.Text = basketGuideUpdateText;
                basketStateLabel.Text = basketStateUpdateText;
            } else {
                UIView.Transition(basketGuidePriceLabel, 0.5, UIViewAnimationOptions.TransitionFlipFromBottom, () => {
                    basketGuidePriceLabel.Text = basketGuideUpdateText;
                }, () => { });

                UIView.Transition(basketStateLabel, 0.5, UIViewAnimationOptions.TransitionFlipFromBottom, () => {
                    basketStateLabel.Text = basketStateUpdateText;
                }, () => { });

                groceryActivityView.StartAnimating();
                groceryActivityView.Hidden = false;
                basketIconImageView.Hidden = true;

                state = BasketUpdatingState.Updating;
            }
            
            //Change the center of the activity to the basket icon.
            groceryActivityView.Center = basketIconImageView.Center;
        }

        /// <summary>
        /// Leaves the labels alone unless the bar is Updating, but always re-fits the width to the
        /// cached guide text.
        /// </summary>
        private void AnimateIdle()
        {
            //Hide the activity & show the labels
            if (state == BasketUpdatingState.Updating) {
                // Refreshes the cached texts while state is still Updating, so UpdateState does
                // not write the labels itself and the flips below can show the change.
                UpdateState();

                UIView.Transition(basketGuidePriceLabel, 0.5, UIViewAnimationOptions.TransitionFlipFromBottom, () => {
                    basketGuidePriceLabel.Text = currentBasketGuideText;
                }, () => { });

                UIView.Transition(basketStateLabel, 0.5, UIViewAnimationOptions.TransitionFlipFromBottom, () => {
                    basketStateLabel.Text = currentBasketStateText;
                }, () => { });

                groceryActivityView.StopAnimating();
                groceryActivityView.Hidden = true;
                basketIconImageView.Hidden = false;

                // Set after the flips so the next AnimateUpdating call animates again.
                state = BasketUpdatingState.Idle;
            }

            SetFrameBasedOnGuidePrice(currentBasketGuideText);
        }

        private void UpdateState() {
            float maxCurrency = GroceryIOC.Resolve<ILanguageController>().CurrencyMaximum();
            string newBasketGuideText = string.Empty;
            string newBasketStateText = string.Empty;
            // Example: with a currency maximum of 1000, a price of 1200 shows the maximum
            // formatted without symbol or decimals followed by "+", 45.5 shows the full formatted
            // currency, and 0 shows "0" under the items title.
            if (currentGuidePrice > 0) { // value - display guide price
                newBasketStateText = GroceryResources.AVOCADO_HEADER_BASKET_GUIDEPRICE_TITLE;
                if (currentGuidePrice >= maxCurrency) {
                    newBasketGuideText = string.Format("{0}+", GroceryFormatter.FormatCurrencyNoSymbolNoDecimals(maxCurrency));
                } else {
                    newBasketGuideText = GroceryFormatter.FormatCurrency(currentGuidePrice);
                }
            } else {
                newBasketStateText = GroceryResources.AVOCADO_HEADER_BASKET_ITEMS_TITLE;
                newBasketGuideText = "0";
            }

            currentBasketGuideText = newBasketGuideText;
            currentBasketStateText = newBasketStateText;

            // While Updating, the labels show a quantity, so only the cached texts change here;
            // AnimateIdle later flips them in.
            if (state == BasketUpdatingState.Idle) {
                basketGuidePriceLabel.Text = newBasketGuideText;
                basketStateLabel.Text = newBasketStateText;
            }

            SetFrameBasedOnGuidePrice(newBasketGuideText);
        }

        /// <summary>
        /// Measures the text in the label's current font and raises the width to at least 66, so
        /// short strings such as "0" still get a 66pt label.
        /// </summary>
        private CGSize GuidePriceLabelSize(string guidePrice) {
            // Setup new width for sizing
            CGSize labelSize = new CGSize(1000, basketGuidePriceLabel.Frame.Height);

            CGSize labelTextSize = guidePrice.SizeWithoutBounds (basketGuidePriceLabel.Font);
            if (labelTextSize.Width < 66) labelTextSize.Width = 66;
            return labelTextSize;
        }

        private void SetFrameBasedOnGuidePrice(string guidePrice) {
            CGSize guidePriceLabelSize = GuidePriceLabelSize (guidePrice);
            // Example: a 66pt label gives a 101pt bar. If the bar was 120pt wide, differenceWidth
            // is 19 and X moves right by 19, so the right edge stays put while the bar shrinks
            // from the left.
            nfloat basketBarSizeToAdd = guidePriceLabelSize.Width + 15 + 20; // 15 padding + 20 buffer
            nfloat differenceWidth = Frame.Width - basketBarSizeToAdd;

            Frame = new CGRect (Frame.X + differenceWidth, 0, guidePriceLabelSize.Width+15+20, Frame.Height);
            basketGuidePriceLabel.Frame = new CGRect (basketGuidePriceLabel.Frame.X, basketGuidePriceLabel.Frame.Y, guidePriceLabelSize.Width, basketGuidePriceLabel.Frame.Height);
            basketStateLabel.Frame = new CGRect (basketStateLabel.Frame.X, basketStateLabel.Frame.Y, guidePriceLabelSize.Width, basketStateLabel.Frame.Height);
            // Handler exceptions are logged and swallowed so a failing listener does not stop the
            // resize.
            if (BasketGuidePriceLabelFrameUpdate != null) {
                try {
                    BasketGuidePriceLabelFrameUpdate (Frame);
                } catch (Exception ex) {
                    CoreContext.CoreContextManager.Logger.LogMessage (NorleVio.Core.Logger.LogTypes.Error, NorleVio.Core.Logger.LogLevels.Low,string.Format("*** Exception in Provider ProviderUpdating event :{0}",ex.Message));
                }
            }
        }
    }
}
