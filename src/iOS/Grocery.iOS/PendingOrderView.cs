/*
 * Lays out a pending-order card from a nib: the slot date as day, number and month, the delivery
 * type, a shortened delivery time and address line, the order number and the guide price.
 * Initialize sets fixed fonts, colours, the background and static texts. SetLabelTitles fills the
 * per-order values from a PendingOrderEntity and reshapes the DeliveryInformation text by cutting
 * the words from "on" through "between". The outlets come from the designer, and
 * ReleaseDesignerOutlets disposes them.
 */
using System;
using System.Drawing;
using System.Linq;
using NorleVio.Grocery.Entity.Tactical;
using CoreGraphics;
using Foundation;
using Galtatia.Common.General;
using Galtatia.iOS.UI;
using UIKit;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("PendingOrderView")]
    public class PendingOrderView : UIView
    {
        const string HomeDelivery = "Home delivery";
        const string ClickCollectDelivery = "Click & collect";
        
        public PendingOrderView (IntPtr handle) : base (handle)
        {
        }
        
        /// <summary>
        /// Sets only styling and fixed text, so it can run before any order is known. The per-order
        /// values come from SetLabelTitles.
        /// </summary>
        public void Initialize(){
            dayLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (10f);
            dateLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (40f);
            monthLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (10f);
            pendingLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (12f);
            deliveryTypeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
            addressLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (13f);
            orderLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
            orderNumberLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (13f);
            guideLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (13f);
            guidePriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (13f);
            
            dayLabel.TextColor = UIColorExtensions.GaltatiaRed ();
            dateLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
            monthLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
            pendingLabel.TextColor = UIColorExtensions.TextWhiteColor ();
            deliveryTypeLabel.TextColor = UIColorExtensions.GaltatiaRed ();
            addressLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
            orderLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
            orderNumberLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
            guideLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
            guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
            calenderImageView.BackgroundColor = UIColorExtensions.GaltatiaGreyButtonPressedStateBackgroundColor ();
            pendingLabel.BackgroundColor = UIColorExtensions.GaltatiaBlue();
            
            // The insets are top 3, left 3, bottom 4, right 4. Those edges of the keyline panel
            // stay fixed while the middle stretches.
            pengingOrderViewBackgroundImageView.Image = UIImage.FromBundle ("Images/Backgrounds/panel_white_keyline_stretchable.png")
                .CreateResizableImage(new UIEdgeInsets(3,3,4,4));
            pendingLabel.Text = "PENDING";
            orderLabel.Text = "Order number:";
            guideLabel.Text = GroceryResources.AVOCADO_ORDER_GUIDE_PRICE_LABEL;
        }
        
        public void SetLabelTitles(PendingOrderEntity pendingOrder)
        {
            // Reading Value on a null slot start throws InvalidOperationException, so the entity
            // must carry a slot start time.
            var date = pendingOrder.SlotDateTimeStart.Value;
            dayLabel.Text = Formatter.FormatWeekDay (date);
            dateLabel.Text = Formatter.FormatDay (date);
            // A one-character day, such as "5", is shifted 2 points left. The shift is relative to
            // the current frame, so each call with a one-digit day moves it again.
            if (dateLabel.Text.Count () == 1) {
                dateLabel.Frame = new CGRect (dateLabel.Frame.X - 2, dateLabel.Frame.Y, dateLabel.Frame.Width, dateLabel.Frame.Height);
            }
            monthLabel.Text = Formatter.FormatMonth (date);
            // Only the HomeDelivery slot type gets the home text; every other slot type is shown
            // as click and collect.
            if (pendingOrder.SlotType == NorleVio.Grocery.SlotType.HomeDelivery) {
                deliveryTypeLabel.Text = GroceryResources.Avocado_Home_delivery;
            } else {
                deliveryTypeLabel.Text = GroceryResources.Avocado_Click_and_Collect;
            }        
            
            var pendingTime = pendingOrder.DeliveryInformation;
            // Splitting on single spaces turns a double space into an empty word, which is copied
            // back followed by a space.
            var splitPendingTime = pendingTime.Split (new char[]{ ' ' });
            var onIndex = 0;
            var betweenIndex = 0;
            var galtatiaTime = string.Empty;
            
            // If "on" or "between" appears more than once, the last occurrence wins. If a word is
            // missing, its index stays 0.
            for (var i = 0; i < splitPendingTime.Count (); i++) {
                if (splitPendingTime [i].Equals ("on"))
                    onIndex = i;
                if (splitPendingTime [i].Equals ("between"))
                    betweenIndex = i;
            }
            // For the words "A B on C D between E F", onIndex is 2 and betweenIndex is 4. At i = 1
            // the output gets "B, " and i jumps to 4, so the next word written is "E". The result
            // is "A B, E F".
            for (var i = 0; i < splitPendingTime.Count (); i++) {
                // With no "on", or "on" as the first word, onIndex − 1 is −1 and nothing matches,
                // so every word is copied unchanged.
                if (i == onIndex - 1) {
                    galtatiaTime += splitPendingTime [i];
                    galtatiaTime += ", ";
                    // If "between" is missing or comes earlier, Math.Max keeps i where it is and
                    // nothing is skipped. In that case "on" stays in the text: "A B on C" becomes
                    // "A B, on C".
                    i = Math.Max (i, betweenIndex);
                } else {
                    galtatiaTime += splitPendingTime [i];
                    galtatiaTime += " ";
                }
            }
            // These prefixes are removed wherever they appear, and the space left before the next
            // word is cleared by the Trim below.
            galtatiaTime = galtatiaTime.Replace ("Collect -", string.Empty);
            galtatiaTime = galtatiaTime.Replace ("Collect-", string.Empty);
            galtatiaTime = galtatiaTime.Replace ("C&C -", string.Empty);
            galtatiaTime = galtatiaTime.Replace ("C&C-", string.Empty);
            addressLabel.Text = galtatiaTime.Trim ();
            
            orderNumberLabel.Text = pendingOrder.OrderNumber;
            guidePriceLabel.Text = pendingOrder.GuidePrice;           
        }

        [Outlet]
        UILabel addressLabel { get; set; }

        [Outlet]
        UIImageView calenderImageView { get; set; }

        [Outlet]
        UILabel dateLabel { get; set; }

        [Outlet]
        UILabel dayLabel { get; set; }

        [Outlet]
        UILabel deliveryTypeLabel { get; set; }

        [Outlet]
        UILabel guideLabel { get; set; }

        [Outlet]
        UILabel guidePriceLabel { get; set; }

        [Outlet]
        UILabel monthLabel { get; set; }

        [Outlet]
        UILabel orderLabel { get; set; }

        [Outlet]
        UILabel orderNumberLabel { get; set; }

        [Outlet]
        UILabel pendingLabel { get; set; }

        [Outlet]
        UIImageView pengingOrderViewBackgroundImageView { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and then clears it, so repeated calls do nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (pengingOrderViewBackgroundImageView != null) {
                pengingOrderViewBackgroundImageView.Dispose ();
                pengingOrderViewBackgroundImageView = null;
            }
            if (calenderImageView != null) {
                calenderImageView.Dispose ();
                calenderImageView = null;
            }
            if (dayLabel != null) {
                dayLabel.Dispose ();
                dayLabel = null;
            }
            if (dateLabel != null) {
                dateLabel.Dispose ();
                dateLabel = null;
            }
            if (monthLabel != null) {
                monthLabel.Dispose ();
                monthLabel = null;
            }
            if (pendingLabel != null) {
                pendingLabel.Dispose ();
                pendingLabel = null;
            }
            if (deliveryTypeLabel != null) {
                deliveryTypeLabel.Dispose ();
                deliveryTypeLabel = null;
            }
            if (addressLabel != null) {
                addressLabel.Dispose ();
                addressLabel = null;
            }
            if (orderLabel != null) {
                orderLabel.Dispose ();
                orderLabel = null;
            }
            if (orderNumberLabel != null) {
                orderNumberLabel.Dispose ();
                orderNumberLabel = null;
            }
            if (guideLabel != null) {
                guideLabel.Dispose ();
                guideLabel = null;
            }
            if (guidePriceLabel != null) {
                guidePriceLabel.Dispose ();
                guidePriceLabel = null;
            }
        }
    }
}
