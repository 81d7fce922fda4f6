/*
 * Shows a chosen booking slot in a panel. Initialise attaches the button handler, styles the
 * outlet labels, creates the spinner and error icon, and fills in the slot. Callers then move the
 * view between three states: UpdateSlotDetails shows the slot in active colours, ShowLoading shows
 * a spinner over greyed labels, and ShowError shows the error icon. All three go through
 * ShowActiveState, which sets arrow visibility, button touch and text colours. Initialise must run
 * before any state method, because until SetUpSlotView runs, groceryActivityView and
 * errorImageView are null.
 */
using System;
using System.Drawing;
using Foundation;
using Galtatia.iOS.UI;
using UIKit;
using CoreGraphics;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.ErrorHandling;
using Grocery.Resources;
using Grocery.Common;
using NorleVio.Grocery;

namespace Grocery.iOS
{
	/// <summary>
	/// Handles the display of a selected slot
	/// </summary>
	[Register("ChosenSlotSummaryView")]
	public class ChosenSlotSummaryView : UIView
	{
		/// <summary>
		/// When the background image is stretched, the outer 2 points on each edge keep their size
		/// and only the middle scales.
		/// </summary>
		readonly UIEdgeInsets backImageEdgeInsets = new UIEdgeInsets(2.0f, 2.0f, 2.0f, 2.0f);
		/// <summary>
		/// Created in SetUpSlotView and set back to null by DisposeGaltatiaActivityView.
		/// </summary>
		GaltatiaActivityView groceryActivityView;
		UIImageView errorImageView;
       
		/// <summary>
		/// Used when the view is loaded from the interface file registered as
		/// ChosenSlotSummaryView, which also connects the outlets below.
		/// </summary>
		public ChosenSlotSummaryView( IntPtr ptr ) : base( ptr )
		{
        }

		const string TruckIconPath = "Images/Basket/truck_icon.png";
		const string BookingPanelBackgroundImagePath = "Images/Basket/booking_panel.png";
		const string ClickAndCollectIconPath = "Images/Basket/booking_panel.png";
		const string GenericErrorIconPath = "Images/LoaderError/general_error_small.png";
        
		public void Initialise(ChosenSlotEntity chosenSlot, EventHandler dropDownButtonPressedHandler)
		{

        	if (dropDownButtonPressedHandler != null)
        	{
                slotButton.TouchUpInside += dropDownButtonPressedHandler;
        	}

            // Runs before UpdateSlotDetails, because updating the slot hides the spinner and error
            // views that this call creates.
            SetUpSlotView();

            UpdateSlotDetails(chosenSlot);

			//Set Image
			bgImageView.Image = UIImage.FromBundle(BookingPanelBackgroundImagePath).CreateResizableImage(backImageEdgeInsets);
		}

		/// <summary>
		/// Only the button gets a caller-chosen ID. The other subviews get fixed IDs in
		/// AddAccessibilityIDs.
		/// </summary>
		public void SetAccessibilityIDs(string accessibilityID)
		{
			slotButton.SetAccessibilityId(accessibilityID);	
		}

		private void AddAccessibilityIDs()
		{
			arrowImageView.SetAccessibilityId("arrow_ImageView");	
			dayOfweek.SetAccessibilityId("slot_reserved_day");	
			dayLabel.SetAccessibilityId("slot_reserved_date");	
			monthLabel.SetAccessibilityId("slot_reserved_month");	
			chosenSlotTypeLabel.SetAccessibilityId("chosen_SlotType");	
			timeLabel.SetAccessibilityId("slot_reserved_time");	
			deliveryDetails.SetAccessibilityId("slot_delivaryAddress");	
		}
			
