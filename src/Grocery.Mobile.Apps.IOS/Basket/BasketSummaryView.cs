/*
 * Shows a basket summary strip with item count, multi-buy savings, points and guide price, built
 * from outlets that the interface loader wires into this view. Initialise must run first: it sets
 * fonts and frames, creates the activity spinner and fills the values through
 * UpdateSummaryDetails. CheckUpdating asks the basket controller whether an update is running and
 * switches between a greyed, spinning look and the normal look through HandleAnimation.
 * HandleErrorState greys the labels and shows an error icon. The fields basketSummaryState and
 * shouldAnimate carry state between these calls.
 */
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    /// <summary>
    /// The Register attribute exposes the class to the Objective-C runtime under this name, so an
    /// interface file can create it and fill the Outlet properties.
    /// </summary>
    [Register ("BasketSummaryView")]
	public class BasketSummaryView : UIView
	{
        [Outlet]
        private UILabel clubCardPointsDataLabel { get; set; }

        /// <summary>
        /// Hidden by Initialise and by each HandleAnimation call; only HandleErrorState makes it
        /// visible.
        /// </summary>
        [Outlet]
        UIImageView exclamatoryImageView { get; set; }

        [Outlet]
        private UILabel clubcardPointsLabel { get; set; }

        [Outlet]
        private UILabel guidePriceDataLabel { get; set; }

        [Outlet]
        private UILabel guidePriceLabel { get; set; }

        [Outlet]
        private UILabel itemsDataLabel { get; set; }

        [Outlet]
        private UILabel itemsLabel { get; set; }

        [Outlet]
        private UIImageView lineDividerImageView { get; set; }

        [Outlet]
        private UILabel savingsDataLabel { get; set; }

        [Outlet]
        private UILabel savingsLabel { get; set; }

        /// <summary>
        /// Visible only when Initialise receives a drop-down handler; DropDownShown swaps its arrow
        /// image.
        /// </summary>
        [Outlet]
        private UIButton showEmptySubstitutionButton { get; set; }

        /// <summary>
        /// Created in Initialise, so it is null until that call and HandleAnimation needs
        /// Initialise to have run.
        /// </summary>
        private GaltatiaActivityView groceryActivityView;

        /// <summary>
        /// Origin of the spinner in this view's coordinates; its size comes from the spinner
        /// itself.
        /// </summary>
        private readonly CGPoint ActivityLocation = new CGPoint(152, 19);
        /// <summary>
        /// Starting as Idle makes the first CheckUpdating always reach HandleAnimation, even when
        /// no update is running.
        /// </summary>
        private BasketSummaryState basketSummaryState = BasketSummaryState.Idle;
        /// <summary>
        /// Last decision made in CheckUpdating, kept so later calls can tell whether it changed.
        /// </summary>
        private bool shouldAnimate = false;

        /// <summary>
        /// Used when the native side creates the view; it does no setup, so labels keep their
        /// interface-file styling until Initialise runs.
        /// </summary>
        public BasketSummaryView (IntPtr ptr) : base (ptr)
		{
		}

        /// <summary>
        /// A null handler gives the layout without a drop-down, with the guide price labels moved
        /// right; any other handler shows the button and sends its taps to the handler.
        /// </summary>
        public void Initialise(BasketEntity basketEntity, int clubcardPoints, float multiBuySavings, EventHandler dropDownButtonPressedHandler)
        {
            guidePriceLabel.TextAlignment = UITextAlignment.Right;
            if (dropDownButtonPressedHandler != null)
            {
                showEmptySubstitutionButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_BASKET_OPTIONS;
                showEmptySubstitutionButton.Hidden = false;
                // Each call adds another subscription, so calling Initialise twice with the same
                // handler runs it twice per tap.
                showEmptySubstitutionButton.TouchUpInside += dropDownButtonPressedHandler;
                guidePriceLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(11.0f);
                guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                // With the button shown, the label's right edge is 160 + 111 = 271 and the value's
                // is 190 + 82 = 272, leaving room for the button on the right.
                guidePriceLabel.Frame = new CGRect(160, 13, 111, 13);

                guidePriceDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(18.0f);
                guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                guidePriceDataLabel.Frame = new CGRect(190, 30, 82, 17);
            }
            else
            {
                // Without a handler the button and divider are hidden, and the frames set at the
                // end of this branch put both right edges at 310 (97 + 213 and 228 + 82).
                showEmptySubstitutionButton.Hidden = true;
                lineDividerImageView.Hidden = true;
                guidePriceLabel.Frame = new CGRect(250, guidePriceLabel.Frame.Y, guidePriceLabel.Frame.Width, guidePriceLabel.Frame.Height);
                guidePriceDataLabel.Frame = new CGRect(232, guidePriceDataLabel.Frame.Y, guidePriceDataLabel.Frame.Width, guidePriceDataLabel.Frame.Height);

                guidePriceLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(11.0f);
                guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                guidePriceLabel.Frame = new CGRect(97, 13, 213, 13);

                guidePriceDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(18.0f);
                guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                guidePriceDataLabel.Frame = new CGRect(228, 30, 82, 17);
            }

            guidePriceLabel.Text = GroceryResources.BasketSummaryGuidePrice;

            itemsLabel.Text = GroceryResources.BasketSummaryItems;
            itemsLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(11.0f);
            itemsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            itemsLabel.Frame = new CGRect(9, 13, 29, 13);
            // SizeToFit resizes the frame to the localised text, so the width set above is only a
            // starting value while the origin is kept.
            itemsLabel.SizeToFit();

            savingsLabel.Text = GroceryResources.BasketSummarySavings;
            savingsLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(11.0f);
            savingsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            savingsLabel.Frame = new CGRect(49, 13, 51, 26);
            savingsLabel.SizeToFit();

            clubcardPointsLabel.Text = GroceryResources.LHN_CLUBCARD_POINTS;
            clubcardPointsLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(11.0f);
            clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            clubcardPointsLabel.Frame = new CGRect(143, 13, 164, 26);
            clubcardPointsLabel.SizeToFit();

            // A new spinner is created and added as a subview on every Initialise call, and it
            // stays hidden until HandleAnimation shows it.
            groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            groceryActivityView.Frame = new CGRect(ActivityLocation,
                                                   groceryActivityView.Frame.Size);
            AddSubview(groceryActivityView);
            groceryActivityView.Hidden = true;
            exclamatoryImageView.Hidden = true;
            // Loaded now but kept hidden until HandleErrorState.
            exclamatoryImageView.Image = UIImage.FromBundle("Images/LoaderError/general_error_small.png");

            itemsDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);
            itemsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            itemsDataLabel.Frame = new CGRect(9, 33, 29, 14);

            savingsDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);
            savingsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            savingsDataLabel.Frame = new CGRect(49, 33, 52, 14);

            clubCardPointsDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);
            clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            clubCardPointsDataLabel.Frame = new CGRect(142.5f, 33, 47, 14);

            // Must follow the font and frame setup, because UpdateSummaryDetails measures the
            // guide price with the current font and anchors it to the current frame's right edge.
            UpdateSummaryDetails(basketEntity, clubcardPoints, multiBuySavings);
            AddAccessibilityIDs();
            var appOptions = GroceryIOC.Resolve<IAppOptions>();
            // When this option is on, only the items and guide price columns stay visible. The
            // else branch shows them again, so a later call can undo an earlier hide.
            if (appOptions.GetApplicationOption(ApplicationOption.HideSubstituteAndPickerNote))
            {
                clubCardPointsDataLabel.Hidden = true;
                clubcardPointsLabel.Hidden = true;
                savingsLabel.Hidden = true;
                savingsDataLabel.Hidden = true;
            }
            else
            {
                clubCardPointsDataLabel.Hidden = false;
                clubcardPointsLabel.Hidden = false;
                savingsLabel.Hidden = false;
                savingsDataLabel.Hidden = false;
            }
        }

        /// <summary>
        /// Gives the value labels and the button fixed identifiers, which stay the same whatever
        /// the localised label text is.
        /// </summary>
        private void AddAccessibilityIDs()
        {
            itemsDataLabel.SetAccessibilityId("basket_items_count");
            savingsDataLabel.SetAccessibilityId("basket_saving");
            clubCardPointsDataLabel.SetAccessibilityId("basket_clubcard_count");
            guidePriceDataLabel.SetAccessibilityId("basket_guide_price");
            showEmptySubstitutionButton.SetAccessibilityId("basket_dropdown_layout");
        }

        #region OVERIDES
        /// <summary>
        /// The getter always rebuilds the text from the four value labels, filling the resource's
        /// placeholders in the order items, savings, points, guide price. A value passed to the
        /// setter goes to the base class, but this getter never reads it back.
        /// </summary>
        public override string AccessibilityLabel
        {
            get
            {
                return string.Format(GroceryResources.BasketSummary, itemsDataLabel.Text,
                                     savingsDataLabel.Text, clubCardPointsDataLabel.Text, guidePriceDataLabel.Text);
            }
            set
            {
                base.AccessibilityLabel = value;
            }
        }

        #endregion

        /// <summary>
        /// Can be called again after Initialise to refresh the values; it keeps the guide price
        /// right-aligned against its frame.
        /// </summary>
        public void UpdateSummaryDetails(BasketEntity basketEntity, int clubCardPoints, float multiBuySavings)
        {
            // A null basket shows a zero price formatted as currency and an item count of "0".
            if (basketEntity != null)
            {
                guidePriceDataLabel.Text = GroceryFormatter.FormatCurrency(basketEntity.BasketGuidePrice);
                itemsDataLabel.Text = basketEntity.TotalItemsCount.ToString();
            }
            else
            {
                guidePriceDataLabel.Text = GroceryFormatter.FormatCurrency(0.0f);
                itemsDataLabel.Text = "0";
            }

            // Right-aligns by keeping the frame's right edge fixed and fitting the width to the
            // text. With the button shown the frame is X 190 and width 82, so its right edge is
            // 272; text 50 wide gives X 222 and width 50, still ending at 272. Repeated calls keep
            // the same edge.
            CGRect guidePriceFrame = guidePriceDataLabel.Frame;
            CGSize boundingSize = guidePriceDataLabel.Text.SizeWithoutBounds(guidePriceDataLabel.Font);
            guidePriceDataLabel.Frame = new CGRect(guidePriceFrame.Right - boundingSize.Width,
                                                   guidePriceFrame.Y,
                                                   boundingSize.Width,
                                                   guidePriceFrame.Height);

            // Builds the points value as the number in bold 16 followed by a smaller bold 10
            // "Pts", so 120 appears as "120Pts" with a small suffix.
            var clubcardPointsString = new NSMutableAttributedString(clubCardPoints.ToString(),
                                                                     UIFontExtensions.HelveticaNeueBoldFont(16.0f),
                                                                     UIColorExtensions.GaltatiaDarkGrey());

            var pointsString = new NSMutableAttributedString("Pts",
                                                             UIFontExtensions.HelveticaNeueBoldFont(10.0f),
                                                             UIColorExtensions.GaltatiaDarkGrey());

            clubcardPointsString.Append(pointsString);
            clubCardPointsDataLabel.AttributedText = clubcardPointsString;

            // Savings are formatted as currency straight from the float that was passed in, with
            // no null or zero special case.
            savingsDataLabel.Text = GroceryFormatter.FormatCurrency(multiBuySavings);
        }

        private void SetShowEmptySubstitutionButtonImage(UIImage image)
        {
            showEmptySubstitutionButton.SetImage(image, UIControlState.Normal);
        }

        /// <summary>
        /// Nothing here remembers the state, so the caller must call this on every open and close
        /// to keep the arrow in step: up when shown, down when hidden.
        /// </summary>
        public void DropDownShown(bool shown)
        {
            if (shown)
            {
                showEmptySubstitutionButton.SetImage(UIImage.FromFile("Images/Basket/arrow_up_button.png"), UIControlState.Normal);
            }
            else
            {
                showEmptySubstitutionButton.SetImage(UIImage.FromFile("Images/Basket/arrow_down_button.png"), UIControlState.Normal);
            }
        }

        public void CheckUpdating()
        {
            int itemCount = 0;
            // This local hides the field of the same name. The view animates when basket items are
            // updating or the basket status is Updating; the item count that comes out is not
            // used.
            bool shouldAnimate = GroceryIOC.Resolve<IBasketController>().BasketItemsAreUpdating(out itemCount) || GroceryIOC.Resolve<IBasketController>().BasketStatus() == BasketUpdateStatus.Updating;

            // Runs HandleAnimation when the decision changes or the state is Idle, so in Idle a
            // false result hides the spinner again on every call. In the Error state with an
            // unchanged decision nothing happens and the error look remains; a change to true
            // moves to Animating.
            if (this.shouldAnimate != shouldAnimate || basketSummaryState == BasketSummaryState.Idle)
            {
                HandleAnimation(shouldAnimate);
                this.shouldAnimate = shouldAnimate;
            }
        }

        /// <summary>
        /// Always hides the error icon first. It then sets the state and fades all eight labels
        /// over 0.2 seconds, to loading grey while animating or back to dark grey when idle.
        /// </summary>
        private void HandleAnimation(bool animation)
        { 
            exclamatoryImageView.Hidden = true;
            if (animation)
            {
                basketSummaryState = BasketSummaryState.Animating;
                groceryActivityView.Hidden = false;
                // The spinner is shown before StartAnimating so it is visible as soon as it begins
                // to spin.
                groceryActivityView.StartAnimating();

                UIView.Animate(0.2, ()=>{
                    itemsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                    savingsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                    clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                    guidePriceLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                    itemsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                    savingsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                    clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                    guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                });
            }
            else
            {
                basketSummaryState = BasketSummaryState.Idle;
                groceryActivityView.StopAnimating();
                groceryActivityView.Hidden = true;

                UIView.Animate(0.2, ()=>{
                    itemsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    savingsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    itemsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    savingsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                });
            }
        }

        /// <summary>
        /// Changes colours at once, with no fade. It leaves the shouldAnimate field as it is, so a
        /// later CheckUpdating leaves the error look only once the updating decision changes.
        /// </summary>
        public void HandleErrorState()
        {
            basketSummaryState = BasketSummaryState.Error;
            exclamatoryImageView.Hidden = false;
            itemsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            savingsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            guidePriceLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            itemsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            savingsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
        }

        /// <summary>
        /// Changes only the X positions. Because UpdateSummaryDetails anchors to the frame's
        /// current right edge, values set after this call line up with the new X 216 plus the
        /// current width.
        /// </summary>
        public void AdjustLabelsForDashboardDisplay()
        {
            guidePriceLabel.Frame = new CGRect(236, guidePriceLabel.Frame.Y, guidePriceLabel.Frame.Width, guidePriceLabel.Frame.Height);
            guidePriceDataLabel.Frame = new CGRect(216, guidePriceDataLabel.Frame.Y, guidePriceDataLabel.Frame.Width, guidePriceDataLabel.Frame.Height);
        }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a second call do nothing,
        /// and any later use of these labels in the methods above would meet null.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (clubCardPointsDataLabel != null)
            {
                clubCardPointsDataLabel.Dispose();
                clubCardPointsDataLabel = null;
            }

            if (exclamatoryImageView != null)
            {
                exclamatoryImageView.Dispose();
                exclamatoryImageView = null;
            }

            if (clubcardPointsLabel != null)
            {
                clubcardPointsLabel.Dispose();
                clubcardPointsLabel = null;
            }

            if (guidePriceDataLabel != null)
            {
                guidePriceDataLabel.Dispose();
                guidePriceDataLabel = null;
            }

            if (guidePriceLabel != null)
            {
                guidePriceLabel.Dispose();
                guidePriceLabel = null;
            }

            if (itemsDataLabel != null)
            {
                itemsDataLabel.Dispose();
                itemsDataLabel = null;
            }

            if (itemsLabel != null)
            {
                itemsLabel.Dispose();
                itemsLabel = null;
            }

            if (lineDividerImageView != null)
            {
                lineDividerImageView.Dispose();
                lineDividerImageView = null;
            }

            if (savingsDataLabel != null)
            {
                savingsDataLabel.Dispose();
                savingsDataLabel = null;
            }

            if (savingsLabel != null)
            {
                savingsLabel.Dispose();
                savingsLabel = null;
            }

            if (showEmptySubstitutionButton != null)
            {
                showEmptySubstitutionButton.Dispose();
                showEmptySubstitutionButton = null;
            }
        }
    }
}
