/*
 * Shows the result of reserving a delivery or collection slot: it asks deliverySlotController to
 * refresh the chosen slot and listens to that controller's updating, updated and error events. On
 * success it fills in the date, time window, service charge, address and expiry message, and
 * optionally a surcharge banner. On failure it shows an alert whose callback either re-requests
 * the slot or moves on. Event subscription is tracked by a flag so that ViewDidLoad and Dispose
 * add and remove the handlers exactly once each.
 */
using System;
using System.Globalization;

using Foundation;
using UIKit;
using CoreGraphics;
using NorleVio.Core.ActionVOs;

using Grocery.Common;
using Grocery.Resources;
using NorleVio.Grocery;
using System.Linq;
using Grocery.Clubcard.Bridge;
using CoreAnimation;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	public partial class SlotBookConfirmationViewController : GroceryViewController
	{
		/// <summary>
		/// True only while the three deliverySlotController handlers are attached;
		/// AddGetChosenSlotHandlers compares against it so a repeated add or remove does nothing.
		/// </summary>
		private bool chosenSlotEventHandlersAdded = false;
        /// <summary>
        /// This and the next two status codes are the ones that get an OK/Retry alert instead of a
        /// plain OK alert in HandleChosenSlotUpdateError.
        /// </summary>
        private const int APIException = 2250;
        private const int GroceryWebException = 2255;
        private const int APIDBException = 2260;
        private ISurchargeController surchargeController;

        // Continue Button
        private UIButton continueButton;
        /// <summary>
        /// Fixed frame for the continue button, in responseInfoView's coordinates, since the button
        /// is added to that view rather than to the root view.
        /// </summary>
        private readonly CGRect ContinueButtonRect = new CGRect(5, 213, 310, 40);

		public SlotBookConfirmationViewController() : base ("SlotBookConfirmationViewController", null, false, false, false, false, false)
		{
		    surchargeController = GroceryIOC.Resolve<ISurchargeController> ();
		}

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning ();
		}

        public override bool ShouldAllowLHNDrag() {
            // Side-menu dragging is turned off while the basket is on screen or an order is being
            // amended; otherwise the base class decides.
            if (AppDelegate.Instance().IsBasketShown () || groceryController.IsInAmendOrderMode()) {
                return (false);
            }
            else {
                return (base.ShouldAllowLHNDrag());
            }
        }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

            this.Title = GroceryResources.Avocado_Slot_Reserved;
			deliveryTypeLabel.TextColor = UIColorExtensions.GaltatiaSubMenuTextSelectedColour ();
			deliveryToLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			weekDayLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();
			dayLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			monthLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			message.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			secondMessage.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			secondMessage.Text = GroceryResources.Avocado_Slot_Reserved_Message2;

            // The button is built in code at the fixed rect's size and then given that rect as its
            // frame; it is not an outlet, so ReleaseDesignerOutlets does not dispose it.
            continueButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Continue_Button_Title, ContinueButtonRect.Size);
            continueButton.Font = UIFontExtensions.HelveticaNeueBoldFont(18);
            continueButton.Frame = ContinueButtonRect;
            continueButton.TouchUpInside += ContinueButtonPressed;
            responseInfoView.AddSubview(continueButton);
			// The second message stays hidden until a successful response for an available slot
			// reveals it in HandleChosenSlotUpdated.
			secondMessage.Hidden = true;
			// Handlers must be attached before RefreshChosenSlot is called, or the
			// updating/updated/error events raised for this request would go unheard.
			AddGetChosenSlotHandlers (true);
			deliverySlotController.RefreshChosenSlot ();
            AddAccessibilityIDs();
		}

        private void AddAccessibilityIDs()
        {
            this.continueButton.SetAccessibilityId("continue_btn");
            this.View.SetAccessibilityId("Slot_Confirmation_home_accessibility_id");
            this.betweenHeader.SetAccessibilityId ("slot_reserved_time");
			this.weekDayLabel.SetAccessibilityId("slot_reserved_day");
			this.dayLabel.SetAccessibilityId("slot_reserved_date");
		    this.monthLabel.SetAccessibilityId("slot_reserved_month");
		    this.deliveryToLabel.SetAccessibilityId("slot_delivaryAddress");
        }

        public override bool ShouldShowAmendBar()
        {
            return false;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            var _analyticsController = GroceryIOC.Resolve<IAnalyticsController>();

            _analyticsController.TrackPageName("Slot Confirmation", false);
        }
	    
        /// <summary>
        /// Retry path used by the error alert: issues the same refresh again, so the same three
        /// handlers receive the outcome.
        /// </summary>
        void ReSendAgain ()
		{
			deliverySlotController.RefreshChosenSlot ();
		}

        void ContinueButtonPressed(object sender, EventArgs e)
        {
			AppDelegate.Instance().ContinueAfterSlotBooking();
    	}

		/// <summary>
		/// Shows the progress indicator while the chosen slot is being fetched; each handler below
		/// hides it again.
		/// </summary>
		void HandleChosenSlotUpdating ()
		{    ShowProgress (true, true);
		}

		void HandleChosenSlotUpdateError (NorleVio.Core.ActionVOs.ActionResponse response)
		{   ShowProgress (false, false);
		
            // The status code is cast to int so it can match the three constants; any other code,
            // including unexpected ones, gets a plain OK alert. Both alerts route their button
            // press to HandleChosenslotErrorAlert.
            switch((int)response.ResponseVO.StatusCode) {
                case APIException:
                case GroceryWebException:
                case APIDBException: 
    				AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleChosenslotErrorAlert);
    				break;
                default :
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleChosenslotErrorAlert);
                    break;
			}
		}

		void HandleChosenSlotUpdated (NorleVio.Core.ActionVOs.ActionResponse response)
		{	
			// Status 0 is treated as success; every other code is passed on to the error handler,
			// which also hides the progress indicator.
			if (response.ResponseVO.StatusCode == 0) {
				ShowProgress (false, false);
				
				// responseInfoView is unhidden on every successful response, but its labels are
				// filled only when the slot is still available; otherwise it shows whatever the
				// nib holds.
				responseInfoView.Hidden = false;

				if (deliverySlotController.ChosenSlotDetails ().IsDeliverySlotAvailable) {
                    // Analytics records the slot's type id, or the literal "HomeDelivery" when the
                    // id is null.
                    if (deliverySlotController.ChosenSlotDetails().SlotTypeID != null) {
                        GroceryIOC.Resolve<IAnalyticsController>().TrackSlotbooked(deliverySlotController.ChosenSlotDetails().SlotTypeID);
                    }
                    else {
                        GroceryIOC.Resolve<IAnalyticsController>().TrackSlotbooked("HomeDelivery");
                    }
                    
					secondMessage.Hidden = false;
					SetUpDataReservedSlotFields (deliverySlotController.ChosenSlotDetails ());

					// Any slot type other than HomeDelivery is labelled as click and collect.
					if (deliverySlotController.ChosenSlotDetails ().SlotType == SlotType.HomeDelivery) {
						deliveryTypeLabel.Text = GroceryResources.Avocado_Home_delivery;
					} else {
						deliveryTypeLabel.Text = GroceryResources.Avocado_Click_and_Collect;
					}
				}
			} else {
				HandleChosenSlotUpdateError (response);
			}
		}
        
		/// <summary>
		/// Fills the reservation labels from the chosen slot. SlotStartTime, SlotEndTime and
		/// SlotExpiryTime are read through .Value, so all three must be non-null or
		/// InvalidOperationException is thrown.
		/// </summary>
		private void SetUpDataReservedSlotFields (NorleVio.Grocery.Entity.Tactical.ChosenSlotEntity chosenSlot)
		{
            if (surchargeController.IsSurchargeApplied())
            {
                // The surcharge banner is loaded from its nib and pinned to the root view's
                // top-left corner; its tap handler pushes the surcharge information screen.
                var surchargeV = UIViewExtensions.LoadViewFromNib("SurchargeView", this.View) as SurchargeView;
                surchargeV.Initialize(this.View.BackgroundColor, ShowTheSurchargeInformation);
                var surcFrame = surchargeV.Frame;
                surcFrame.Y = 0;
                surcFrame.X = 0;
                surchargeV.Frame = surcFrame;

                surchargeV.UpdateSurchargeMessage(surchargeController.SurchargeMessage());

                this.View.AddSubview(surchargeV);

                var rect = responseInfoView.Frame;
                // responseInfoView is moved to start 2 points above the banner's bottom edge so
                // the two overlap slightly; for example, a 50-point-tall banner puts
                // responseInfoView at Y = 48.
                rect.Y = surchargeV.Frame.Bottom - 2;
                responseInfoView.Frame = rect;

                GroceryIOC.Resolve<IAnalyticsController>().TrackSurchargeMessage();

            }

			deliveryToLabel.Text = chosenSlot.Nickname + " " + chosenSlot.Postcode;
			// Weekday and month use the current culture's abbreviated names in upper case; the day
			// number is unpadded, so the 7th shows as "7".
			weekDayLabel.Text = chosenSlot.SlotStartTime.Value.ToString("ddd", CultureInfo.CurrentCulture).ToUpper();
			dayLabel.Text = chosenSlot.SlotStartTime.Value.Day.ToString ();
			monthLabel.Text = chosenSlot.SlotStartTime.Value.ToString ("MMM", CultureInfo.CurrentCulture).ToUpper ();
			// The three parts are joined with no separators for VoiceOver.
			dayLabel.AccessibilityLabel = weekDayLabel.Text + dayLabel.Text + monthLabel.Text;
			
			var timeString =  new NSMutableAttributedString ( GroceryResources.AVOCADO_BETWEEN_LABEL, UIFontExtensions.HelveticaNeueRegularFont(13), UIColorExtensions.GaltatiaDarkGrey ());
			// The time window is appended in bold after a space; a slot from 09:00 to 10:00 gives
			// " 09:00 - 10:00" after the regular-weight prefix.
			timeString.Append ( new NSAttributedString (" "+chosenSlot.SlotStartTime.Value.ToString ("HH:mm", CultureInfo.CurrentCulture) + " - " 
                                                        + chosenSlot.SlotEndTime.Value.ToString ("HH:mm", CultureInfo.CurrentCulture), 
                                                        UIFontExtensions.HelveticaNeueBoldFont(13), UIColorExtensions.GaltatiaDarkGrey ()));
			
			betweenHeader.AttributedText = timeString;
			CGSize labelSize;
			
			// Width is measured from the label's plain Text with its Font rather than from the
			// mixed fonts of the attributed string; 5 points of slack are added before resizing
			// the label.
			labelSize = UIStringDrawing.StringSize (betweenHeader.Text, betweenHeader.Font);
			betweenHeader.Frame = new CGRect (betweenHeader.Frame.X, betweenHeader.Frame.Y, labelSize.Width + 5, betweenHeader.Frame.Height);
			
			var serviceChargeString =  new NSMutableAttributedString ( GroceryResources.AVOCADO_SERVICE_CHARGE_LABEL, UIFontExtensions.HelveticaNeueRegularFont(13), UIColorExtensions.GaltatiaDarkGrey ());
			serviceChargeString.Append ( new NSAttributedString (" "+chosenSlot.DeliveryCharge, UIFontExtensions.HelveticaNeueBoldFont(13), UIColorExtensions.GaltatiaDarkGrey ()));
			serviceChargeHeader.AttributedText = serviceChargeString;
			labelSize = UIStringDrawing.StringSize (serviceChargeHeader.Text, serviceChargeHeader.Font);
			serviceChargeHeader.Frame = new CGRect (serviceChargeHeader.Frame.X, serviceChargeHeader.Frame.Y, labelSize.Width + 5, serviceChargeHeader.Frame.Height);
			
			// The expiry time is placed between two resource strings, and the label is allowed two
			// lines.
			message.Text = GroceryResources.Avocado_Slot_Reserved_Message_Section1 + chosenSlot.SlotExpiryTime.Value.ToString ("HH:mm", CultureInfo.CurrentCulture) + GroceryResources.Avocado_Slot_Reserved_Message_Section2;
			message.Lines = 2;
		}

        private void ShowTheSurchargeInformation(object sender, EventArgs e)
        {
            var surchargeInfoVC = new SurchargeInformationViewController();
            NavigationController.PushViewController(surchargeInfoVC, true);
        }

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				// Handlers are removed before the outlets are released, so a late event from
				// deliverySlotController cannot reach labels that have already been disposed.
				AddGetChosenSlotHandlers(false);
				ReleaseDesignerOutlets ();
			}
			base.Dispose (disposing);
		}

		void AddGetChosenSlotHandlers(bool addChosenSlotEventHandlers)
		{
			if (this.chosenSlotEventHandlersAdded != addChosenSlotEventHandlers) 
			{
				if (addChosenSlotEventHandlers) {
					deliverySlotController.ChosenSlotUpdating += HandleChosenSlotUpdating;	
					deliverySlotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
					deliverySlotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
				} else {
					deliverySlotController.ChosenSlotUpdating -= HandleChosenSlotUpdating;
					deliverySlotController.ChosenSlotUpdated -= HandleChosenSlotUpdated;
					deliverySlotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
				}
				chosenSlotEventHandlersAdded = addChosenSlotEventHandlers;
			}
		}

		/// <summary>
		/// Button index 1 re-requests the chosen slot; any other index, such as the OK button,
		/// continues the booking flow the same way the continue button does.
		/// </summary>
		void HandleChosenslotErrorAlert (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
                ReSendAgain ();
            } else {
                AppDelegate.Instance().ContinueAfterSlotBooking();
            }
		}
	}
}
