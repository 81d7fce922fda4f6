using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    //Called when the updated surcharge message has been received
    public delegate void UpdateSurchargeMessageDelegate();

    /// <summary>
    /// The update event passes nothing, so handlers read SurchargeMessage() and
    /// SurchargeHelpMessage() afterwards.
    /// </summary>
    public interface ISurchargeController
    {
        //Called when the updated surcharge message has been received by the controller
        event UpdateSurchargeMessageDelegate SurchargeMessageUpdated;

        //Update the duplicated surcharge information
        void UpdateSurchargeManager( string serverSurchargeMessage, string surchargeHelpMessage);

        //Reset the controller
        void ResetSurchargeManager();

        //Return if a surcharge is active
        bool IsSurchargeApplied();

        //Accessors to the surcharges as strings
        string SurchargeMessage();

        /// <summary>
        /// Kept separate from SurchargeMessage(); UpdateSurchargeManager takes the two texts as
        /// separate arguments.
        /// </summary>
        string SurchargeHelpMessage();
    }
}