		/// <summary>
		/// A null entity, or one with IsDeliverySlotAvailable false, changes nothing, so the
		/// loading or error state stays on screen. When a slot is available, both SlotStartTime and
		/// SlotEndTime must have values, since .Value is read on each.
		/// </summary>
		public void UpdateSlotDetails(ChosenSlotEntity chosenSlotDetails)
		{
			if (chosenSlotDetails != null)
			{
				if (chosenSlotDetails.IsDeliverySlotAvailable)
				{
					ShowActiveState(true);
					groceryActivityView.StopAnimating();
					groceryActivityView.Hidden = true;
					errorImageView.Hidden = true;
					dayOfweek.Text = Galtatia.Common.General.Formatter.FormatWeekDay(chosenSlotDetails.SlotStartTime.Value);
					dayLabel.Text = Galtatia.Common.General.Formatter.FormatDay(chosenSlotDetails.SlotStartTime.Value);
					monthLabel.Text = Galtatia.Common.General.Formatter.FormatMonth(chosenSlotDetails.SlotStartTime.Value);

					// The start and end times are joined with " - " to give one range string.
					timeLabel.Text = Galtatia.Common.General.Formatter.FormatTime(chosenSlotDetails.SlotStartTime.Value) + " - "
						+ Galtatia.Common.General.Formatter.FormatTime(chosenSlotDetails.SlotEndTime.Value);

					// Any slot type other than Home_Delivery is labelled click and collect. The
					// trailing space separates the type text from the time label placed directly
					// after it.
					if (chosenSlotDetails.SlotType == NorleVio.Grocery.SlotType.Home_Delivery)
					{
						chosenSlotTypeLabel.Text = GroceryResources.Avocado_Home_delivery + " ";
					}
					else
					{
						chosenSlotTypeLabel.Text = GroceryResources.Avocado_Click_and_Collect + " ";
					}

					deliveryDetails.Text = chosenSlotDetails.Nickname + ", " + chosenSlotDetails.Postcode;
					// Strips commas and spaces from both ends, so an empty part leaves no
					// separator. An empty Nickname with Postcode "AB1" gives ", AB1", which
					// becomes "AB1". If both are empty the text becomes "".
					deliveryDetails.Text = deliveryDetails.Text.Trim(new  char[]{','," ".ToCharArray()[0]});
					// The label is sized to its text first so that its width can be used to
					// position the time label.
					chosenSlotTypeLabel.SizeToFit();
					// Puts the time label right after the type label, on the same row and height
					// but keeping its own width. With the type label at x 10 and width 120, the
					// time label starts at x 130.
					timeLabel.Frame = new CGRect(chosenSlotTypeLabel.Frame.X + chosenSlotTypeLabel.Frame.Width,
						chosenSlotTypeLabel.Frame.Y, timeLabel.Frame.Width, chosenSlotTypeLabel.Frame.Height);

					// The day, date and month texts are joined with no separators between them.
					string label = dayOfweek.Text + dayLabel.Text + monthLabel.Text;

					// VoiceOver reads the whole slot from the button, because the button is the
					// element users interact with.
					slotButton.AccessibilityLabel = label+chosenSlotTypeLabel.Text + timeLabel.Text + " " + deliveryDetails.Text;
				}
			}
		}

		/// <summary>
		/// Greys out the labels and shows the animated spinner over them, hiding any error icon.
		/// </summary>
		public void ShowLoading()
		{
			ShowActiveState(false);
			groceryActivityView.Hidden = false;
			groceryActivityView.StartAnimating();
			errorImageView.Hidden = true;
		}

		/// <summary>
		/// Greys out the labels, stops and hides the spinner, and shows the error icon in its
		/// place.
		/// </summary>
		public void ShowError()
		{
			ShowActiveState(false);
			groceryActivityView.StopAnimating();
			groceryActivityView.Hidden = true;
			errorImageView.Hidden = false;
		}

		#region SlotView Management

		protected override void Dispose(bool disposing)
		{
			// The base view is disposed first. The spinner and error icon are then removed only on
			// explicit disposal, not from a finalizer.
			base.Dispose(disposing);
			if (disposing)
			{
				DisposeGaltatiaActivityView();
				DisposeErrorImageView();
			}
		}

		#region DisposeMethods

		private void DisposeErrorImageView()
		{
			// The null check makes a second call do nothing, since the field is cleared after
			// disposal.
			if (errorImageView != null)
			{
				errorImageView.RemoveFromSuperview();
				errorImageView.Dispose();
				errorImageView = null;
			}
		}

		private void DisposeGaltatiaActivityView()
		{
			if (groceryActivityView != null)
			{
				groceryActivityView.RemoveFromSuperview();
				groceryActivityView.Dispose();
				groceryActivityView = null;
			}
		}
		#endregion
		/// <summary>
		/// Sets the colours and visibility of The slot View depending on state
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		void ShowActiveState(bool active) 
		{
			if (active)
			{
				// Both the option and the amend-mode check are resolved from the container on each
				// call, so a change in either takes effect on the next update.
				if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideBookASlotInAmendMode)
					&& GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
				{
					// Disallow touch to book slot when in amend mode
					arrowImageView.Hidden = true;
					slotButton.UserInteractionEnabled = false;
				}
				else
				{
					// Allow touch to book slot
					arrowImageView.Hidden = false;
					slotButton.UserInteractionEnabled = true;
				}
				dayOfweek.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
				dayLabel.TextColor = UIColor.Black;
				monthLabel.TextColor = UIColor.Black;
				chosenSlotTypeLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
				timeLabel.TextColor = UIColor.Black;
				deliveryDetails.TextColor = UIColor.Black;
				// The date background shows only in the active state. The inactive branch hides
				// it.
				dateBackgroundImageView.Hidden = false;
			}
			else
			{
				// The inactive branch hides the arrow but leaves slotButton.UserInteractionEnabled
				// as the last active state set it.
				arrowImageView.Hidden = true;
				dateBackgroundImageView.Hidden = true;
				dayOfweek.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
				dayLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
				monthLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
				chosenSlotTypeLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
				timeLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
				deliveryDetails.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			}
		}

