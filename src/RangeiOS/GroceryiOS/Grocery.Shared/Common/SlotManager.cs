/*
 * Keeps the signed-in shopper's booked delivery or collection slot and a calendar of bookable
 * slots, fetching both through asynchronous commands on the shared Controller and announcing
 * progress through events. RefreshChosenSlot sends a request whose callback stores the booked
 * slot, the server day and amend-order times. LoadDeliverySlots or LoadCollectionSlots reset the
 * calendar and fetch one week; the callback builds the day list from the returned week ranges,
 * fills that week's days and flags its cheapest slots. The calendar is a flat list of days, seven
 * per week, which the index and month-name helpers address by position. Initialise must run once
 * before use so the sign-in and sign-out hooks and the first refresh are in place.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.Controller;
using NorleVio.Core.Logger;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using System.Linq;

namespace Grocery.Common
{
	/// <summary>
	/// Shared through Instance; the protected constructor lets subclasses override the virtual
	/// request and response handlers.
	/// </summary>
	public class SlotManager: ISlotController
	{
		protected const string GetChosenSlotInfoActionName = "SlotManagerGetChosenSlotInfo";
		protected const string ListDeliverySlotsActionName = "SlotManagerListDeliverySlots";
		protected const string ReserveDeliverySlotActionName = "SlotManagerReserveDeliverySlot";
		protected const string ListCollectionSlotsActionName = "SlotManagerListCollectionSlots";
		protected const string ReserveCollectionSlotActionName = "SlotManagerReserveCollectionSlot";
		private const string ActiveSlotTypesActionName = "GetAvailableSlotTypes";
		/// <summary>
		/// A value of -1 means no chosen-slot request is in flight, and CancelRefreshChosenSlot
		/// only cancels when it holds a real id.
		/// </summary>
		protected int refreshChosenSlotRequestId = -1;
		protected NorleVio.Grocery.Entity.Tactical.ChosenSlotEntity chosenSlotDetails;
		protected SlotState chosenSlotInfoState;
		/// <summary>
		/// Which kind of calendar was last requested; LoadSlotsForDayIndex and
		/// LoadSlotsForWeekNumber use it to pick the delivery or collection command.
		/// </summary>
		protected NorleVio.Grocery.SlotType slotResultType;
		protected string currentCollectionPostcode;
		/// <summary>
		/// Slot type id sent with delivery requests; a null or empty value leaves SlotTypeId unset
		/// on the request.
		/// </summary>
		string slotHourType;
		protected string currentCollectionVirtualStoreId;
		/// <summary>
		/// Flat calendar of days across all week ranges in date order; a day's position here is the
		/// dayIndex used by the public helpers, and week w sits at positions 7w to 7w+6 when each
		/// range yields seven days.
		/// </summary>
		protected List<DaySlots> slots;
		protected int slotsUpdateRequestId = -1;
		protected SlotState slotsUpdateState;
		protected NorleVio.Core.ActionVOs.ActionResponse slotsUpdateResponse;
		protected ActionResponse choosenSlotInfoResponse;
		/// <summary>
		/// Set once the day list has been built from the first successful response's week ranges;
		/// later responses reuse that list, and ResetLoadingSlots clears the flag.
		/// </summary>
		protected bool weekSlotsInitialised = false;
		/// <summary>
		/// The default value means no amend deadline has been read; it is filled from CheckoutBy in
		/// amend mode.
		/// </summary>
		protected DateTime amendModechangeBeforeDate = new DateTime();
		DateTime originalStartTime;
		DateTime originalEndTime;
		protected DateTime currentServerDateTime;
		/// <summary>
		/// Share of a week's available slots that may carry the lowest charge; if more slots share
		/// it, none of them is flagged cheapest.
		/// </summary>
		float maximumCheapestSlotsPerSlot = 0.3f;
		protected IGroceryController groceryController;
		private List<NorleVio.Grocery.Entity.Tactical.SlotTypeEntity> availableSlotTypes;

		/// <summary>
		/// Id of the pending slot-type request, set back to -1 once a response arrives.
		/// </summary>
		private int activeSlotRequestID = -1;

		/// <summary>
		/// The server day starts as the device's local today until a response supplies the server
		/// time.
		/// </summary>
		protected SlotManager() {
			this.CurrentServerDateTime = DateTime.Today;
		}
		/// <summary>
		/// Double-checked locking: the volatile field and the lock make sure only one instance is
		/// created when several threads ask at once, while later reads skip the lock.
		/// </summary>
		protected static object syncRoot = new object();

		public event ChosenSlotInfoHandler ChosenSlotUpdated;
		public event ChosenSlotInfoHandler ChosenSlotUpdateError;
		public event ChosenSlotInfoUpdatingHandler ChosenSlotUpdating;
		public event SlotManagerHandler SlotsUpdating;
		public event SlotManagerHandler SlotsUpdated;
		public event AvailableSlotTypesUpdated SlotTypesUpdatedHandler;
		public event AvailableSlotTypesUpdated SlotTypesErrorHandler;
		public event AvailableSlotTypesUpdating SlotTypesUpdating;

		public NorleVio.Grocery.Entity.Tactical.ChosenSlotEntity ChosenSlotDetails()
		{
			return chosenSlotDetails;
		}

		public SlotState ChosenSlotInfoState()
		{
			return chosenSlotInfoState;
		}

		public IEnumerable<DaySlots> DaySlots()
		{
			return this.slots;
		}

		public NorleVio.Core.ActionVOs.ActionResponse SlotsUpdateResponse()
		{
			return this.slotsUpdateResponse;
		}

		public SlotState SlotsUpdateState()
		{
			return slotsUpdateState;
		}

		public DateTime AmendModechangeBeforeDate()
		{
			return amendModechangeBeforeDate;
		}

		public DateTime OriginalSlotStartTime()
		{           
			return originalStartTime;
		}

		public DateTime OriginalSlotEndTime()
		{            
			return originalEndTime;
		}

		public static SlotManager Instance  {  
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null) {
							instance = new SlotManager ();
						}
					}
				}
				return instance;
			}
		} 
		protected static volatile SlotManager instance;

		public void Initialise()
		{
			// Every other method dereferences groceryController, so this must run first; the
			// refresh that follows does nothing if nobody is signed in yet.
			groceryController = GroceryIOC.Resolve<IGroceryController>();
			groceryController.UserSignedIn += HandleUserSignedIn;
			RefreshChosenSlot();
		}

		protected DateTime CurrentServerDateTime { 
			get { 
				return currentServerDateTime; 
			} 
			set {
				// Drops the time of day, so a value of 14:35 on some day is stored as midnight of
				// that day.
				currentServerDateTime = new DateTime(value.Year, value.Month, value.Day);
			}
		}

		/// <summary>
		/// Swapping subscriptions keeps one of the two hooks attached at a time, so repeated
		/// sign-in events don't stack handlers.
		/// </summary>
		public void HandleUserSignedIn()
		{
			groceryController.UserSignedIn -= HandleUserSignedIn;
			groceryController.UserSignedOut += HandleUserSignedOut;
		}

		public void HandleUserSignedOut()
		{
			groceryController.UserSignedOut -= HandleUserSignedOut;
			groceryController.UserSignedIn += HandleUserSignedIn;
			// Signing out drops the booked slot and the amend deadline, and cancels any refresh in
			// flight.
			ResetChosenSlot();
		}

		public void RefreshChosenSlot()
		{
			if (groceryController.SignedIn()) {
				// Only one chosen-slot request runs at a time; a call while Updating is ignored
				// rather than queued.
				if (chosenSlotInfoState != SlotState.Updating) {
					chosenSlotInfoState = SlotState.Updating;
					// Listeners are told before the request goes out, so they see the Updating
					// state first.
					OnChosenSlotUpdating();
					var cmdParamVO = new ChosenSlotInfoCmdParamVO();
					cmdParamVO.IsSurchargeMessageRequired = true;
					groceryController.ShowNetworkActivityInProgress(true);
					refreshChosenSlotRequestId = Controller.Instance ().ExecuteCommand (new ActionRequest (
						GetChosenSlotInfoActionName,
						cmdParamVO,
						this.HandleGetChosenSlotInfo,
						false
					));
				}
			}
		}

		public void CancelRefreshChosenSlot()
		{
			// Cancels only a request still in flight; the state returns to Idle in any case, which
			// unblocks RefreshChosenSlot.
			if (refreshChosenSlotRequestId != -1) {
				groceryController.ShowNetworkActivityInProgress(false);
				Controller.Instance().CancelCommand(refreshChosenSlotRequestId);
				refreshChosenSlotRequestId = -1;
			}
			this.chosenSlotInfoState = SlotState.Idle;
		}

		public void ResetChosenSlot()
		{
			CancelRefreshChosenSlot();
			chosenSlotDetails = null;
			amendModechangeBeforeDate=new DateTime();
		}

		public bool IsSlotBooked()
		{
			// Booked means the details exist and report an available delivery slot; details alone
			// aren't enough.
			return (chosenSlotDetails != null && chosenSlotDetails.IsDeliverySlotAvailable);
		}

		protected virtual void HandleGetChosenSlotInfo(ActionResponse response)
		{
			// Clearing the id first keeps CancelRefreshChosenSlot from cancelling a request that
			// has already finished.
			refreshChosenSlotRequestId = -1;
			choosenSlotInfoResponse = response;
			groceryController.ShowNetworkActivityInProgress(false);

			// A null response changes no state, so chosenSlotInfoState stays Updating and further
			// refreshes are skipped until CancelRefreshChosenSlot or ResetChosenSlot sets it to
			// Idle.
			if (response != null) {
				if (choosenSlotInfoResponse.ResponseVO.StatusCode == 0) {
					ChosenSlotInfoCmdResponse chosenSlotResponse = response.ResponseVO as ChosenSlotInfoCmdResponse;
					// A missing server time becomes DateTime.MinValue, which the setter keeps at
					// midnight.
					CurrentServerDateTime = choosenSlotInfoResponse.ResponseVO.GMTServerDatetime == null?DateTime.MinValue: choosenSlotInfoResponse.ResponseVO.GMTServerDatetime.Value;
					chosenSlotInfoState = SlotState.Idle;
					chosenSlotDetails = chosenSlotResponse.ChosenSlot;
					// The surcharge texts of the booked slot are pushed to the surcharge
					// controller on every successful refresh.
					GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(chosenSlotDetails.BasketSurchargeMsg,chosenSlotDetails.BasketSurchargeHelpMsg);
					// Amend mode needs the checkout deadline and, when the server text shows a
					// pending new slot, the original booking's times.
					if (groceryController.IsInAmendOrderMode())
					{                        
						UpdateAmendOrderMessage(chosenSlotDetails.DeliverySlotInfo);
						UpdateOriginalSlotDateTime();
					}

					OnChosenSlotUpdated(choosenSlotInfoResponse);
				} else {
					chosenSlotInfoState = SlotState.Error;
					OnChosenSlotUpdateError(choosenSlotInfoResponse);
				}
			}
		}

		/// <summary>
		/// Each raiser checks for subscribers and logs a handler exception instead of rethrowing
		/// it. As with any multicast delegate, handlers after the one that throws are not called.
		/// </summary>
		protected void OnChosenSlotUpdated(NorleVio.Core.ActionVOs.ActionResponse response)
		{
			if (ChosenSlotUpdated != null) {
				try {
					ChosenSlotUpdated(response);
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager ChosenSlotUpdated event :{0}", e.Message));
				}
			}
		}

		protected void OnChosenSlotUpdating()
		{
			if (ChosenSlotUpdating != null) {
				try {
					ChosenSlotUpdating();
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager ChosenSlotUpdating event :{0}", e.Message));
				}
			}
		}

		protected void OnChosenSlotUpdateError(NorleVio.Core.ActionVOs.ActionResponse response)
		{
			if (ChosenSlotUpdateError != null) {
				try {
					ChosenSlotUpdateError(response);
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager ChosenSlotUpdateError event :{0}", e.Message));
				}
			}
		}

		protected void OnSlotsUpdating()
		{
			if (SlotsUpdating != null) {
				try {
					SlotsUpdating();
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager SlotsUpdating event :{0}", e.Message));
				}
			}
		}

		protected void OnSlotsUpdated()
		{
			if (SlotsUpdated != null) {
				try {
					SlotsUpdated();
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager SlotsUpdated event :{0}", e.Message));
				}
			}
		}

		/// <summary>
		/// Returns the booked slot's position in the whole day list, or -1 when nothing is booked,
		/// the calendar isn't built or the day isn't in it. The slot is matched on start and end
		/// hour only; index is its position in the morning list (section 0) or the afternoon list
		/// (section 1). If neither list has it, the day index is still returned, with index -1 and
		/// section 0.
		/// </summary>
		public int DayIndexForBookedSlot(out int section, out int index)
		{
			section = 0;
			index = -1;
			if (this.IsSlotBooked () && this.weekSlotsInitialised) {
				var dayIndex = slots.FindIndex(i => i.DayDate == this.chosenSlotDetails.SlotStartTime.Value.Date);
				if (dayIndex != -1) {                    
					if (MorningSlotsForDayIndex(dayIndex) != null)
					{                        
						index = MorningSlotsForDayIndex(dayIndex).ToList().FindIndex(i => (i.StartTime.Hour == this.chosenSlotDetails.SlotStartTime.Value.Hour && i.EndTime.Hour == this.chosenSlotDetails.SlotEndTime.Value.Hour));                        
					}					
					if (index == -1) {                        
						if(AfternoonSlotsForDayIndex(dayIndex) != null)
						index = AfternoonSlotsForDayIndex(dayIndex).ToList().FindIndex(i => (i.StartTime.Hour == this.chosenSlotDetails.SlotStartTime.Value.Hour && i.EndTime.Hour == this.chosenSlotDetails.SlotEndTime.Value.Hour));

						if (index != -1) {							
							section = 1;
							return dayIndex;
						}
						return dayIndex;
					}					
					return dayIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the booked slot's week number only when its day and hour pair are found in that
		/// week; dayIndex counts within the week and slotIndex within the day's full slot list. On
		/// a miss it returns -1, though dayIndex may still hold the found day. For example, a
		/// 09:00-10:00 booking on the third day of week 1 gives dayIndex 2 and returns 1 if that
		/// day lists a 9-to-10 slot.
		/// </summary>
		public int WeekNumberForBookedSlot (out int dayIndex, out int slotIndex)
		{            
			dayIndex = -1;
			slotIndex = -1;
			if (this.IsSlotBooked () && this.weekSlotsInitialised) {
				List<DaySlots> daySlots = slots.FindAll (i => i.WeekNumber == this.chosenSlotDetails.WeekNumber);
				if (daySlots != null && daySlots.Count() > 0) {
					dayIndex = daySlots.FindIndex (i => i.DayDate == this.chosenSlotDetails.SlotStartTime.Value.Date);
					if (dayIndex != -1) {
						if (daySlots [dayIndex].Slots != null) {
							slotIndex = daySlots [dayIndex].Slots.ToList().FindIndex (i => i.StartTime.Hour == this.chosenSlotDetails.SlotStartTime.Value.Hour && i.EndTime.Hour == this.chosenSlotDetails.SlotEndTime.Value.Hour);
							if (slotIndex != -1) {								
								return this.chosenSlotDetails.WeekNumber;
							}
						} else {
							return -1;
						}
					}
				}
			}
			return -1;
		}

		public void ResetLoadingSlots()
		{
			if (slotsUpdateRequestId != -1) {
				groceryController.ShowNetworkActivityInProgress (false);
				Controller.Instance ().CancelCommand (this.slotsUpdateRequestId);
			}
			// Clearing the flag makes the next successful response rebuild the day list from its
			// week ranges, and the Idle state lets the next List call pass its Updating guard.
			this.weekSlotsInitialised = false;
			this.slots = new List<DaySlots>();
			this.slotsUpdateState = SlotState.Idle;
		}

		/// <summary>
		/// Starts a fresh delivery calendar for one week; slot type "0" is sent unless the caller
		/// passes another value or an empty string.
		/// </summary>
		public void LoadDeliverySlots(int weekNumber, string slotHourType = "0")
		{
			ResetLoadingSlots ();
			this.slotResultType = NorleVio.Grocery.SlotType.Delivery;
			this.slotHourType = slotHourType;
			this.ListDeliverySlotsForWeekIndex (weekNumber);
		}

		/// <summary>
		/// The postcode and store id are kept so later weeks of the same collection calendar are
		/// fetched for the same store.
		/// </summary>
		public void LoadCollectionSlots(int weekNumber, string postcode, string virtualStoreId)
		{
			ResetLoadingSlots ();
			this.slotResultType = NorleVio.Grocery.SlotType.Collection;
			this.currentCollectionPostcode = postcode;
			this.currentCollectionVirtualStoreId = virtualStoreId;
			this.ListCollectionSlotsForWeekIndex (weekNumber);
		}

		protected virtual void ListDeliverySlotsForWeekIndex(int weekIndex)
		{
			// A request made while another week is loading is dropped, not queued.
			if (this.slotsUpdateState != SlotState.Updating) {                
				DeliverySlotsCmdParamVO cmdParamVO = new DeliverySlotsCmdParamVO ();
				if (!string.IsNullOrEmpty (this.slotHourType)) {
					cmdParamVO.SlotTypeId = this.slotHourType;
				}
				cmdParamVO.WeekNumber = weekIndex;
				cmdParamVO.IsDateFormattingRequired = true;
				groceryController.ShowNetworkActivityInProgress(true);
				slotsUpdateRequestId = Controller.Instance ().ExecuteCommand (new ActionRequest (
					ListDeliverySlotsActionName,
					cmdParamVO,
					this.HandleListDeliverySlotsResponse,
					true
				));
				slotsUpdateState = SlotState.Updating;
				OnSlotsUpdating ();
			}
		}

		protected virtual void ListCollectionSlotsForWeekIndex(int weekIndex)
		{
			if (this.slotsUpdateState != SlotState.Updating) {
				CollectionSlotCmdParamVO cmdParamVO = new CollectionSlotCmdParamVO (this.currentCollectionVirtualStoreId, this.currentCollectionPostcode);
				cmdParamVO.WeekNumber = weekIndex;
				cmdParamVO.IsDateFormattingRequired = true;
				groceryController.ShowNetworkActivityInProgress(true);
				slotsUpdateRequestId = Controller.Instance ().ExecuteCommand (new ActionRequest (
					ListCollectionSlotsActionName,
					cmdParamVO,
					this.HandleListCollectionSlotsResponse,
					true
				));
				slotsUpdateState = SlotState.Updating;
				OnSlotsUpdating ();
			}
		}

		/// <summary>
		/// Both list handlers follow one flow: clear the request id, take the server day, build the
		/// day list on the first success, fill the requested week, flag its cheapest slots and
		/// raise SlotsUpdated.
		/// </summary>
		protected virtual void HandleListDeliverySlotsResponse(ActionResponse response)
		{                                                
			slotsUpdateResponse = response;
			slotsUpdateRequestId = -1;
			groceryController.ShowNetworkActivityInProgress(false);
			if (slotsUpdateResponse.ResponseVO.StatusCode == 0) {
				DeliverySlotsCmdResponse deliverSlotResponse = slotsUpdateResponse.ResponseVO as DeliverySlotsCmdResponse;
				CurrentServerDateTime = slotsUpdateResponse.ResponseVO.GMTServerDatetime == null?DateTime.MinValue: slotsUpdateResponse.ResponseVO.GMTServerDatetime.Value;
				if (!this.weekSlotsInitialised) {
					InitialiseWeekSlots (deliverSlotResponse.WeekRanges);
				}
				// The week number is read back from the request parameters, so the handler fills
				// the week that was actually requested.
				SaveSlots ((this.slotsUpdateResponse.ReqParamVO as DeliverySlotsCmdParamVO).WeekNumber, deliverSlotResponse.DeliverySlots);

				FilterCheapestSlots (((this.slotsUpdateResponse.ReqParamVO as DeliverySlotsCmdParamVO).WeekNumber));

				this.slotResultType = NorleVio.Grocery.SlotType.Delivery;
				slotsUpdateState = SlotState.Idle;
				OnSlotsUpdated ();
			} else {
				// Errors raise SlotsUpdated as well, so listeners tell the outcome apart through
				// SlotsUpdateState.
				slotsUpdateState = SlotState.Error;
				OnSlotsUpdated ();
			}
		}

		protected virtual void HandleListCollectionSlotsResponse(ActionResponse response)
		{                        
			slotsUpdateResponse = response;
			slotsUpdateRequestId = -1;
			groceryController.ShowNetworkActivityInProgress(false);
			if (slotsUpdateResponse.ResponseVO.StatusCode == 0) {
				ListCollectionSlotsCmdResponse collectSlotResponse = slotsUpdateResponse.ResponseVO as ListCollectionSlotsCmdResponse;
				CurrentServerDateTime = slotsUpdateResponse.ResponseVO.GMTServerDatetime == null?DateTime.MinValue: slotsUpdateResponse.ResponseVO.GMTServerDatetime.Value;
				if (!this.weekSlotsInitialised) {
					InitialiseWeekSlots (collectSlotResponse.WeekRanges);
				}
				SaveSlots ((this.slotsUpdateResponse.ReqParamVO as CollectionSlotCmdParamVO).WeekNumber, collectSlotResponse.CollectionSlots);

				FilterCheapestSlots (((this.slotsUpdateResponse.ReqParamVO as CollectionSlotCmdParamVO).WeekNumber));

				this.slotResultType = NorleVio.Grocery.SlotType.Collection;
				slotsUpdateState = SlotState.Idle;
				OnSlotsUpdated ();
			} else {
				slotsUpdateState = SlotState.Error;
				OnSlotsUpdated ();
			}
		}

		/// <summary>
		/// Each week range is numbered by its position in the sequence, so the first range is week
		/// 0, and its days are appended in order.
		/// </summary>
		private void InitialiseWeekSlots(IEnumerable<WeekRangeEntity> weekRanges)
		{
			this.slots = new List<DaySlots>();

			for (var i = 0; i < weekRanges.Count(); i++) {
				var weekRange = weekRanges.ElementAt(i);
				var dates = CreateWeekRangeDates(weekRange);
				if (dates != null && dates.Count() > 0) {
					foreach (DateTime date in dates) {
						DaySlots daySlot = new DaySlots(date, i);
						this.slots.Add(daySlot);
					}
				}
			}
			this.weekSlotsInitialised = true;
		}

		private void SaveSlots(int weekNumber, IEnumerable<NorleVio.Grocery.Entity.Tactical.SlotEntity> updateSlots)
		{
			if (updateSlots != null && updateSlots.Count() > 0) {
				// hours is the distinct, start-sorted set of (start hour, length in hours) pairs
				// across the whole response, and every day shares it, so all days line up on one
				// grid. For example, slots 08-09 and 09-10 on one day and 08-09 on another give
				// [(8,1),(9,1)].
				var hours = updateSlots.Select (i => new SlotStartDuration {
					Start = i.SlotDateTimeStart.Value.Hour,
					Duration = i.SlotDateTimeEnd.Value.Hour - i.SlotDateTimeStart.Value.Hour
				})
					.Distinct (new SlotStartDurationComparer ())
					.OrderBy (x => x.Start)
					.ToList ();

				for (int i = 0; i < this.slots.Count; i++) {
					DaySlots daySlot = this.slots [i];
					// Days already loaded are skipped, so a second response for the same week does
					// not overwrite its slots.
					if (daySlot.WeekNumber == weekNumber && !daySlot.SlotsLoaded) {
						var newSlots = updateSlots.Where (s => s.SlotDateTimeStart.Value.Date.Equals (daySlot.DayDate.Date))
								.Select (x => new Slot {
									SlotId = x.SlotId,
									BranchId = x.BranchNumber,
									Available = true,
									ServiceCharge = (float)x.ServiceCharge,
									StartTime = x.SlotDateTimeStart.Value,
									EndTime = x.SlotDateTimeEnd.Value,
								}).ToList()
							;

						daySlot.InitialiseDaySlots (hours, newSlots);
					}
				}
			} else {
				// With no slots returned, the week's unloaded days are still initialised as empty.
				for (int i = 0; i < this.slots.Count; i++) {
					DaySlots daySlot = this.slots [i];
					if (daySlot.WeekNumber == weekNumber && !daySlot.SlotsLoaded) {
						daySlot.InitialiseDaySlotsEmpty ();
					}
				}
			}

			CheckAmendOrderSlot();
   		}

		/// <summary>
		/// Flags the week's lowest-charge available slots as cheapest, but only when they are few
		/// enough. The first pass tracks the minimum charge, starting at 10, and counts the
		/// available slots that share it, resetting the count whenever a lower charge appears. For
		/// example, 20 available slots allow 20 * 0.3 = 6: if 5 share the minimum, all 5 are
		/// flagged, and if 7 share it, none are. Because the minimum starts at 10, charges above 10
		/// are never flagged.
		/// </summary>
		protected void FilterCheapestSlots (int weekNumber)
		{
			var cheapestAmount = (float)10;
			var totalSlots = 0;
			var cheapestSlots = 0;
			var index = 0;
			var end = 0;
			// Weeks map to fixed blocks of seven list positions; a week number outside 0 to 3
			// leaves the range empty, so nothing is flagged.
			switch (weekNumber) {
			case 0:
				index = 0;
				end = 7;
					break;
			case 1:
				index = 7;
				end = 14;
					break;
			case 2:
				index = 14;
				end = 21;
					break;
			case 3:
				index = 21;
				end = 28;
					break;
			}

			for (int i = index; i < end; i++) {
				for (int j = 0; j < slots [i].Slots.Count (); j++) {
					Slot slot = slots [i].Slots.ElementAt (j);

					if (slot.Available) {
						totalSlots++;
						if (slot.ServiceCharge < cheapestAmount) {
							cheapestAmount = slot.ServiceCharge;
							cheapestSlots = 0;
						}
					}

					if (slot.Available && slot.ServiceCharge == cheapestAmount) {
						cheapestSlots++;
					}
				}
			}

			if (totalSlots * maximumCheapestSlotsPerSlot >= cheapestSlots) {
				for (int i = index; i < end; i++) {
					for (int j = 0; j < slots [i].Slots.Count (); j++) {
						Slot slot = slots [i].Slots.ElementAt (j);

						if (slot.Available && slot.ServiceCharge == cheapestAmount) {
							slots [i].Slots.ElementAt (j).cheapestSlot = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// In amend mode, takes the booked slot's times, or the original booking's times when the
		/// server text shows a pending new slot, and finds the calendar day they fall on.
		/// </summary>
		protected void CheckAmendOrderSlot()
		{
			if (groceryController.IsInAmendOrderMode()) {
				if (slots != null && slots.Count() > 0) {
					DateTime chosenSlotStartTime = this.chosenSlotDetails.SlotStartTime.Value;
					DateTime chosenSlotEndTime = this.chosenSlotDetails.SlotEndTime.Value;
					if (NewSlotTimeExists ()) {
						chosenSlotStartTime = this.originalStartTime;
						chosenSlotEndTime = this.originalEndTime;
					}
					Slot amendSlot = new Slot ();
					amendSlot.Available = true;
					amendSlot.SlotId = string.Empty;
					amendSlot.StartTime = chosenSlotStartTime;
					amendSlot.EndTime = chosenSlotEndTime;
					DaySlots amendDaySlot = slots.Find (i => i.DayDate.Date == amendSlot.StartTime.Date);
					if (amendDaySlot != null && amendDaySlot.SlotsLoaded) {

					}
				}
			}
		}

		/// <summary>
		/// Gives the full month name in the current culture's format; an index past the end gives
		/// an empty string.
		/// </summary>
		public string MonthNameForDayIndex(int dayIndex)
		{
			if (slots != null && (dayIndex < slots.Count())) {
				return slots [dayIndex].DayDate.ToString ("MMMM");
			} else
				return string.Empty;
		}

		/// <summary>
		/// Returns one month name, or "first - last" when the week's first and seventh days fall in
		/// different months. It reads positions 7w and 7w+6, so the day list must hold at least 28
		/// days for week 3; week numbers outside 0 to 3 read position 0 twice.
		/// </summary>
		public string MonthNameForWeekRange(int weekNumber)
		{
			var monthName1 = string.Empty;
			var monthName2 = string.Empty;
			var startDayIndex = 0;
			var endDayIndex = 0;
			switch (weekNumber) {
			case 0:
				startDayIndex = 0;
				endDayIndex = 6;
				break;
			case 1:
				startDayIndex = 7;
				endDayIndex = 13;
				break;
			case 2:
				startDayIndex = 14;
				endDayIndex = 20;
				break;
			case 3:
				startDayIndex = 21;
				endDayIndex = 27;
				break;
			}

			if (slots != null) {
				monthName1 = slots [startDayIndex].DayDate.ToString ("MMMM");
				monthName2 = slots [endDayIndex].DayDate.ToString ("MMMM");
			}
			if (String.Compare (monthName1, monthName2, true) != 0) {
				return monthName1 + " - " + monthName2;
			} else
				return monthName1;
		}

		/// <summary>
		/// list holds the day indexes of the visible days. The first entry sets the leading month,
		/// and each later entry overwrites the result, so only the last entry decides whether a
		/// second month is appended. For example, days in months A, A, B give "A - B", while A, B,
		/// A give just "A".
		/// </summary>
		public string MonthNameFromVisibleDates (List<int> list)
		{
			string monthName1 = string.Empty;
			string monthName2 = string.Empty;
			for (int i = 0; i < list.Count; i++) {
				if (monthName1 == string.Empty || monthName1 == null) {
					if (slots != null && (i < slots.Count())) {
						monthName1 = slots [list.ElementAt (i)].DayDate.ToString ("MMMM");
						monthName2 = monthName1;
					}
				} else 
					if (!string.Equals (slots [list.ElementAt (i)].DayDate.ToString ("MMMM"), monthName1)) {
						monthName2 = monthName1+" - "+ slots [list.ElementAt (i)].DayDate.ToString ("MMMM");
					} else {
						monthName2 = monthName1;
					}
			}
			return monthName2;
		}

		/// <summary>
		/// True when the day is loaded and at least one of its slots is marked available.
		/// </summary>
		public bool SlotsAvailableForDayIndex(int dayIndex)
		{
			if (SlotsLoadedForDayIndex(dayIndex)) {
				bool slotsAvailable = false;
				{
				foreach (var slot in slots[dayIndex].Slots) {                        
						if (slot.Available) {
						slotsAvailable = true;
						break;
				}
				}}
				return slotsAvailable;
			} else
				return false;
		}

		public bool SlotsLoadedForDayIndex(int dayIndex)
		{
			if (slots != null && (dayIndex < slots.Count())) {
					return slots [dayIndex].SlotsLoaded;
			} else
					return false;
		}

		/// <summary>
		/// Returns null, not an empty sequence, when the day isn't loaded; DayIndexForBookedSlot
		/// checks for this.
		/// </summary>
		public IEnumerable<Slot> MorningSlotsForDayIndex(int dayIndex)
		{
			if (SlotsLoadedForDayIndex(dayIndex)) {
				return slots [dayIndex].MorningSlots ();
			} else
				return null;
		}

		public IEnumerable<Slot> AfternoonSlotsForDayIndex(int dayIndex)
		{
			if (SlotsLoadedForDayIndex(dayIndex)) {
				return slots [dayIndex].AfternoonSlots ();
			} else
				return null;
		}

		/// <summary>
		/// Fetches the whole week that contains the day, using the last requested calendar type;
		/// the call is ignored while another week is loading.
		/// </summary>
		public void LoadSlotsForDayIndex(int dayIndex)
		{
			if (slots != null && (dayIndex < slots.Count())) {
				if (slotResultType == NorleVio.Grocery.SlotType.Delivery) {
					ListDeliverySlotsForWeekIndex (slots [dayIndex].WeekNumber);
				} else {
					ListCollectionSlotsForWeekIndex(slots[dayIndex].WeekNumber);
				}
			}
		}

		/// <summary>
		/// Lists the start value as given, then each following midnight up to and including the end
		/// date. The do-while always adds at least one day, so a range whose end equals its start
		/// still yields two dates, and a range from a Monday to the following Sunday yields seven.
		/// </summary>
		private List<DateTime> CreateWeekRangeDates(WeekRangeEntity weekRange)
		{
			var dates = new List<DateTime>();
			dates.Add(weekRange.StartDate.Value);
			DateTime today = weekRange.StartDate.Value.Date;
			do {
				today = today.AddDays(1);
				dates.Add(today);
			} while (today.Date < weekRange.EndDate.Value.Date);

			return dates;
		}

		/// <summary>
		/// Detects a pending changed slot only from the booked slot's info text, compared
		/// case-insensitively.
		/// </summary>
		public bool NewSlotTimeExists()
		{
			if (IsSlotBooked()){
				if (chosenSlotDetails.DeliverySlotInfo.ToLower().Contains("your new delivery slot") || chosenSlotDetails.DeliverySlotInfo.ToLower().Contains("your new collection slot")){
					return true;
				}
			}            
			return false;
		}

		/// <summary>
		/// Converts the stored values through their text form; a parse failure is logged and leaves
		/// the previous original times in place.
		/// </summary>
		private void UpdateOriginalSlotDateTime()
		{
			try{   
				if (NewSlotTimeExists())
				{ 
					if (chosenSlotDetails.OriginalSlotDateTimeEnd != null)
						if (chosenSlotDetails.OriginalSlotDateTimeStart != null)
						{
							originalEndTime = DateTime.Parse(chosenSlotDetails.OriginalSlotDateTimeEnd.ToString()) ;
							originalStartTime = DateTime.Parse
								(chosenSlotDetails.OriginalSlotDateTimeStart.ToString()) ;
						}
				}
			} catch (Exception ex)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.BackEnd, LogLevels.Error, String.Format("Exception:***** Error parsing original Date in Amend order chosen slot : {0}", ex.Message));
			}
		}

		/// <summary>
		/// Without CheckoutBy the earlier deadline stays as it was; ResetChosenSlot is what clears
		/// it.
		/// </summary>
		private void UpdateAmendOrderMessage(string chosenSlotDeliveryInfo)
		{
			if( chosenSlotDetails.CheckoutBy != null ){
				//if it is a confirmed amend-slot checkoutBy can be used to set the amend end time
				amendModechangeBeforeDate = DateTime.Parse(chosenSlotDetails.CheckoutBy.ToString()) ;
			}
		}

		/// <summary>
		/// Only the first day of the week is checked, since SaveSlots loads a week's days together.
		/// </summary>
		public bool SlotsLoadedForWeekNumber (int weekNumber)
		{
			if (slots != null) {
				DaySlots patchedDaySlot = slots.FirstOrDefault (i => i.WeekNumber == weekNumber);
				if (patchedDaySlot != null) {
					return patchedDaySlot.SlotsLoaded;
				}
			}
			return false;
		}

		public void LoadSlotsForWeekNumber (int weekNumber)
		{
			// Needs the day list, which ResetLoadingSlots creates, so a Load call must come first.
			if (slots != null) {
				if (slotResultType == NorleVio.Grocery.SlotType.Delivery) {
					ListDeliverySlotsForWeekIndex (weekNumber);
				} else {
					ListCollectionSlotsForWeekIndex (weekNumber);
				}
			}
		}

		/// <summary>
		/// dayIndex counts within the week and slotIndex within the day's full slot list, matching
		/// the outputs of WeekNumberForBookedSlot; returns null when either is out of range.
		/// </summary>
		public Slot SlotWithIndexes(int weekNumber, int dayIndex, int slotIndex)
		{
			List<DaySlots> slotList = slots.FindAll (i => i.WeekNumber == weekNumber);
			if (slotList != null && slotList.Count > dayIndex) {
				DaySlots patchedDaySlot = slotList [dayIndex];
				if (patchedDaySlot != null && patchedDaySlot.Slots != null && patchedDaySlot.Slots.Count() > slotIndex) {
					return patchedDaySlot.Slots.ElementAt (slotIndex);
				}
			}
			return null;
		}

		/// <summary>
		/// Removes each collect prefix spelling, plain and HTML-escaped, wherever it appears, then
		/// trims; for example, "Collect - Home" becomes "Home".
		/// </summary>
		public string NicknameWithoutCollectPrefix()
		{
			if (IsSlotBooked ()) {
				string nickname = this.chosenSlotDetails.Nickname;
				nickname = nickname.Replace ("Collect -", string.Empty); // remove collect prefix
				nickname = nickname.Replace ("Collect-", string.Empty); // remove collect prefix
				nickname = nickname.Replace ("C&C -", string.Empty); // remove collect prefix
				nickname = nickname.Replace ("C&amp;C -", string.Empty); // remove collect prefix				
				nickname = nickname.Replace ("C&C-", string.Empty); // remove collect prefix
				nickname = nickname.Replace ("C&amp;C-", string.Empty); // remove collect prefix
				                                                               
				nickname = nickname.Trim ();
				return nickname;
			} else
				return string.Empty;
		}

		/// <summary>
		/// Each call sends a new slot-types request without checking for one in flight; listeners
		/// get SlotTypesUpdating right after it is sent.
		/// </summary>
		public void GetActiveSlotTypes()
		{
			var cmdParamVO = new GetAvailableSlotTypesCmdParamVO();
			activeSlotRequestID = Controller.Instance().ExecuteCommand(new ActionRequest(ActiveSlotTypesActionName, cmdParamVO, this.HandleSlotTypesUpdated, true));
			OnGetActiveSlotTypesUpdating ();
		}

		private void HandleSlotTypesUpdated(ActionResponse actionResponse)
		{
			// A null response is ignored, and the request id keeps its value.
			if (actionResponse != null) {
				activeSlotRequestID = -1;
				if (actionResponse.ResponseVO.StatusCode == 0) {
					var response = actionResponse.ResponseVO as GetAvailableSlotTypesCmdResponse;
					// The received types are copied into a new list, which is kept until the next
					// successful response.
					availableSlotTypes = new List<SlotTypeEntity>(response.SlotTypes);
					OnGetActiveSlotTypesUpdated (actionResponse);					
				} else {
					OnGetActiveSlotTypesError (actionResponse);
				}
			}
		}

		/// <summary>
		/// Returns null until the first slot-types request succeeds.
		/// </summary>
		public List<NorleVio.Grocery.Entity.Tactical.SlotTypeEntity> GetSlotTypeList()
		{
			return availableSlotTypes;
		}

		private void OnGetActiveSlotTypesUpdated(NorleVio.Core.ActionVOs.ActionResponse actionResponse)
		{
			if (SlotTypesUpdatedHandler != null) {
				try {
					SlotTypesUpdatedHandler(actionResponse);
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager SlotTypesUpdatedHandler event :{0}", e.Message));
				}
			}
		}

		private void OnGetActiveSlotTypesUpdating()
		{
			if (SlotTypesUpdating != null) {
				try {
					SlotTypesUpdating();
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager SlotTypesUpdating event :{0}", e.Message));
				}
			}
		}

		private void OnGetActiveSlotTypesError(NorleVio.Core.ActionVOs.ActionResponse actionResponse)
		{
			if (SlotTypesErrorHandler != null) {
				try {
					SlotTypesErrorHandler(actionResponse);
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.UITraffic, LogLevels.Error, string.Format ("*** Exception in SlotManager SlotTypesErrorHandler event :{0}", e.Message));
				}
			}
		}
	}
}
