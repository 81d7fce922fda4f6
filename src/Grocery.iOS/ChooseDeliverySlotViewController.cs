/*
 * Drives the screen where the user picks and books a home delivery or click-and-collect time slot,
 * on top of a shared slot controller that loads days, slot types and the chosen slot. ViewDidLoad
 * and ViewDidAppear start asynchronous requests, and each request's event handler feeds
 * ReloadUIState. ReloadUIState sets the address text and asks for a week of slots. SlotsUpdated
 * then builds the day strip, one table per day and the bottom booking banner. Swipes and day taps
 * swap day tables with a slide animation. A tapped slot is booked through a provider resolved from
 * the container, and success pushes a confirmation screen. Many fields record the selected, booked
 * and loading day and slot indexes; -1 means "none" in each of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.Dialog;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using UIKit;

namespace Grocery.iOS
{
	/// <summary>
	/// Combines the slot screen with several delegate roles: it supplies slot data to the per-day
	/// table sources, receives slot taps, and hears back from the collection point and address
	/// pickers it pushes. Each asynchronous step moves the private state machine, which decides
	/// which views are visible and whether a progress indicator shows.
	/// </summary>
	[Register ("ChooseDeliverySlotViewController")]
	public class ChooseDeliverySlotViewController : GroceryViewController, DaySlotsTableViewSource.IDaySlotProvider, ISlotDelegate, ICollectionPointsDelegate, IAddressDidChangedDelegate
	{
		/// <summary>
		/// Screen phases. UpdateState maps each phase to view visibility and progress display. Idle
		/// shows everything and hides progress; the three waiting phases only show progress;
		/// LoadingSlots and BookingSlot also force the calendar, header and banner visible.
		/// </summary>
		private enum ChooseSlotState {
			Idle,
			WaitingCollectionPointAddress,
			WaitingChosenSlotInfo,
			Initialising,
			LoadingSlots,
			BookingSlot
		}
		
		/// <summary>
		/// Delivery or collection point; in amend mode it is replaced by the type of the already
		/// chosen slot once that is known.
		/// </summary>
		private NorleVio.Grocery.SlotType slotType;
		private ChooseSlotState state = ChooseSlotState.Idle;
		
		/// <summary>
		/// Each flag records whether the matching handler group is currently attached, so repeated
		/// add or remove calls do not stack or over-remove subscriptions.
		/// </summary>
		private bool eventHandlersAdded = false;
		private bool bookSlotEventHandlersAdded = false;
		private bool collectionAddressEventHandlersAdded = false;
		private bool chosenSlotEventHandlersAdded = false;
		
		private DaysScrollView daysScrollView;
		private UIImageView dividerlineImageView;
		private UIScrollView calendarScrollView;
		private UITableView currentCalendarTableView;
		private BottomBannerView bottomBannerView;
		private UIButton changeButton;
		
		/// <summary>
		/// Collection lookups use these; empty strings remain unless the constructor or the
		/// collection point picker supplies values.
		/// </summary>
		private string postcode = string.Empty;
		private string displayName = string.Empty;
		private string virtualStoreId = string.Empty;
		
		/// <summary>
		/// Created anew for each booking attempt, and set back to null after success or a dismissed
		/// error.
		/// </summary>
		private IBookSlotProvider bookSlotProvider;
		/// <summary>
		/// Created per collection address lookup in ReloadUIState and dropped once the lookup
		/// succeeds or is abandoned.
		/// </summary>
		private CollectionPointAddressProvider collectionAddressProvider;
		
		/// <summary>
		/// Top-left of the day strip. Not readonly because InitialiseCalendarView and the slot type
		/// error path move it to sit 13 points below the month label.
		/// </summary>
		private CGPoint DaysScrollViewLocation = new CGPoint(0, 132);
		private readonly CGRect ChangeButtonRect = new CGRect(250, 7, 65, 30);
		/// <summary>
		/// Text shown in the progress overlay while a booking request runs, built from the chosen
		/// slot's start and end times.
		/// </summary>
		private string bookingSlotDateString;
		/// <summary>
		/// Set by the address picker callback and read on the next ViewDidAppear to re-fetch the
		/// chosen slot.
		/// </summary>
		private bool addressHasChanged = false;
		/// <summary>
		/// Set by the collection point picker callback; the next ViewDidAppear then just reloads
		/// slots for the new store and postcode.
		/// </summary>
		private bool collectionPointChanged = false;
		/// <summary>
		/// Lets ViewDidAppear run the full setup once; later appearances take the refresh branches.
		/// </summary>
		private bool firstLoad = true;
		
		/// <summary>
		/// Day whose slots were requested on demand; SlotsUpdated animates to it once they arrive.
		/// </summary>
		private int updatingSelectedDayIndex = -1;
		/// <summary>
		/// Day whose table is on screen, as an index into the controller's DaySlots list.
		/// </summary>
		private int currentSelectedDayIndex = 0;
		private int selectedSlotDayIndex = -1;
		/// <summary>
		/// Despite its name, HandleHoursChanged stores the selected slot index here when the user
		/// leaves the segment a slot was picked in, so it can be restored on return.
		/// </summary>
		private int previousSelectedSlotDayIndex =-1;
		/// <summary>
		/// Together with selectedSlotDayIndex and selectedSlotDaySection this identifies the slot
		/// the user tapped; the booking button books exactly this triple.
		/// </summary>
		private int selectedSlotIndex = -1;
		private DaySection selectedSlotDaySection;
		
		/// <summary>
		/// Position of the slot already booked, found through DayIndexForBookedSlot; -1 when there
		/// is no booking or it is not among the loaded slots.
		/// </summary>
		private int bookedSlotDayIndex = -1;
		private int bookedSlotIndex = -1;
		private DaySection bookedSlotDaySection;
		/// <summary>
		/// Week passed to the slot load; ReloadUIState recomputes it from the current day or from
		/// the booked slot.
		/// </summary>
		private int initialWeekNumber;
		/// <summary>
		/// Table content offset seen on the previous scroll callback, used to turn scroll deltas
		/// into header movement.
		/// </summary>
		private nfloat lastOffset = 0.0f;
		/// <summary>
		/// Index into slotHourTypeList of the hour type whose slots are shown; it stays 0 when only
		/// one type or none exists.
		/// </summary>
		private int currentSelectedSegmentIndex = 0;
		/// <summary>
		/// Segment that was active when the current slot selection was made; -1 after an address
		/// change.
		/// </summary>
		private int slotSelectedSegmentIndex = -1;
		/// <summary>
		/// Header collapse only follows scrolls that start from a user drag; programmatic scrolls
		/// clear this first.
		/// </summary>
		private bool animateHeaderView = false;
		private GrocerySegmentedControl hoursSegmentControl;
		/// <summary>
		/// Segment whose slot type matches the chosen slot's SlotTypeID, updated after a successful
		/// booking.
		/// </summary>
		private int chosenSlotHourSegment = 0;
		/// <summary>
		/// Hour-based slot types for delivery; null until fetched and cleared on the special-cased
		/// error code.
		/// </summary>
		private List<SlotTypeEntity> slotHourTypeList;
		/// <summary>
		/// While true, reloads jump to and preselect the booked slot; the first user selection
		/// turns it off.
		/// </summary>
		private bool highlightBookedSlot = true;
		/// <summary>
		/// Ensures the "booked slot not available" check runs only on the first slot update per
		/// screen instance.
		/// </summary>
		private bool alertShown = false;
		/// <summary>
		/// Set when the onboarding overlay should appear; SlotsUpdated consumes it after the first
		/// calendar build.
		/// </summary>
		private bool onboardingShown = false;
		
		/// <summary>
		/// Sets only the starting week; the slot type stays at its field default.
		/// </summary>
		public ChooseDeliverySlotViewController (int initialWeekNumber = 0) : base ("ChooseDeliverySlotViewController", null)
		{
			this.initialWeekNumber = initialWeekNumber;
		}
		
		/// <summary>
		/// Resolves the shared slot controller that every later request and handler goes through.
		/// </summary>
		public ChooseDeliverySlotViewController (NorleVio.Grocery.SlotType slotType, int initialWeekNumber = 0) : base ("ChooseDeliverySlotViewController", null)
		{
			this.slotType = slotType;
			this.initialWeekNumber = initialWeekNumber;
			
			deliverySlotController = GroceryIOC.Resolve<ISlotController>();
		}
		
		/// <summary>
		/// Chains to the slot type constructor, then copies store id and postcode only when
		/// non-empty, so null or empty arguments leave the empty-string defaults.
		/// </summary>
		public ChooseDeliverySlotViewController (NorleVio.Grocery.SlotType slotType, string virtualStoreId, string postcode, int pageNumber, int initialWeekNumber = 0) : this (slotType, initialWeekNumber)
		{
			deliverySlotController = GroceryIOC.Resolve<ISlotController>();
			
			if (!string.IsNullOrEmpty(virtualStoreId))
			{
				this.virtualStoreId = virtualStoreId;
			}
			
			if (!string.IsNullOrEmpty(postcode))
			{
				this.postcode = postcode;
			}
		}
		
		#region Dispose
		
		/// <summary>
		/// On explicit disposal, detaches all controller and provider handlers first so no callback
		/// reaches views being torn down, then removes and disposes the dynamically created views.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				AddEventHandlers (false);
				AddSlotTypeEventHandlers (false);
				AddBookSlotEventHandlers (false);
				AddChosenSlotEventHandlers (false);
				AddCollectionAddressEventHandlers (false);

				DestroyDaysScrollView ();
				DestroyBottomBannerView ();
				DestroyCalendarTableView (currentCalendarTableView); currentCalendarTableView = null;

				if (changeButton != null)
				{
					changeButton.RemoveFromSuperview ();
					changeButton.Dispose (); changeButton = null;
				}
			}
			
			base.Dispose (disposing);
		}
		
		#endregion
		
		#region View Lifecycle
		
		/// <summary>
		/// Keeps header and calendar hidden until slot data arrives. For delivery screens where
		/// slot types are supported, the first request is for the active slot types, and
		/// HandleSlotTypesUpdated continues from there.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
				
			AddSwipeGestures ();
			SetupTitle();
			
			headerView.Hidden = true;
			calendarView.Hidden = true;


			if (slotType == NorleVio.Grocery.SlotType.Delivery && ! GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.SlotTypesUnsupported)) {
				AddSlotTypeEventHandlers (true);
				deliverySlotController.GetActiveSlotTypes ();
			}
		}
		
		/// <summary>
		/// Rebuilds the segmented control listing hour-based slot types. Segment width splits the
		/// calendar width less 20 points evenly; for a 320-point view and 2 types each segment gets
		/// (320 - 20) / 2 = 150.
		/// </summary>
		void SetUpHoursSegment ()
		{
			if (hoursSegmentControl != null) {
				hoursSegmentControl.RemoveFromSuperview ();
			}

			nfloat width = 0;

			// With a null or empty list the width stays 0 and the loop below adds no segments.
			if (slotHourTypeList != null && slotHourTypeList.Count () > 0) {
				width = ((calendarView.Frame.Width - 20) / slotHourTypeList.Count ());
			}
			hoursSegmentControl = new GrocerySegmentedControl (SegmentControlColor.Blue, (float)width);
			hoursSegmentControl.RemoveAllSegments ();
			hoursSegmentControl.ValueChanged += HandleHoursChanged;


			// While adding segments, remembers the segment whose type id equals the chosen slot's
			// SlotTypeID so that segment starts selected; with no match the previous value is
			// kept.
			for (int i = 0; i < slotHourTypeList.Count (); i++) {
				hoursSegmentControl.InsertSegment (slotHourTypeList [i].SlotTypeDescription, i, false);
				if (deliverySlotController.ChosenSlotDetails ().SlotTypeID!=null && deliverySlotController.ChosenSlotDetails ().SlotTypeID.Equals (slotHourTypeList [i].SlotTypeId)) {
					chosenSlotHourSegment = i;
				}
			}
			hoursSegmentControl.ResizeWidthToFitSegments ();
			hoursSegmentControl.Center = View.Center;

			// Places the control 14 points below the header inside calendarView, replacing the
			// centring set just before.
			hoursSegmentControl.Frame = new CGRect (10, headerView.Frame.Height + 14, hoursSegmentControl.Frame.Size.Width, 30);
			calendarView.AddSubview (hoursSegmentControl);
			hoursSegmentControl.SelectedSegment = chosenSlotHourSegment;
			// Firing ValueChanged runs HandleHoursChanged, which syncs currentSelectedSegmentIndex
			// and triggers ReloadUIState; the control stays hidden until InitialiseCalendarView
			// shows it.
			hoursSegmentControl.SendActionForControlEvents (UIControlEvent.ValueChanged);
			hoursSegmentControl.Hidden = true;
		}

		/// <summary>
		/// Switching hour type drops the current selection but keeps its slot index aside;
		/// returning to the segment where it was made brings it back. Example: slot 3 picked in
		/// segment 0, switch to 1 stores 3 and sets -1, switch back to 0 restores 3.
		/// </summary>
		public void HandleHoursChanged (object sender, EventArgs e)
		{
			var ctrl = ((GrocerySegmentedControl)sender);
			currentSelectedSegmentIndex = (int)ctrl.SelectedSegment;
			// The new table starts at its own offset, so the header scroll tracking must restart
			// from 0.
			lastOffset = 0.0f;
			if (selectedSlotIndex != -1) {
				previousSelectedSlotDayIndex = selectedSlotIndex;
				selectedSlotIndex = -1;
			} else if (currentSelectedSegmentIndex==slotSelectedSegmentIndex) {
				selectedSlotIndex = previousSelectedSlotDayIndex;
			}
			ReloadUIState ();
		}
		
		/// <summary>
		/// Requires the change button, day strip and current table to exist, so it runs at the end
		/// of InitialiseCalendarView.
		/// </summary>
		private void AddAccessibilityIDs()
		{
			changeButton.SetAccessibilityId("changeAddress");
			daysScrollView.SetAccessibilityId("slot_day");
			currentCalendarTableView.SetAccessibilityId("horizontalList");
			View.SetAccessibilityId("Choose_Delivery_Slot_Home_Accessibility_id");
			locationLabel.SetAccessibilityId("delivaryAddress");
		}

		public override bool ShouldShowAmendBar ()
		{
			return false;
		}
		
		/// <summary>
		/// Tracks the page for analytics, then branches: the first appearance runs setup, and later
		/// appearances react to what a pushed child screen reported through the delegate callbacks.
		/// </summary>
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			
			if (slotType == NorleVio.Grocery.SlotType.Delivery) {
				GroceryIOC.Resolve<IAnalyticsController>().TrackPageName (@"Home delivery slot");
			} else {
				GroceryIOC.Resolve<IAnalyticsController>().TrackPageName (@"Click and Collect delivery slot");
			}

			if (firstLoad)
			{
				firstLoad = false;
					
				Initialise();
				
				// In amend mode without a confirmed booking, the chosen slot must be fetched
				// before anything can be shown; HandleChosenSlotUpdated resumes the flow.
				if (groceryController.IsInAmendOrderMode())
				{
					if (! deliverySlotController.IsSlotBooked())
					{
						AddChosenSlotEventHandlers (true);
					
						// Skips a second request when the controller is already refreshing the
						// chosen slot; the handler added above still gets the result.
						if (deliverySlotController.ChosenSlotInfoState() != SlotState.Updating)
						{
							deliverySlotController.RefreshChosenSlot();
						}
						
						UpdateState (ChooseSlotState.WaitingChosenSlotInfo);
						
						return;
					}
					else
					{
						// With a booking in amend mode, the screen adopts the booked slot's type,
						// week and, for collection, its store and postcode, overriding constructor
						// values.
						slotType = deliverySlotController.ChosenSlotDetails().SlotType;
						initialWeekNumber = deliverySlotController.ChosenSlotDetails().WeekNumber;
						SetupTitle ();

						if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
						{
							virtualStoreId = deliverySlotController.ChosenSlotDetails().VirtualStoreID;
							postcode = deliverySlotController.ChosenSlotDetails().Postcode;
						}
					}
				}
				
				// Delivery with slot types supported waits for HandleSlotTypesUpdated to reload;
				// collection, or builds without slot types, reload directly.
				if (slotType == NorleVio.Grocery.SlotType.CollectionPoint
					|| GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SlotTypesUnsupported)) {
					ReloadUIState();
				}
			}
			else if (this.addressHasChanged)
			{
				this.addressHasChanged = false;
				HandleAddressChanged ();
			}
			else if (this.collectionPointChanged)
			{
				collectionPointChanged = false;
				ReloadUIState();
			}
			else
			{
				// Any other return to the screen, such as from the confirmation screen, re-fetches
				// the chosen slot through the same path as an address change.
				HandleAddressChanged ();
			}
		}
		
		/// <summary>
		/// Left-hand navigation dragging is blocked while the basket is shown.
		/// </summary>
		public override bool ShouldAllowLHNDrag ()
		{
			return ! AppDelegate.Instance ().IsBasketShown() && base.ShouldAllowLHNDrag ();
		}
		
		#endregion
		
		#region Event Handlers
		
		/// <summary>
		/// Subscribes or unsubscribes the slot list events; the flag check makes repeated calls
		/// with the same value do nothing.
		/// </summary>
		private void AddEventHandlers (bool addEventHandlers)
		{
			if (eventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
					deliverySlotController.SlotsUpdated += HandleSlotsUpdated;
					deliverySlotController.SlotsUpdating += HandleSlotsUpdating;
				}
				else
				{
					deliverySlotController.SlotsUpdated -= HandleSlotsUpdated;
					deliverySlotController.SlotsUpdating -= HandleSlotsUpdating;
				}
				
				this.eventHandlersAdded = addEventHandlers;
			}
		}
		
		/// <summary>
		/// This helper keeps no flag, so each call adds or removes the three slot type handlers
		/// unconditionally.
		/// </summary>
		private void AddSlotTypeEventHandlers (bool addEventHandlers) {
			if (addEventHandlers)
			{
				deliverySlotController.SlotTypesUpdatedHandler += HandleSlotTypesUpdated;
				deliverySlotController.SlotTypesUpdating += HandleSlotTypesUpdating;
				deliverySlotController.SlotTypesErrorHandler += HandleSlotTypesError;
			}
			else
			{
				deliverySlotController.SlotTypesUpdatedHandler -= HandleSlotTypesUpdated;
				deliverySlotController.SlotTypesUpdating -= HandleSlotTypesUpdating;
				deliverySlotController.SlotTypesErrorHandler -= HandleSlotTypesError;
			}

		}

		void HandleSlotTypesUpdating ()
		{
			ShowProgress (true, false);
		}

		/// <summary>
		/// Three outcomes: the special-cased status code continues with no hour types and the
		/// shorter layout; retryable codes offer retry; anything else shows an alert whose button
		/// leaves the screen.
		/// </summary>
		void HandleSlotTypesError (ActionResponse response)
		{
			if (response.ResponseVO.StatusCode == 2150) {
				if (slotHourTypeList != null) {
					slotHourTypeList.Clear ();
				}
				ShowProgress (false, false);
				ReloadUIState ();
				// Moves the month label to y 56 and puts the day strip 13 points below it,
				// matching the layout used when there are no hour segments.
				monthLabel.Frame = new CGRect (monthLabel.Frame.X, 56, monthLabel.Frame.Width, monthLabel.Frame.Height);
				DaysScrollViewLocation = new CGPoint (0, monthLabel.Frame.Bottom + 13);
			} else if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
				AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleTypeRetry);
			}
			else {
				this.ShowProgress(false, false);
				AppDelegate.Instance ().ShowOkAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleErrorAlertButtonTapped);
			}
		}

		/// <summary>
		/// Button 0 leaves the screen; the other button repeats the slot type request, whose result
		/// arrives through the same handlers.
		/// </summary>
		void HandleTypeRetry (object sender, UIKit.UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 0) {
				NavigationController.PopViewController (true);
			} else {
				deliverySlotController.GetActiveSlotTypes ();
			}
		}

		/// <summary>
		/// Every network availability change re-requests the slot types, for collection screens as
		/// well.
		/// </summary>
		protected override void HandleNetworkAvailabilityUpdated (bool available)
		{
			base.HandleNetworkAvailabilityUpdated (available);
			deliverySlotController.GetActiveSlotTypes ();
		}
		
		private void HandleErrorAlertButtonTapped (object sender, UIKit.UIButtonEventArgs e)
		{
			NavigationController.PopViewController (true);
		}

		/// <summary>
		/// Stores the fetched hour types. For delivery, more than one type builds the segment
		/// control and may flag the onboarding overlay; one or none resets to segment 0. Both cases
		/// end by reloading the slots.
		/// </summary>
		void HandleSlotTypesUpdated(NorleVio.Core.ActionVOs.ActionResponse response)
		{
			ShowProgress (false, false);
			slotHourTypeList = deliverySlotController.GetSlotTypeList ();
			
			if(slotType == NorleVio.Grocery.SlotType.Delivery){
				if (slotHourTypeList.Count > 1) {
					SetUpHoursSegment ();
					CheckIfOnboardingShown ();
				} else if (slotHourTypeList.Count <= 1) {
					currentSelectedSegmentIndex = 0;
				}
			}
			ReloadUIState ();
		}

		/// <summary>
		/// Marks the onboarding overlay for display at most once per install, tracked by a user
		/// defaults key, and only while today is before a fixed cutoff date.
		/// </summary>
		void CheckIfOnboardingShown ()
		{
			DateTime thirdJune = new DateTime (2015, 6, 1, 0, 0, 0);
			int result = DateTime.Compare (DateTime.Today, thirdJune);

			if (!NSUserDefaults.StandardUserDefaults.BoolForKey ("ONBOARDING_4H_SLOTS") && result < 0) {
				NSUserDefaults.StandardUserDefaults.SetBool (true, "ONBOARDING_4H_SLOTS");
				onboardingShown = true;
			}
		}

		/// <summary>
		/// Lays the onboarding image, a shortcut tab, a dismiss button and a text label over the
		/// screen, positioned from the right edge and from the hour segment control's Y. The tab
		/// and text both name the last slot type in the list.
		/// </summary>
		void ShowOnboardingScreen ()
		{
			AppDelegate.Instance ().ShowOnboarding (false, true);
			var imageOnboarding4hrSlot = new UIImage ("Images/ONBOARDING/4hr_slot_bg_blue.png");
			var onboarding4hrSlotRect = new CGRect (View.Bounds.Width - imageOnboarding4hrSlot.Size.Width - 3, hoursSegmentControl.Frame.Y + 58, imageOnboarding4hrSlot.Size.Width, imageOnboarding4hrSlot.Size.Height);
			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertImageView ("Images/ONBOARDING/4hr_slot_bg_blue.png", onboarding4hrSlotRect, true);
			var onboardingButtonRect = new CGRect (onboarding4hrSlotRect.X + 8, hoursSegmentControl.Frame.Y + 64, 152, 30);
			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertButton ("Images/ONBOARDING/4hr_slot_tab.png", onboardingButtonRect, slotHourTypeList.LastOrDefault ().SlotTypeDescription, "4h_slot_btn", SlotHourOnboardingPressed);

			var buttonOnboardingOkGotIt = new CGRect (onboarding4hrSlotRect.X + onboarding4hrSlotRect.Size.Width - 93, onboarding4hrSlotRect.Y + onboarding4hrSlotRect.Size.Height - 34, 87, 28);
			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertButton ("Images/ONBOARDING/button_ok_subs.png", buttonOnboardingOkGotIt, "Ok, got it", "ok_gotit_btn", null);
			var tmpNFloat = new CoreText.CTStringAttributes ();
			tmpNFloat.Font = new CoreText.CTFont (UIFontExtensions.HelveticaNeueRegularFont (14).Name, 14);
			var tmpNFloat2 = new CoreText.CTStringAttributes ();
			tmpNFloat2.Font = new CoreText.CTFont (UIFontExtensions.HelveticaNeueBoldFont (14).Name, 14);
			// Builds the message from three runs, the last slot type's description in bold between
			// regular text, then applies 2-point line spacing across the whole string.
			var onboardingText = new NSMutableAttributedString ("We now offer ", tmpNFloat);
			var onboardingText2 = new NSMutableAttributedString (slotHourTypeList.LastOrDefault ().SlotTypeDescription, tmpNFloat2);
			var onboardingText3 = new NSMutableAttributedString (". They are free from Monday to Thursday.", tmpNFloat);
			onboardingText.Append (onboardingText2);
			onboardingText.Append (onboardingText3);
			var value = new UIStringAttributes{ ParagraphStyle = new NSMutableParagraphStyle () { LineSpacing = 2.0f } };
			onboardingText.AddAttributes (value, new NSRange (0, onboardingText.Length));
			var onboardingLblRect = new CGRect (onboarding4hrSlotRect.X + 8, 159, 150, 0);
			AppDelegate.Instance ().GroceryContainerViewController.GetOnboardingViewController.InsertLabelWithAttributedString (onboardingText, onboardingLblRect);
		}

		/// <summary>
		/// Warns when a booking exists for this type and location but DayIndexForBookedSlot did not
		/// find it among the loaded slots.
		/// </summary>
		void CheckIfChosenSlotTypeAvailable ()
		{
			if (IsChoosingForExistingBooking () && bookedSlotIndex == -1) {
				UIAlertView alert = new UIAlertView (string.Empty, GroceryResources.BOOKED_SLOT_NOT_AVAILABLE_MESSAGE, null, GroceryResources.Cancel, new string [] { GroceryResources.OK });
				alert.Clicked += AlertButtonTapped;
				alert.Show ();
			}
		}

		/// <summary>
		/// Hides the onboarding overlay and jumps to the last hour type, firing ValueChanged so
		/// HandleHoursChanged reloads the slots.
		/// </summary>
		public void SlotHourOnboardingPressed (object sender, EventArgs e)
		{
			AppDelegate.Instance ().ShowOnboarding (false, false);
			hoursSegmentControl.SelectedSegment = slotHourTypeList.Count () - 1;
			hoursSegmentControl.SendActionForControlEvents (UIControlEvent.ValueChanged);
		}

		/// <summary>
		/// Button 0 is the alert's cancel button; it pops back in the navigation stack, while OK
		/// leaves the user on this screen.
		/// </summary>
		private void AlertButtonTapped (object sender, UIKit.UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 0) {
				AppDelegate.Instance ().PopToViewControllerInNavgiationController (this.NavigationController);
			}
		}
		
		/// <summary>
		/// Does nothing while no provider exists, so it must be called after bookSlotProvider is
		/// assigned.
		/// </summary>
		private void AddBookSlotEventHandlers (bool addEventHandlers)
		{
			if (this.bookSlotProvider != null && this.bookSlotEventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
				 	this.bookSlotProvider.ProviderUpdated += HandleBookSlotResponse;
					this.bookSlotProvider.ProviderUpdating += HandleBookSlotProviderUpdating;
					this.bookSlotProvider.ProviderUpdateError += HandlerBookSlotErrorResponse;
				}
				else
				{
					this.bookSlotProvider.ProviderUpdated -= HandleBookSlotResponse;
					this.bookSlotProvider.ProviderUpdating -= HandleBookSlotProviderUpdating;
					this.bookSlotProvider.ProviderUpdateError -= HandlerBookSlotErrorResponse;
				}
				
				this.bookSlotEventHandlersAdded = addEventHandlers;
			}
		}
		
		/// <summary>
		/// Same pattern for the collection address lookup; a null provider makes it a no-op.
		/// </summary>
		private void AddCollectionAddressEventHandlers (bool addEventHandlers)
		{
			if (this.collectionAddressProvider != null && this.collectionAddressEventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
				 	this.collectionAddressProvider.ProviderUpdated += HandleCollectionAddressResponse;
					this.collectionAddressProvider.ProviderUpdateError += HandleCollectionAddressErrorResponse;
				}
				else
				{
					this.collectionAddressProvider.ProviderUpdated -= HandleCollectionAddressResponse;
					this.collectionAddressProvider.ProviderUpdateError -= HandleCollectionAddressErrorResponse;
				}
				
				this.collectionAddressEventHandlersAdded = addEventHandlers;
			}
		}
		
		/// <summary>
		/// Chosen slot events come from the shared controller; the flag stops HandleAddressChanged
		/// and ViewDidAppear from stacking subscriptions.
		/// </summary>
		private void AddChosenSlotEventHandlers (bool addEventHandlers)
		{
			if (this.chosenSlotEventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
				 	deliverySlotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
					deliverySlotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
				}
				else
				{
					deliverySlotController.ChosenSlotUpdated -= HandleChosenSlotUpdated;
					deliverySlotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
				}
			
				this.chosenSlotEventHandlersAdded = addEventHandlers;
			}
		}
		
		#endregion
		
		#region View Setup
		
		/// <summary>
		/// Picks the home delivery or click-and-collect title; any slot type other than Delivery
		/// gets the collection title.
		/// </summary>
		private void SetupTitle ()
		{
			string title = string.Empty;
			
			SetupTitleColor();
			
			if (slotType == NorleVio.Grocery.SlotType.Delivery)
		    {
				title = GroceryResources.Avocado_Home_delivery;
			}
		    else
		    {
		    	title = GroceryResources.Avocado_Click_and_Collect;
			}
			
			this.Title = title;
		}
		
		/// <summary>
		/// Requires the controller to be inside a navigation controller, since it styles that bar's
		/// title text.
		/// </summary>
		private void SetupTitleColor()
		{
			NSShadow shadow = new NSShadow();
			shadow.ShadowColor = UIColor.White;
			shadow.ShadowOffset = new CGSize(0, 0);
			UIStringAttributes attributes;
		 	attributes = new UIStringAttributes()
			{
				ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour(),
				Shadow = shadow,
				Font = UIFontExtensions.GaltatiaBoldFont(23)
			};
			NavigationController.NavigationBar.TitleTextAttributes = attributes;
		}
		
		private void Initialise()
		{
			AddEventHandlers (true);
			InitialiseUIControls ();
		}
		
		/// <summary>
		/// Central reload. It derives the week to request and the address text, then starts the
		/// slot load. For collection without a matching booking, it first fetches the collection
		/// point address and returns; HandleCollectionAddressResponse resumes the load.
		/// </summary>
		private void ReloadUIState ()
		{
			// Day 0 resets to week 0; any other day uses that day's week number, so the reload
			// keeps the week in view.
			if (currentSelectedDayIndex != 0)
			{
				initialWeekNumber = deliverySlotController.DaySlots().ElementAt(currentSelectedDayIndex).WeekNumber;
			}
			else if(currentSelectedDayIndex == 0) 
			{
				initialWeekNumber = 0;
			}
			
			// When a booking matches this type and location and the booked hour type is showing,
			// the booked slot's week and address win.
			if (IsChoosingForExistingBooking() && chosenSlotHourSegment==currentSelectedSegmentIndex && highlightBookedSlot)
			{
				initialWeekNumber = deliverySlotController.ChosenSlotDetails().WeekNumber;
				displayName = string.Format ("{0}, {1}", deliverySlotController.ChosenSlotDetails ().Nickname, deliverySlotController.ChosenSlotDetails ().Postcode);
			}
			else
			{
		    	if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
		    	{
					collectionAddressProvider = new CollectionPointAddressProvider (virtualStoreId, postcode);
					AddCollectionAddressEventHandlers (true);
					UpdateState (ChooseSlotState.WaitingCollectionPointAddress);
					collectionAddressProvider.Update (true);
					
					return;
		    	}
		    	else
		    	{
					if (groceryController.IsInAmendOrderMode ()) {
						displayName = string.Format ("{0}, {1}", deliverySlotController.ChosenSlotDetails ().Nickname, deliverySlotController.ChosenSlotDetails ().Postcode);
					} else {
						displayName =  string.Format("{0}, {1}", GroceryIOC.Resolve<IAddressController>().DefaultDeliveryAddress().Nickname, GroceryIOC.Resolve<IAddressController>().DefaultDeliveryAddress().Postcode);
					}
				}
			}
			
			// Initialising tells SlotsUpdated to build the calendar from scratch rather than
			// animate to a day.
			UpdateState (ChooseSlotState.Initialising);
			this.UpdateWeekSlots(initialWeekNumber);
		}
		
		#endregion
		
		#region Swipe Gestures
		
		/// <summary>
		/// Horizontal swipes change day, but each recognizer only accepts touches below the top of
		/// the current day table, so swipes on the header and day strip are ignored.
		/// </summary>
		protected void AddSwipeGestures ()
		{
			var leftSwipeGesture = new UISwipeGestureRecognizer ();
			leftSwipeGesture.Direction = UISwipeGestureRecognizerDirection.Left;
			leftSwipeGesture.AddTarget (() => HandleLeftSwipe(leftSwipeGesture));
			leftSwipeGesture.ShouldReceiveTouch += (r, t) => t.LocationInView(this.calendarView).Y > this.currentCalendarTableView.Frame.Top;
			calendarView.AddGestureRecognizer (leftSwipeGesture);
			
			var rightSwipeGesture = new UISwipeGestureRecognizer ();
			rightSwipeGesture.Direction = UISwipeGestureRecognizerDirection.Right;
			rightSwipeGesture.AddTarget (() => HandleRightSwipe(rightSwipeGesture));
			rightSwipeGesture.ShouldReceiveTouch += (r, t) => t.LocationInView(this.calendarView).Y > this.currentCalendarTableView.Frame.Top;
			calendarView.AddGestureRecognizer (rightSwipeGesture);
		}
		
		private void SendAnalyticsInfo (string eventType)
		{
			string title = string.Empty;
			
			if (slotType == NorleVio.Grocery.SlotType.Delivery)
		    {
				title = "Home delivery slot";
			}
		    else
		    {
		    	title = "Click and Collect delivery slot";
			}

			GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName (title, eventType);
		}

		/// <summary>
		/// Moves forward one day if not on the last one. When that day's slots are loaded it
		/// animates at once; otherwise it records the target and starts a load, and SlotsUpdated
		/// animates after the data arrives.
		/// </summary>
		private void HandleLeftSwipe (UISwipeGestureRecognizer gesture)
		{
			if (currentSelectedDayIndex < deliverySlotController.DaySlots().Count () - 1)
			{
				SendAnalyticsInfo ("Swipe");
				
				int newIndex = currentSelectedDayIndex + 1;
					
				
				if (deliverySlotController.SlotsLoadedForDayIndex (newIndex))
				{
					this.HandleLeftAnimation (newIndex);
				}
				else
				{
					updatingSelectedDayIndex = newIndex;
					deliverySlotController.LoadSlotsForDayIndex (newIndex);
					UpdateState(ChooseSlotState.LoadingSlots);
				}
			}
		}
		
		/// <summary>
		/// Mirror of HandleLeftSwipe for moving back one day, stopping at day 0.
		/// </summary>
		private void HandleRightSwipe (UISwipeGestureRecognizer gesture)
		{
			if (currentSelectedDayIndex > 0)
			{
				SendAnalyticsInfo ("Swipe");
				
				int newIndex = currentSelectedDayIndex - 1;
				
				if (deliverySlotController.SlotsLoadedForDayIndex (newIndex))
				{
					this.HandleRightAnimation (newIndex);
				}
				else
				{
					updatingSelectedDayIndex = newIndex;
					deliverySlotController.LoadSlotsForDayIndex (newIndex);
					UpdateState(ChooseSlotState.LoadingSlots);
				}
			}
		}
		
		/// <summary>
		/// Builds the new day's table just off the right edge, below the banner, with the old
		/// table's scroll offset so the view does not jump. It updates the day index and strip,
		/// then slides both tables left over 0.3 seconds. The completion disposes the old table
		/// only while the current table still has a layer.
		/// </summary>
		private void HandleLeftAnimation(int newIndex)
		{
			var oldTableView = currentCalendarTableView;	
			var oldContentOffset = currentCalendarTableView.ContentOffset;
			
			var newTableView = CreateCalendarTableViewWithDayIndex(newIndex);

			if (GaltatiaAppDelegate.Instance ().IOSVersion >= 7.0) {
				newTableView.SeparatorStyle = UITableViewCellSeparatorStyle.SingleLine;
				newTableView.SeparatorInset = new UIEdgeInsets (0, 0, 0, 0);
			}
			newTableView.TableFooterView = new UIView ();
			newTableView.Frame = new CGRect(calendarView.Frame.Width, newTableView.Frame.Y, newTableView.Frame.Width, newTableView.Frame.Height);
			calendarView.InsertSubviewBelow(newTableView, bottomBannerView);
			newTableView.ReloadData();
			newTableView.ContentOffset = oldContentOffset;
			currentCalendarTableView = newTableView;
			currentSelectedDayIndex = newIndex;
			UpdateDayChanged();
			daysScrollView.SetDayViewSelected(currentSelectedDayIndex);
			
			
			UIView.Animate(0.3, 0.0, UIViewAnimationOptions.CurveEaseInOut,
				() => {
					oldTableView.Frame = new CGRect(-calendarView.Frame.Width, oldTableView.Frame.Top, oldTableView.Frame.Width, oldTableView.Frame.Height);
					currentCalendarTableView.Frame = new CGRect(0, currentCalendarTableView.Frame.Top, currentCalendarTableView.Frame.Width, currentCalendarTableView.Frame.Height);
				},
				() => {
					if (currentCalendarTableView != null && currentCalendarTableView.Layer != null)
					{
						DestroyCalendarTableView(oldTableView);
					}
				}
			);
		}
		
		/// <summary>
		/// Mirror of HandleLeftAnimation: the new table starts off the left edge and both tables
		/// slide right.
		/// </summary>
		private void HandleRightAnimation(int newIndex)
		{
			var oldTableView = currentCalendarTableView;	
			var oldContentOffset = currentCalendarTableView.ContentOffset;
			
			var newTableView = CreateCalendarTableViewWithDayIndex(newIndex);
			newTableView.Frame = new CGRect(-calendarView.Frame.Width, newTableView.Frame.Y, newTableView.Frame.Width, newTableView.Frame.Height);
			calendarView.InsertSubviewBelow (newTableView, bottomBannerView);
			if (GaltatiaAppDelegate.Instance ().IOSVersion >= 7.0) {
				newTableView.SeparatorStyle = UITableViewCellSeparatorStyle.SingleLine;
				newTableView.SeparatorInset = new UIEdgeInsets (0, 0, 0, 0);
			}
			newTableView.TableFooterView = new UIView ();
			newTableView.ReloadData();
			newTableView.ContentOffset = oldContentOffset;
			currentCalendarTableView = newTableView;
			currentSelectedDayIndex = newIndex;
			UpdateDayChanged();
			daysScrollView.SetDayViewSelected(currentSelectedDayIndex);
			
			UIView.Animate(
				0.3, 
				0.0, 
				UIViewAnimationOptions.CurveEaseInOut,
				() => {
					oldTableView.Frame = new CGRect(calendarView.Frame.Width, oldTableView.Frame.Top, oldTableView.Frame.Width, oldTableView.Frame.Height);
					currentCalendarTableView.Frame = new CGRect(0, currentCalendarTableView.Frame.Top, currentCalendarTableView.Frame.Width, currentCalendarTableView.Frame.Height);
				},
				() => {
					if (currentCalendarTableView != null && currentCalendarTableView.Layer != null)
					{
						DestroyCalendarTableView(oldTableView);
					}
				});
		}	
		
		/// <summary>
		/// True only with a booking of this screen's slot type, and for collection only when store
		/// id and postcode also match, since &amp;&amp; binds tighter than ||. Delivery bookings
		/// match regardless of address.
		/// </summary>
		private bool IsChoosingForExistingBooking ()
		{
			if (deliverySlotController.IsSlotBooked ()) {
				if (deliverySlotController.ChosenSlotDetails().SlotType == slotType) {
					if ((slotType == NorleVio.Grocery.SlotType.Delivery) || virtualStoreId == deliverySlotController.ChosenSlotDetails().VirtualStoreID && postcode == deliverySlotController.ChosenSlotDetails().Postcode)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Trims trailing commas and spaces, so "Home, " with an empty postcode shows as "Home".
		/// </summary>
		private void UpdateAddressLabel()
		{
			locationLabel.Text = this.displayName.TrimEnd (',', ' ');
		}
		
		/// <summary>
		/// Styles the header labels and adds the change button. The button is hidden in amend mode,
		/// and for delivery also when the app option hiding address changes is set.
		/// </summary>
		private void InitialiseUIControls ()
		{
			toLabel.Text = GroceryResources.AVOCADO_TO_LABEL;
			toLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
			toLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			
			locationLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
			locationLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
			locationLabel.Text = this.displayName;
						
			monthLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(15);
			monthLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			
			changeButton = GaltatiaButtonExtensions.GaltatiaGreyButton (GroceryResources.Avocado_Change_Button_Title, ChangeButtonRect.Size);
			changeButton.Frame = new CGRect (ChangeButtonRect.Location, ChangeButtonRect.Size);
			changeButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (14);
			changeButton.TouchUpInside += ChangeButtonPressed;
			changeButton.Hidden = groceryController.IsInAmendOrderMode ();
			headerView.AddSubview (changeButton);

			if (slotType == NorleVio.Grocery.SlotType.Delivery && GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.HideChangeAddress)) {
				changeButton.Hidden = true;
			}
		}
		
		/// <summary>
		/// Changes visibility and progress for the new phase, then records it. LoadingSlots and
		/// BookingSlot reach bottomBannerView without a null check, so they need the calendar to
		/// have been built.
		/// </summary>
		private void UpdateState (ChooseSlotState newState)
		{
			switch (newState) {
				case ChooseSlotState.Idle:
					this.calendarView.Hidden = false;
					this.headerView.Hidden = false;
					
					if (this.bottomBannerView != null)
					{
						bottomBannerView.Hidden = false;
					}
					
					ShowProgress (false, false);
					break;
				
				case ChooseSlotState.WaitingCollectionPointAddress:
				case ChooseSlotState.WaitingChosenSlotInfo:
				case ChooseSlotState.Initialising:
					ShowProgress (true, false);
					break;
				
				case ChooseSlotState.LoadingSlots:
					this.calendarView.Hidden = false;
					this.headerView.Hidden = false;
					this.bottomBannerView.Hidden = false;
					ShowProgress (true, false);
					break;
			
				case ChooseSlotState.BookingSlot:
					this.calendarView.Hidden = false;
					this.headerView.Hidden = false;
					this.bottomBannerView.Hidden = false;
					ShowProgress (true, true, GroceryResources.Avocado_Reserving_Slot_Title, this.bookingSlotDateString);
					break;
			}
			this.state = newState;
		}
		
		/// <summary>
		/// Clears the selection, turns booked-slot highlighting back on and collapses the banner,
		/// then resets and re-fetches the chosen slot. HandleChosenSlotUpdated takes over from
		/// there.
		/// </summary>
		private void HandleAddressChanged ()
		{
			selectedSlotIndex = -1;
			slotSelectedSegmentIndex = -1;
			highlightBookedSlot = true;
			AnimateBottomBannerViewOnSlotSelection ();
			AddChosenSlotEventHandlers (true);
			deliverySlotController.ResetChosenSlot();
			deliverySlotController.RefreshChosenSlot();
			UpdateState (ChooseSlotState.WaitingChosenSlotInfo);
			AppDelegate.Instance ().AddressChanged ();
		}
		
		/// <summary>
		/// Slot events can arrive off the UI thread, so handling is marshalled to the main thread.
		/// </summary>
		private void HandleSlotsUpdated ()
		{
			InvokeOnMainThread (() => SlotsUpdated());
		}
		
		/// <summary>
		/// Handles finished slot loads. Success either builds the calendar, when initialising, or
		/// animates to the day requested on demand. Failure shows an alert and either hides the
		/// calendar or slides back to the current day. Delivery outside amend mode then runs the
		/// one-time booked-slot check.
		/// </summary>
		private void SlotsUpdated ()
		{
			if (deliverySlotController.SlotsUpdateState() == SlotState.Idle)
			{
				// During initialisation the onboarding overlay, if flagged, is shown before the
				// calendar is built.
				if (this.state == ChooseSlotState.Initialising)
				{
					if (onboardingShown) {
						onboardingShown = false;
						ShowOnboardingScreen ();
					}
					this.calendarView.Hidden = false;
					this.headerView.Hidden = false;
					UpdateAddressLabel ();
					InitialiseCalendarView ();
					UpdateDayChanged ();
				}
				else
				{
					// A day load completes the pending swipe or tap: a target past the current day
					// slides in from the right, otherwise from the left.
					if (deliverySlotController.SlotsLoadedForDayIndex (updatingSelectedDayIndex))
					{
						if (updatingSelectedDayIndex > currentSelectedDayIndex)
						{
							this.HandleLeftAnimation (updatingSelectedDayIndex);
						}
						else
						{
							this.HandleRightAnimation (updatingSelectedDayIndex);
						}
						
						// Outside amend mode the banner is resized to the selection; in amend mode
						// it stays in place and only its button state is refreshed.
						if (! groceryController.IsInAmendOrderMode())
						{
							AnimateBottomBannerViewOnSlotSelection ();
						}
						else {
							HandleBottomBannerViewButtonState ();
						}
					}
				}
				UpdateState(ChooseSlotState.Idle);
			}
			else
			{
				ActionResponse response = deliverySlotController.SlotsUpdateResponse();
				
				// Initial load failures offer retry for retryable codes; otherwise the calendar is
				// hidden after the alert.
				if (this.state == ChooseSlotState.Initialising)
				{
			 		if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
					{
						if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
						{
							AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ListCollectionSlots, ApplicationContext.ChooseCollectionSlot, HandleSlotsUpdatingErrorAlert);
						}
						else {
							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListCollectionSlots, ApplicationContext.ChooseCollectionSlot);
							ListSlotsErrorState ();
						}
					}
					else
					{
						if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
						{
							AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ListDeliverySlots, ApplicationContext.ChooseDeliverySlot, HandleSlotsUpdatingErrorAlert);
						}
						else {
							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListDeliverySlots, ApplicationContext.ChooseDeliverySlot);
							ListSlotsErrorState ();
						}
					}
				}
				else
				{
					// After a failed day load the current day's table is rebuilt and slid back in,
					// in the direction opposite to the failed move.
					if (response != null)
					{	
						if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
						{
							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListCollectionSlots, ApplicationContext.ChooseCollectionSlot);
						}
						else
						{
							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListDeliverySlots, ApplicationContext.ChooseDeliverySlot );
						}
					}
					
					if (currentSelectedDayIndex < updatingSelectedDayIndex)
					{
						this.HandleLeftAnimation (currentSelectedDayIndex);
					}
					else
					{
						this.HandleRightAnimation (currentSelectedDayIndex);
					}
					
					UpdateState(ChooseSlotState.Idle);
				}
			}

			if (slotType == NorleVio.Grocery.SlotType.Delivery && groceryController.IsInAmendOrderMode()==false) {
				if (alertShown==false) {
					CheckIfChosenSlotTypeAvailable();
					alertShown = true;
				}
			}
		}
		
		private void HandleSlotsUpdating ()
		{
			ShowProgress (true, false);
		}
		
		/// <summary>
		/// Delivery loads pass the active hour type id, or "0" when there are no types;
		/// currentSelectedSegmentIndex must be a valid index into slotHourTypeList. Collection
		/// loads pass postcode and store id.
		/// </summary>
		private void UpdateWeekSlots (int weekNumber)
		{
			if (slotType == NorleVio.Grocery.SlotType.Delivery) {
				if (slotHourTypeList != null && slotHourTypeList.Count > 0) {
					deliverySlotController.LoadDeliverySlots (weekNumber, slotHourTypeList [currentSelectedSegmentIndex].SlotTypeId);
				} else {
					deliverySlotController.LoadDeliverySlots (weekNumber, "0");
				}
			} else {
				deliverySlotController.LoadCollectionSlots (weekNumber, postcode, virtualStoreId);
			}
		}
		
		/// <summary>
		/// Rebuilds the calendar. It finds the booked slot, lays out the month label and day strip,
		/// creates the banner and the current day's table, and adds a divider. It then preselects
		/// the booked slot or skips a finished first day, resets header collapse, and sizes the
		/// banner.
		/// </summary>
		private void InitialiseCalendarView ()
		{
			bookedSlotDayIndex = -1;
			bookedSlotIndex = -1;
			
			if (IsChoosingForExistingBooking())
			{
				int daySection = -1;
				
				// Returns the booked day and writes the section and row through the out
				// parameters; both stay -1 when the booked slot is not among the loaded slots.
				bookedSlotDayIndex = deliverySlotController.DayIndexForBookedSlot(out daySection, out bookedSlotIndex);
				bookedSlotDaySection = (DaySection)daySection;
				
				// Opens on the booked day only while the booked hour type is the one showing and
				// highlighting has not been turned off.
				if (bookedSlotDayIndex != -1 && chosenSlotHourSegment==currentSelectedSegmentIndex && highlightBookedSlot)
				{
					currentSelectedDayIndex = bookedSlotDayIndex;
				}
			}
			
			DestroyDaysScrollView ();
			
			// The month label sits at y 56 without hour segments and at y 100 with them; the day
			// strip always starts 13 points below its bottom. Example: with a 20-point label at y
			// 100 the strip starts at 133.
			if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
			{
				monthLabel.Frame = new CGRect (monthLabel.Frame.X, 56, monthLabel.Frame.Width, monthLabel.Frame.Height);
				DaysScrollViewLocation = new CGPoint (0, monthLabel.Frame.Bottom + 13);
			} else {
				if (slotHourTypeList != null && slotHourTypeList.Count > 1) {
					monthLabel.Frame = new CGRect (monthLabel.Frame.X, 100, monthLabel.Frame.Width, monthLabel.Frame.Height);
					DaysScrollViewLocation = new CGPoint (0, monthLabel.Frame.Bottom + 13);
					if (hoursSegmentControl != null) {
						hoursSegmentControl.Hidden = false;
					}
				} else {
					monthLabel.Frame = new CGRect (monthLabel.Frame.X, 56, monthLabel.Frame.Width, monthLabel.Frame.Height);
					DaysScrollViewLocation = new CGPoint (0, monthLabel.Frame.Bottom + 13);
					if (hoursSegmentControl != null) {
						hoursSegmentControl.Hidden = true;
					}
				}
			}
			
			daysScrollView = new DaysScrollView(this, DaysScrollViewLocation);
			daysScrollView.Initialise(deliverySlotController.DaySlots(), currentSelectedDayIndex);
			calendarView.AddSubview (daysScrollView);
			
			// Both helpers create their view only once; later rebuilds reuse them.
			CreateBottomBannerView ();
		    CreateCalendarScrollView ();
		    
			DestroyCalendarTableView (currentCalendarTableView);
			currentCalendarTableView = CreateCalendarTableViewWithDayIndex (currentSelectedDayIndex);
			calendarView.AddSubview (currentCalendarTableView);

			if (dividerlineImageView != null) {
				dividerlineImageView.RemoveFromSuperview();
				dividerlineImageView = null;
			}
			this.dividerlineImageView = new UIImageView(UIImage.FromFile("Images/BookASlot/divider_line.png"));
			dividerlineImageView.Frame = new CGRect(0, this.currentCalendarTableView.Frame.Y - 1, 320, 0.5f);			
			calendarView.AddSubview(dividerlineImageView);

			if (GaltatiaAppDelegate.Instance ().IOSVersion >= 7.0) {
				currentCalendarTableView.SeparatorStyle = UITableViewCellSeparatorStyle.SingleLine;
				currentCalendarTableView.SeparatorInset = new UIEdgeInsets (0, 0, 0, 0);
			}
			currentCalendarTableView.ReloadData();
			
			View.AddSubview (bottomBannerView);
			
			// Preselects the booked slot as the user's selection and scrolls it to the top; the
			// scroll is marked as programmatic so the header does not collapse.
			if (bookedSlotDayIndex == currentSelectedDayIndex && chosenSlotHourSegment==currentSelectedSegmentIndex && highlightBookedSlot)
			{
				selectedSlotDayIndex = bookedSlotDayIndex;
				selectedSlotDaySection  = bookedSlotDaySection;
				selectedSlotIndex = bookedSlotIndex;
				animateHeaderView = false;
				currentCalendarTableView.ScrollToRow (NSIndexPath.FromRowSection (bookedSlotIndex, (int) bookedSlotDaySection), UITableViewScrollPosition.Top, true);
			}
			else
			{	
			    // Day 0 is skipped when it has no slots or the current hour is 12 or later.
			    // Example: at 12:05 the table for day 1 slides in.
			    if (currentSelectedDayIndex == 0)
			    {
					DateTime dtm = DateTime.Now;
					
					if (! deliverySlotController.SlotsAvailableForDayIndex (currentSelectedDayIndex) || dtm.Hour >= 12)
					{
						this.HandleLeftAnimation (currentSelectedDayIndex + 1);
					}
			    }
			}
			HandleBottomBannerViewButtonState ();

			// Returns header and calendar to y 0 to undo any collapse left by earlier scrolling.
			UIView.Animate (0.3,
				() => {
					calendarView.Frame = new CGRect(0, 0, calendarView.Frame.Width, calendarView.Frame.Height);
					headerView.Frame = new CGRect (0, 0, headerView.Frame.Width, headerView.Frame.Height);
				});				

			if (!groceryController.IsInAmendOrderMode ()) {
				AnimateBottomBannerViewOnSlotSelection ();
			} else if (groceryController.IsInAmendOrderMode ()) {
				// In amend mode the banner is already on screen, so the calendar is shortened to
				// end at its top, and the selected slot is scrolled into view when it is on this
				// day.
				calendarView.Frame = new CGRect (0, 0, calendarView.Frame.Width, bottomBannerView.Frame.Top-calendarView.Frame.Y);
				var scrollTo = NSIndexPath.FromRowSection (selectedSlotIndex, (int)selectedSlotDaySection);
				if (selectedSlotIndex != -1 && currentSelectedDayIndex==selectedSlotDayIndex) {
					currentCalendarTableView.ScrollToRow (scrollTo, UITableViewScrollPosition.None, true);
				}
			}
			AddAccessibilityIDs ();
		}
		
		public void HandleTableViewDraggingStarted()
		{
			animateHeaderView = true;
		}
		
		/// <summary>
		/// Collapses the header while the user scrolls the slot table. The header and calendar move
		/// by the scroll delta; the calendar's Y stays between minus the header height and 0.
		/// Example: offset 40 to 55 moves both up by 15 points.
		/// </summary>
		public void HandleTableViewScrolled ()
		{			
			// Short content with the header fully shown, or a scroll not started by a drag, only
			// records the offset.
			if ((currentCalendarTableView.ContentSize.Height < currentCalendarTableView.Frame.Height && headerView.Frame.Y  == 0) || !animateHeaderView)
			{
				lastOffset = currentCalendarTableView.ContentOffset.Y;
				return;
			}
			
			nfloat offsetChange = -(lastOffset - currentCalendarTableView.ContentOffset.Y);
			
			CGRect newHeaderViewFrame = new CGRect(headerView.Frame.X, headerView.Frame.Y - offsetChange, headerView.Frame.Width, headerView.Frame.Height);
			CGRect newCalendarViewFrame = new CGRect(calendarView.Frame.X, calendarView.Frame.Y - offsetChange, calendarView.Frame.Width, calendarView.Frame.Height);
			
			if (newCalendarViewFrame.Y < -headerView.Frame.Height)
			{
				newCalendarViewFrame.Y = -headerView.Frame.Height;
			}
			
			if (newCalendarViewFrame.Y > 0)
			{
				newCalendarViewFrame.Y = 0;
			}
			
			// Scrolling down the list hides the header only while it is still partly visible and
			// the offset is positive, which ignores the bounce at the top.
			if (offsetChange > 0)
			{
				if (headerView.Frame.Top > -headerView.Frame.Height)
				{
					if (currentCalendarTableView.ContentOffset.Y > 0)
					{
						headerView.Frame = newHeaderViewFrame;
						calendarView.Frame = newCalendarViewFrame;
					}
				}
			}
			
			// Scrolling back up reveals the header, capped at y 0, unless the table is at its
			// bottom bounce.
			if (lastOffset > currentCalendarTableView.ContentOffset.Y)
			{
				if (headerView.Frame.Top < 0)
				{
					if (currentCalendarTableView.ContentOffset.Y < (currentCalendarTableView.ContentSize.Height - currentCalendarTableView.Frame.Height))
					{
						//in the bottom the newHeaderViewFrame.Y should not be positive
						if (newHeaderViewFrame.Y > 0)
						{
							headerView.Frame = new CGRect(headerView.Frame.X, 0, headerView.Frame.Width, headerView.Frame.Height);
						}
						else 
						{
							headerView.Frame = newHeaderViewFrame;
						}
						calendarView.Frame = newCalendarViewFrame;
					}
				}
			}
			
			// After any move, the calendar is stretched to the banner's top and the table to the
			// space under the day strip.
			calendarView.Frame = new CGRect(calendarView.Frame.X, calendarView.Frame.Y, calendarView.Frame.Width, bottomBannerView.Frame.Top - calendarView.Frame.Y);
			currentCalendarTableView.Frame = new CGRect(currentCalendarTableView.Frame.X, currentCalendarTableView.Frame.Y, currentCalendarTableView.Frame.Width, calendarView.Frame.Height - daysScrollView.Frame.Bottom);
			
			lastOffset = currentCalendarTableView.ContentOffset.Y;
		}
		
		/// <summary>
		/// Sizes the table to fill the calendar below the day strip and attaches a source for the
		/// given day; dayIndex must be within DaySlots. A day with a null Slots list gets a table
		/// with no source.
		/// </summary>
		private UITableView CreateCalendarTableViewWithDayIndex (int dayIndex)
		{
			var multiDayTableView = new UITableView (new CGRect(0, daysScrollView.Frame.Bottom, calendarView.Frame.Width, calendarView.Frame.Height - daysScrollView.Frame.Bottom));
			
			var allSlots = deliverySlotController.DaySlots ().ToList ();
			if (allSlots != null) {
				var slotsForDay = allSlots [dayIndex].Slots;
				if (slotsForDay != null) {
					multiDayTableView.Source = new DaySlotsTableViewSource (this, dayIndex, slotsForDay.FirstOrDefault ());
				}
			}
			multiDayTableView.TableFooterView = new UIView ();
			return multiDayTableView;
		}
		
		/// <summary>
		/// Stops running animations and detaches the table. It disposes the source before the
		/// table, and skips tables that are null or already have no layer.
		/// </summary>
		private void DestroyCalendarTableView (UITableView tableView)
		{
			if (tableView != null && tableView.Layer != null)
			{
				tableView.Layer.RemoveAllAnimations ();				
				tableView.RemoveFromSuperview ();
				
				if (tableView.Source != null)
				{
					tableView.Source.Dispose (); tableView.Source = null;
				}
				
				tableView.Dispose ();
			}
		}
		
		/// <summary>
		/// Loads the banner from its nib once. In amend mode it sits at the bottom of the view;
		/// otherwise it starts just below the view, and AnimateBottomBannerViewOnSlotSelection
		/// slides it up once a slot is selected.
		/// </summary>
		private void CreateBottomBannerView ()
		{
			if (this.bottomBannerView == null)
			{
				var bannerButtonTitle = ! groceryController.IsInAmendOrderMode () ? GroceryResources.Avocado_Book_Slot_Title : GroceryResources.Avocado_Book_Slot_Amend_Title;
				bottomBannerView = UIViewExtensions.LoadViewFromNib ("BottomBannerView", View) as BottomBannerView; 
				bottomBannerView.Initialise (bannerButtonTitle, BookSlotButtonPressed, groceryController.IsInAmendOrderMode());
				bottomBannerView.SetBannerButtonAccessibilityID("book_slot_btn");
				
				if (groceryController.IsInAmendOrderMode())
				{
					bottomBannerView.Frame = new CGRect(0, this.View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
				}
				else
				{
					bottomBannerView.Frame = new CGRect(0, this.View.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
				}

				
				calendarView.Frame = new CGRect(calendarView.Frame.X, calendarView.Frame.Y, calendarView.Frame.Width, bottomBannerView.Frame.Top - calendarView.Frame.Y);
			}
		}
		
		private void DestroyBottomBannerView ()
		{
			if (bottomBannerView != null)
			{
				bottomBannerView.RemoveFromSuperview ();
				bottomBannerView.Dispose ();
				bottomBannerView = null;
			}
		}
		
		/// <summary>
		/// Sized for one page per day across all days, but created only once, so later changes in
		/// day count do not resize it.
		/// </summary>
		private void CreateCalendarScrollView ()
		{
			if (calendarScrollView == null)
			{
				calendarScrollView = new UIScrollView (new CGRect(0, daysScrollView.Frame.Bottom, calendarView.Frame.Width, calendarView.Frame.Height - daysScrollView.Frame.Bottom));
				calendarScrollView.ContentSize = new CGSize (calendarScrollView.Frame.Width * deliverySlotController.DaySlots ().Count (), calendarScrollView.Frame.Height);
				calendarScrollView.PagingEnabled = true;
				calendarScrollView.BackgroundColor = UIColor.Clear;
			}
		}
		
		private void DestroyDaysScrollView ()
		{
			if (daysScrollView != null)
			{
				daysScrollView.RemoveFromSuperview ();
				daysScrollView.Dispose ();
			}
		}
		
		/// <summary>
		/// When a booking of the other slot type exists, a warning alert asks for confirmation
		/// first; button index 1, the second button added, continues with the booking. Otherwise
		/// booking proceeds at once.
		/// </summary>
		private void BookSlotButtonPressed (object sender, EventArgs e)
		{
			if (deliverySlotController.IsSlotBooked() && deliverySlotController.ChosenSlotDetails().SlotType != slotType)
			{
				string warningMessage;
				if (deliverySlotController.ChosenSlotDetails().SlotType != NorleVio.Grocery.SlotType.Delivery) {
					warningMessage = GroceryResources.Avocado_Change_Slot_Collection_Warning_Message;
				} else { 
					warningMessage = GroceryResources.Avocado_Change_Slot_Delivery_Warning_Message;
				}
				
				var alertView = new UIAlertView () { Title = GroceryResources.Avocado_Change_Slot_Type_Warning_Title, Message = warningMessage }; 
		    	alertView.AddButton (GroceryResources.NO); 
		    	alertView.AddButton (GroceryResources.YES); 
		    	
		    	alertView.Clicked += (alertSender, args) => { 
		    		if (args.ButtonIndex == 1)				
					{
		    			ContinueWithSlotBooking ();		    
		    		}
		    	}; 
		    	
		    	alertView.Show (); 
			}
			else
			{
				ContinueWithSlotBooking ();
			}
		}
		
		/// <summary>
		/// Looks up the selected slot in the morning or afternoon list for the selected day; any
		/// other section leaves slot null and nothing is booked.
		/// </summary>
		private void ContinueWithSlotBooking ()
		{
			Slot slot = null;
			
			if (selectedSlotDaySection == DaySection.Morning)
			{
				slot = deliverySlotController.MorningSlotsForDayIndex(selectedSlotDayIndex).ElementAt(selectedSlotIndex);
			}
			else if (selectedSlotDaySection == DaySection.Afternoon)
			{
				slot = deliverySlotController.AfternoonSlotsForDayIndex(selectedSlotDayIndex).ElementAt(selectedSlotIndex);
			}
		
			if (slot != null)
			{
				// Detaches the previous provider's handlers before the field is overwritten.
				if (bookSlotProvider != null)
				{
					AddBookSlotEventHandlers (false);
				}
				
				if (slotType == NorleVio.Grocery.SlotType.Delivery)
				{		
					bookSlotProvider = GroceryIOC.Resolve<IBookSlotProvider>();
					bookSlotProvider.InitialiseWithDeliverySlot (slot, "0");
					// The hour type id is sent only when more than one type is offered; otherwise
					// "0" is sent.
					if (slotHourTypeList != null && slotHourTypeList.Count > 1) {
						bookSlotProvider.InitialiseWithDeliverySlot (slot, slotHourTypeList [currentSelectedSegmentIndex].SlotTypeId);
					} else {
						bookSlotProvider.InitialiseWithDeliverySlot (slot, "0");
					}
				}
				else
				{
					bookSlotProvider = GroceryIOC.Resolve<IBookSlotProvider>();
					bookSlotProvider.InitialiseWithCollectionSlot (slot, virtualStoreId, postcode);
				}
				
				// Shows weekday, day, month name and start time, then " - " and the end time, in
				// the booking progress overlay.
				bookingSlotDateString = slot.StartTime.ToString ("dddd d MMMM, HH:mm") + slot.EndTime.ToString (" - HH:mm");

				// Handlers are attached before Update so the response cannot be missed.
				AddBookSlotEventHandlers (true);
				UpdateState (ChooseSlotState.BookingSlot);
				bookSlotProvider.Update (true);
			}
		}
		
		/// <summary>
		/// On success the current hour type becomes the chosen one. The provider is released, the
		/// confirmation screen is pushed and the basket is refreshed; returning later runs
		/// HandleAddressChanged from ViewDidAppear.
		/// </summary>
		private void HandleBookSlotResponse (NorleVio.Core.ActionVOs.ActionResponse response)
		{
			
			chosenSlotHourSegment  = currentSelectedSegmentIndex;
			
			AddBookSlotEventHandlers (false);
			
			this.bookSlotProvider = null;
			
			UpdateState(ChooseSlotState.Idle);
			
			var confirmationVC = new SlotBookConfirmationViewController ();
			
			NavigationController.PushViewController (confirmationVC, true);
			
			GroceryIOC.Resolve<IBasketController> ().RefreshBasketItems ();
		}
		
		private void HandleBookSlotProviderUpdating ()
		{
			UpdateState (ChooseSlotState.BookingSlot);
		}
		
		/// <summary>
		/// Retryable failures offer retry through HandleBookSlotErrorAlert; other failures show an
		/// alert and release the provider back to Idle.
		/// </summary>
		private void HandlerBookSlotErrorResponse (NorleVio.Core.ActionVOs.ActionResponse response)
		{
			if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
			{
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ChooseCollectionSlot, ApplicationContext.ChooseCollectionSlot, HandleBookSlotErrorAlert);
				}
				else
				{
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChooseCollectionSlot, ApplicationContext.ChooseCollectionSlot);
					BookSlotErrorState();
				}
			}
			else
			{
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ChooseDeliverySlot, ApplicationContext.ChooseDeliverySlot, HandleBookSlotErrorAlert);
				}
				else
				{
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChooseDeliverySlot, ApplicationContext.ChooseDeliverySlot);
					BookSlotErrorState();
				}
			}
		}
		
		/// <summary>
		/// Takes the postcode and display name from the resolved collection point, resets
		/// highlighting and selection, and starts the slot load that ReloadUIState deferred.
		/// </summary>
		private void HandleCollectionAddressResponse (NorleVio.Core.ActionVOs.ActionResponse response)
		{
			AddCollectionAddressEventHandlers (false);
			
			postcode = collectionAddressProvider.Entity().Postcode;
			displayName = string.Format("{0}, {1}", collectionAddressProvider.Entity().CollectionPointAddress, postcode);
			collectionAddressProvider = null;
			highlightBookedSlot = true;
			selectedSlotIndex = -1;
			UpdateState (ChooseSlotState.Initialising);
			UpdateWeekSlots (initialWeekNumber);
		}
		
		private void HandleCollectionAddressErrorResponse (NorleVio.Core.ActionVOs.ActionResponse response)
		{
			this.ShowProgress (false, false);
			
			if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
			{
				AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.GetCollectionPointAddress, ApplicationContext.ChooseCollectionSlot, HandleGetCollectionPointAddressErrorAlert);
			}
			else
			{
				AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetCollectionPointAddress, ApplicationContext.ChooseCollectionSlot);
				GetCollectionPointErrorState ();
			}
		}
		
		/// <summary>
		/// Chosen slot info arrived. In amend mode the screen adopts that slot's type, week and
		/// location. Delivery with slot types supported then fetches the types; everything else
		/// reloads the slots directly.
		/// </summary>
		private void HandleChosenSlotUpdated (NorleVio.Core.ActionVOs.ActionResponse response)
		{
			AddChosenSlotEventHandlers (false);
			this.collectionPointChanged = false;
			
			if (groceryController.IsInAmendOrderMode())
			{
				slotType = deliverySlotController.ChosenSlotDetails().SlotType;
				initialWeekNumber = deliverySlotController.ChosenSlotDetails().WeekNumber;
				SetupTitle ();

				if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
				{
					virtualStoreId = deliverySlotController.ChosenSlotDetails().VirtualStoreID;
					postcode = deliverySlotController.ChosenSlotDetails().Postcode;
				}
			}
			
			if (slotType == NorleVio.Grocery.SlotType.Delivery && ! GroceryIOC.Resolve<IAppOptions>().GetApplicationOption (ApplicationOption.SlotTypesUnsupported)) {
				deliverySlotController.GetActiveSlotTypes();
			}
			else {
				ReloadUIState();
			}
		}
		
		private void HandleChosenSlotUpdateError (NorleVio.Core.ActionVOs.ActionResponse response)
		{
			ShowProgress (false, false);

			if (slotType == NorleVio.Grocery.SlotType.CollectionPoint)
			{
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseCollectionSlot, HandleChosenSlotInfoErrorAlert);
				}
				else
				{
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseCollectionSlot);
					GetChosenSlotInfoErrorState ();
				}
			}
			else
			{
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseDeliverySlot, HandleChosenSlotInfoErrorAlert);
				}
				else
				{
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseDeliverySlot);
					GetChosenSlotInfoErrorState ();
				}
			}
		}

		/// <summary>
		/// Opens the address list for delivery or the collection point picker otherwise, passing
		/// this screen as delegate; their callbacks only set flags that the next ViewDidAppear acts
		/// on.
		/// </summary>
		private void ChangeButtonPressed (object sender, EventArgs args)
		{
			if (slotType == NorleVio.Grocery.SlotType.Delivery)
			{
				var deliveryAddressController = new ListDeliveryAddressViewController (this, false);
				NavigationController.PushViewController(deliveryAddressController, true);
			}
			else
			{
				var vc = new ChooseCollectionPointViewController (this);
				this.NavigationController.PushViewController (vc, true);
			}
		}
		
		#endregion
		
		#region DaySlotsTableViewSource.IDaySlotProvider
		
		/// <summary>
		/// Calls the day strip's scroll handler directly so it refreshes its visible-day state,
		/// including the month label through UpdateMonthLabel.
		/// </summary>
		private void UpdateDayChanged ()		
		{
			daysScrollView.HandleScrolled (null, null);
		}

		/// <summary>
		/// Expands the banner when a slot is selected and its day's slots are loaded, and shrinks
		/// it otherwise. It resizes the calendar in the same animation, then fits the table and
		/// scrolls the selected row into view when it is on the current day.
		/// </summary>
		private void AnimateBottomBannerViewOnSlotSelection ()
		{
			
			bool slotsAvailable = false;
			if (selectedSlotDayIndex != -1)
			{
				slotsAvailable = SlotsAvailableForIndex (selectedSlotDayIndex);
			}
			
			if (this.bottomBannerView != null)
			{
				// Built before the animation from the current fields; with no selection its row is
				// -1, but the scroll that uses it is skipped then.
				var selectedIndexpath = NSIndexPath.FromRowSection (selectedSlotIndex, (int) selectedSlotDaySection);
				
				UIView.Animate (
					0.3,
					() => {
						if (selectedSlotIndex != -1 && slotsAvailable)
						{
							bottomBannerView.ResizeFrameOnSlotSelction (true);
						}
						else
						{
							bottomBannerView.ResizeFrameOnSlotSelction (false);
						}
							
						calendarView.Frame = new CGRect(calendarView.Frame.X, calendarView.Frame.Y, calendarView.Frame.Width, bottomBannerView.Frame.Top - calendarView.Frame.Y);
					},
					
					() => {
						if (currentCalendarTableView != null)
						{
							currentCalendarTableView.Frame = new CGRect(currentCalendarTableView.Frame.X, currentCalendarTableView.Frame.Y, currentCalendarTableView.Frame.Width, calendarView.Frame.Height - daysScrollView.Frame.Bottom);
							
							animateHeaderView = false;
							
							if (selectedSlotIndex != -1 && currentSelectedDayIndex == selectedSlotDayIndex)
							{
								currentCalendarTableView.ScrollToRow (selectedIndexpath, UITableViewScrollPosition.None, true);
							}
						}
					}
			    );
			}
		}
		
		#endregion
		
		#region DaySlotsTableViewSource.IDaySlotProvider
		
		#region ISlotDelegate
		
		/// <summary>
		/// Records the tapped slot and the hour type it came from and clears the stored slot. It
		/// reloads the table so the highlight moves, restoring the offset so the list does not
		/// jump, then stops jumping to the booked slot on later reloads.
		/// </summary>
		public void SlotSelected (int dayIndex, DaySection daySection, int slotIndex)
		{
			selectedSlotDayIndex = dayIndex;
			selectedSlotDaySection = daySection;
			selectedSlotIndex = slotIndex;
			slotSelectedSegmentIndex = currentSelectedSegmentIndex;
			previousSelectedSlotDayIndex = -1;
			AnimateBottomBannerViewOnSlotSelection ();

			//to reload table
			var offset = currentCalendarTableView.ContentOffset;
			currentCalendarTableView.ReloadData ();
			currentCalendarTableView.ContentOffset = offset;
			
			HandleBottomBannerViewButtonState ();
			highlightBookedSlot = false;
		}
		
		/// <summary>
		/// Disables the book button when the selection is the booked slot in the booked hour type,
		/// since rebooking it would change nothing. In amend mode it also disables the button
		/// without a selection or when the selected day's slots are not loaded.
		/// </summary>
		private void HandleBottomBannerViewButtonState ()
		{
			bool slotsAvailable = false;
			
			if (selectedSlotDayIndex != -1)
			{
				slotsAvailable = SlotsAvailableForIndex (selectedSlotDayIndex);
			}
			
			if (bookedSlotIndex == selectedSlotIndex && bookedSlotDaySection == selectedSlotDaySection && bookedSlotDayIndex == selectedSlotDayIndex && currentSelectedSegmentIndex== chosenSlotHourSegment)
			{
				bottomBannerView.EnableButton (false);
			}
			else
			{
				if (groceryController.IsInAmendOrderMode ()) {
					if (selectedSlotIndex == -1 || !slotsAvailable) {
						bottomBannerView.EnableButton (false);
						return;
					}
				}
				bottomBannerView.EnableButton (true);
			}
		}
				
		#endregion
		
		/// <summary>
		/// Tells a day's table which row to highlight: the user's selection takes precedence, and
		/// the booked slot is used only when nothing is selected anywhere. Returns -1 and Morning
		/// when neither falls on the day.
		/// </summary>
		public int SelectedSlotIndexForDayIndex (int dayIndex, out DaySection daySection) {
			
			daySection = DaySection.Morning;
			
			if (selectedSlotDayIndex != -1)
			{
				if (selectedSlotDayIndex == dayIndex)
				{
					daySection = selectedSlotDaySection;
					return selectedSlotIndex;
				}
			}
			else if ( bookedSlotDayIndex != -1)
			{
				if (bookedSlotDayIndex == dayIndex)
				{
					daySection = bookedSlotDaySection;
					return bookedSlotIndex;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Availability here means the day's slots have been loaded.
		/// </summary>
		public bool SlotsAvailableForIndex (int dayIndex)
		{
			return deliverySlotController.SlotsLoadedForDayIndex (dayIndex);
		}
		
		public IEnumerable<Slot> MorningSlotsForIndex (int dayIndex)
		{
			return deliverySlotController.MorningSlotsForDayIndex (dayIndex);
		}
		
	    public IEnumerable<Slot> AfternoonSlotsForIndex (int dayIndex)
		{
			return deliverySlotController.AfternoonSlotsForDayIndex (dayIndex);
		}
		
		/// <summary>
		/// Tapping a day in the strip follows the swipe logic, but can jump any number of days;
		/// direction comes from comparing with the current day.
		/// </summary>
		public void DaySelectedWithIndex (int dayIndex)
		{
			SendAnalyticsInfo ("Tap");
			
			if (deliverySlotController.SlotsLoadedForDayIndex (dayIndex))
			{
				if (dayIndex > currentSelectedDayIndex)
				{
					this.HandleLeftAnimation (dayIndex);
				}
				else
				{
					this.HandleRightAnimation (dayIndex);
				}
			}
			else
			{
				updatingSelectedDayIndex = dayIndex;
				deliverySlotController.LoadSlotsForDayIndex (dayIndex);
				UpdateState(ChooseSlotState.LoadingSlots);
			}
		}
		
		/// <summary>
		/// Month name comes from the controller, based on the day indexes the strip reports as
		/// visible.
		/// </summary>
		public void UpdateMonthLabel (List<int> list)
		{
			monthLabel.Text = deliverySlotController.MonthNameFromVisibleDates(list);
		}
		
		#endregion
	
		#region ICollectionPointsDelegate
		
		/// <summary>
		/// Called by the collection point picker before this screen reappears; the page number is
		/// not used.
		/// </summary>
		public void CollectionPointChanged (string postcode, string virtualStoreId, string pageNo)
		{
			this.collectionPointChanged = true;
			this.postcode = postcode;
			this.virtualStoreId = virtualStoreId;
		
		}
		
		#endregion
		
		#region IAddressDidChangedDelegate
		
		public void AddressChanged ()
		{
			this.addressHasChanged = true;
		}
		
		#endregion
		
		/// <summary>
		/// Button 1 retries the same provider, whose handlers are still attached; otherwise the
		/// lookup is abandoned and the calendar hidden.
		/// </summary>
		private void HandleGetCollectionPointAddressErrorAlert (object sender, UIKit.UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
			{
				collectionAddressProvider.Update (true);
				this.ShowProgress (true, false);
			}
			else
			{
				GetCollectionPointErrorState ();
			}
		}
		
		private void GetCollectionPointErrorState ()
		{
			AddCollectionAddressEventHandlers (false);
			this.collectionAddressProvider = null;
			this.calendarView.Hidden = true;
		}
		
		/// <summary>
		/// Button 1 reruns the same booking request; the other button releases the provider and
		/// returns to Idle.
		/// </summary>
		private void HandleBookSlotErrorAlert (object sender, UIKit.UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
			{
				bookSlotProvider.Update (true);
			}
			else
			{
				BookSlotErrorState ();
			}
		}
		
		private void BookSlotErrorState ()
		{
			AddBookSlotEventHandlers (false);
			bookSlotProvider = null;
			UpdateState (ChooseSlotState.Idle);
		}
		
		/// <summary>
		/// Button 1 re-requests chosen slot info, with handlers still attached; otherwise they are
		/// detached and the calendar hidden.
		/// </summary>
		private void HandleChosenSlotInfoErrorAlert (object sender, UIKit.UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
			{
				deliverySlotController.RefreshChosenSlot ();
			}
			else
			{
				GetChosenSlotInfoErrorState ();
			}
		}
		
		private void GetChosenSlotInfoErrorState ()
		{
			AddChosenSlotEventHandlers (false);
			this.calendarView.Hidden = true;
		}

		/// <summary>
		/// Button 1 reloads the same week; otherwise progress stops and the calendar is hidden.
		/// </summary>
		private void HandleSlotsUpdatingErrorAlert (object sender, UIKit.UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
			{
				UpdateWeekSlots (initialWeekNumber);
			}
			else {
				ListSlotsErrorState ();
			}
		}

		private void ListSlotsErrorState ()
		{
			ShowProgress (false, false);
			calendarView.Hidden = true;
		}

		#region Designer generated code

		/// <summary>
		/// Views from the nib; headerView holds the address row and change button, calendarView
		/// holds the hour segments, day strip and day tables.
		/// </summary>
		[Outlet ("headerView")]
		UIView headerView { get; set; }

		[Outlet ("calendarView")]
		UIView calendarView { get; set; }

		[Outlet ("monthLabel")]
		UILabel monthLabel { get; set; }

		[Outlet ("toLabel")]
		UILabel toLabel { get; set; }

		[Outlet ("locationLabel")]
		UILabel locationLabel { get; set; }


		/// <summary>
		/// Disposes each outlet that is set and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (headerView != null) {
				headerView.Dispose ();
				headerView = null;
			}

			if (calendarView != null) {
				calendarView.Dispose ();
				calendarView = null;
			}

			if (monthLabel != null) {
				monthLabel.Dispose ();
				monthLabel = null;
			}

			if (toLabel != null) {
				toLabel.Dispose ();
				toLabel = null;
			}

			if (locationLabel != null) {
				locationLabel.Dispose ();
				locationLabel = null;
			}
		}
		#endregion
	}
}
