using System;

using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using System.Collections.Generic;

namespace Grocery.Common
{
    //The current state of the controller
    public enum SlotState
    {
        /// <summary>
        /// As the first member, Idle is default(SlotState), so a field that was never assigned
        /// reads as Idle rather than Updating.
        /// </summary>
        Idle,
        Updating,
        /// <summary>
        /// Both ChosenSlotInfoState() and SlotsUpdateState() return this enum, so Error can come
        /// from either path.
        /// </summary>
        Error
    }

    //The current state of the booked slot data
    public enum JustCheckingState
    {
        /// <summary>
        /// Default is Idle, which is separate from OK, so an unset value is never read as a passed
        /// check.
        /// </summary>
        Idle,
        OK,
        Issues,
        Updating,
        Error
    }

    //The current state of the booked slot data
    public enum ReadyForCheckoutState
    {
        /// <summary>
        /// Not a flags enum, so it holds one value at a time: NoSlotBooked and BasketEmpty can't
        /// both be reported.
        /// </summary>
        Idle,
        OK,
        NoSlotBooked,
        BasketEmpty,
        Updating,
        Error
    }

    //Callback when a set of slots is downloaded
    public delegate void SlotManagerHandler();

    /// <summary>
    /// The out parameters of WeekNumberForBookedSlot and DayIndexForBookedSlot must be assigned on
    /// every return path, even when no slot is booked.
    /// </summary>
    public interface ISlotController
    {
        void Initialise();

        //wrapper for the access to the selected slot events as exposed by the ChosenSlotEntity
        event ChosenSlotInfoHandler ChosenSlotUpdated;

        //wrapper for the error getting the chosen slot rom the Chosenslotentity
        event ChosenSlotInfoHandler ChosenSlotUpdateError;

        //wrapper for the access the selected slot events as exposed by the ChosenSlotEntity
        event ChosenSlotInfoUpdatingHandler ChosenSlotUpdating;

        //Events for the slot updating / updated
        event SlotManagerHandler SlotsUpdating;
        /// <summary>
        /// SlotManagerHandler takes no arguments, so handlers read DaySlots() and
        /// SlotsUpdateState() themselves.
        /// </summary>
        event SlotManagerHandler SlotsUpdated;

        //Events for the slot types updating / updated
        event AvailableSlotTypesUpdated SlotTypesUpdatedHandler;
        /// <summary>
        /// Shares its delegate type with the success event, so handlers can tell success from
        /// failure only by which event they subscribe to.
        /// </summary>
        event AvailableSlotTypesUpdated SlotTypesErrorHandler;
        event AvailableSlotTypesUpdating SlotTypesUpdating;

        /// <summary>
        /// Returns the entity whose events the three ChosenSlot events wrap.
        /// </summary>
        ChosenSlotEntity ChosenSlotDetails();

        //Identify if the slot is currently booked
        bool IsSlotBooked();

        //Reset the chosen slot
        void ResetChosenSlot();

        //Force the chosen slot to refresh
        void RefreshChosenSlot();

        //Reset the loading slots information
        void ResetLoadingSlots();

        //Load the slots for a specified week number ( Calls 'LoadSlotsForWeekNumber()' : For computaility requirements)
        void LoadDeliverySlots( int weekNumber, string slotHourType="0" );
        /// <summary>
        /// Has no optional slot-hour type. The "0" default on LoadDeliverySlots is compiled into
        /// each caller.
        /// </summary>
        void LoadCollectionSlots( int weekNumber, string postcode, string virtualStoreId );

        //Load the slots for the day index of a conmtained week set
        void LoadSlotsForDayIndex( int dayIndex );

        //Return the nickname or ClickAndCollect address for the selected slot
        string NicknameWithoutCollectPrefix();

        //Return a list of available slots that have been successfully downloaded
        IEnumerable<DaySlots> DaySlots();

        //Return the state of the chosen slot
        SlotState ChosenSlotInfoState();

        //Identify if slots have already been loaded for the specified day index
        bool SlotsLoadedForDayIndex(int dayIndex);

        //Load the slots for a specified week number
        void LoadSlotsForWeekNumber(int weekNumber);

        //Return whether any slots are available for the specified day
        bool SlotsAvailableForDayIndex(int dayIndex);

        //Check whether the slot is during the custimization window
        bool NewSlotTimeExists();

        //Return the specific slot detail for the passed in indexes
        Slot SlotWithIndexes(int weekNumber, int dayIndex, int slotIndex);

        //Identify if slots have already been loaded for the specified week number
        bool SlotsLoadedForWeekNumber(int weekNumber);

        //Return the week index for the booked slot
        int WeekNumberForBookedSlot(out int dayIndex, out int slotIndex);

        //Return the state of the chosen slot
        SlotState SlotsUpdateState();

        //Return the response of the chosen slot
        ActionResponse SlotsUpdateResponse();

        //Return the date before which amend is allowed
        DateTime AmendModechangeBeforeDate();

        //Return the start and end time of the selected slot in amend mode
        DateTime OriginalSlotStartTime();
        /// <summary>
        /// DateTime is a value type, so these always return some date; there is no null meaning not
        /// set.
        /// </summary>
        DateTime OriginalSlotEndTime();

        //Return the day indexes for the booked slot
        int DayIndexForBookedSlot(out int section, out int index);

        //Retrieve the slots for the morning for the specified day index
        IEnumerable<Slot> MorningSlotsForDayIndex(int dayIndex);

        //Retrieve the slots for the afternoon for the specified day index
        IEnumerable<Slot> AfternoonSlotsForDayIndex( int dayIndex );

        //Return the Calender month name for the day index
        string MonthNameForDayIndex(int dayIndex);

        //Retrun the Calendar month name for the visible dates
        string MonthNameFromVisibleDates( List<int> list );

        //Return the Calendar month name for the day index
        string MonthNameForWeekRange(int weekNumber);

        //Load all the types from Services
        void GetActiveSlotTypes();

        //Return the types list to the UI, mostly used by multitypes
        List<SlotTypeEntity> GetSlotTypeList();
    }
}
