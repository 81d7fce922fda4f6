/*
 * Declares the keys for boolean, string and numeric app settings, an interface with Initialise and
 * one getter for each kind, and an event raised with the key of an option that changed.
 */
namespace Grocery.iOS
{
    /// <summary>
    /// Boolean flags read with GetApplicationOption; the update event carries one of these keys.
    /// </summary>
    public enum ApplicationOption
    {
        SkipFavouritesHub,
        SupportMultipleLanguages,
        HideFavouritesFiltersAndHub,
        HideStoreLocator,
        HideSubstituteAndPickerNote,
        HideChangeAddress,
        HideBookASlotInAmendMode,
        ShowSplashScreenAnimation,
        FirstUpdateEventOccurred,
        SnowfallActive,
        AmendCouponsActive,
        AllowAppRating,
        BasketBuilderActive,
        ShowDashboardShoppingList,
        ShowXmasOrder,
        UseProductDetailAPI,
        DisableDeleteFavourites,
        DisabledOrderPLPSortFilter,
        ChangeMakeChangesButtonTitle,
        SlotTypesUnsupported
    }

    /// <summary>
    /// Keys for string settings read with GetApplicationString; every value comes back as a string,
    /// including those named for URLs and dates.
    /// </summary>
    public enum ApplicationString
    {
        SurchargeDetailMessage,
        RealFoodURL,
        BugsenseKey,
        InsightsKey,
        AnalysticsKey,
        CountdownTitle,
        CountdownDate,
        MakeChangesTitle
    }

    /// <summary>
    /// The only key for numeric settings, read with GetApplicationNumber.
    /// </summary>
    public enum ApplicationNumber
    {
        CheckoutsForAppRating
    }

    //Callback when an application option has been updated
    public delegate void ApplicationOptionUpdatedEvent(ApplicationOption applicationOption);

    public interface IAppOptions
    {
        void Initialise();
        bool GetApplicationOption(ApplicationOption option);
        string GetApplicationString(ApplicationString option);
        int GetApplicationNumber(ApplicationNumber option);
        /// <summary>
        /// The event delivers only the changed option key, so a subscriber reads the new value with
        /// GetApplicationOption. No event is declared for string or numeric settings.
        /// </summary>
        event ApplicationOptionUpdatedEvent ApplicationOptionUpdated;
    }
}