		/// <summary>
		/// Sets up the slot view subviews
		/// </summary>
		void SetUpSlotView()
		{ 
			// The point sizes set the hierarchy: the day number is largest at 17, the slot type
			// 14, time and address 13, and weekday and month 9.
			dayOfweek.Font = UIFontExtensions.HelveticaNeueBoldFont(9.0f);
			dayOfweek.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			dayOfweek.BackgroundColor = UIColor.Clear;

			dayLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(17.0f);
			dayLabel.TextColor = UIColor.Black;
			dayLabel.BackgroundColor = UIColor.Clear;

			monthLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(9.0f);
			monthLabel.TextColor = UIColor.Black;
			monthLabel.BackgroundColor = UIColor.Clear;
                     
			chosenSlotTypeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(14.0f);
			chosenSlotTypeLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			chosenSlotTypeLabel.BackgroundColor = UIColor.Clear;

			timeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(13.0f);
			timeLabel.TextColor = UIColor.Black;
			timeLabel.BackgroundColor = UIColor.Clear;

			deliveryDetails.Font = UIFontExtensions.HelveticaNeueBoldFont(13.0f);
			deliveryDetails.TextColor = UIColor.Black;
			deliveryDetails.BackgroundColor = UIColor.Clear;


			groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
			// Centred on the bounds as they are at setup time. Later size changes do not move it.
			groceryActivityView.Center = new CGPoint(this.Bounds.GetMidX(), this.Bounds.GetMidY());
			AddSubview(groceryActivityView);
			groceryActivityView.Hidden = true;
                       
			errorImageView = new UIImageView(UIImage.FromBundle(GenericErrorIconPath));
			// The error icon takes the spinner's centre, so the loading and error indicators
			// appear in the same place.
			errorImageView.Center = groceryActivityView.Center;
			AddSubview(errorImageView);
			errorImageView.Hidden = true;

			arrowImageView.Image = UIImage.FromBundle("Images/Dashboard/blue_arrow.png");
			// Runs after every subview has been configured, including the arrow image.
			AddAccessibilityIDs();
		}
		#endregion

		#region Outlets

		/// <summary>
		/// Outlets are connected when the view loads from the interface file and are null before
		/// that.
		/// </summary>
		[Outlet]
		UIImageView dateBackgroundImageView { get; set; }

		[Outlet]
		UIActivityIndicatorView activityIndicator { get; set; }

		[Outlet]
		UIView activityView { get; set; }

		[Outlet]
		UIImageView bgImageView { get; set; }

		[Outlet]
		UILabel chosenSlotTypeLabel { get; set; }

		[Outlet]
		UILabel collectionLabel { get; set; }

		[Outlet]
		UILabel dayLabel { get; set; }

		[Outlet]
		UILabel dayOfweek { get; set; }

		[Outlet]
		UILabel deliveryDetails { get; set; }

		[Outlet]
		UILabel monthLabel { get; set; }

		[Outlet]
		UIButton slotButton { get; set; }

		[Outlet]
		UIImageView slotTypeImageView { get; set; }

		[Outlet]
		UILabel timeLabel { get; set; }

		[Outlet]
		UIImageView arrowImageView { get; set; }

		/// <summary>
		/// Disposes each connected outlet and clears the property, skipping any outlet that is
		/// already null.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (dateBackgroundImageView != null)
			{
				dateBackgroundImageView.Dispose();
				dateBackgroundImageView = null;
			}

			if (activityIndicator != null)
			{
				activityIndicator.Dispose();
				activityIndicator = null;
			}

			if (activityView != null)
			{
				activityView.Dispose();
				activityView = null;
			}

			if (bgImageView != null)
			{
				bgImageView.Dispose();
				bgImageView = null;
			}

			if (chosenSlotTypeLabel != null)
			{
				chosenSlotTypeLabel.Dispose();
				chosenSlotTypeLabel = null;
			}

			if (collectionLabel != null)
			{
				collectionLabel.Dispose();
				collectionLabel = null;
			}

			if (dayLabel != null)
			{
				dayLabel.Dispose();
				dayLabel = null;
			}

			if (dayOfweek != null)
			{
				dayOfweek.Dispose();
				dayOfweek = null;
			}

			if (deliveryDetails != null)
			{
				deliveryDetails.Dispose();
				deliveryDetails = null;
			}

			if (monthLabel != null)
			{
				monthLabel.Dispose();
				monthLabel = null;
			}

			if (slotButton != null)
			{
				slotButton.Dispose();
				slotButton = null;
			}

			if (slotTypeImageView != null)
			{
				slotTypeImageView.Dispose();
				slotTypeImageView = null;
			}

			if (timeLabel != null)
			{
				timeLabel.Dispose();
				timeLabel = null;
			}

			if (arrowImageView != null)
			{
				arrowImageView.Dispose();
				arrowImageView = null;
			}
		}
		#endregion
	}
}
