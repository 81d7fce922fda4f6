/*
 * Handles the outcome of a registration check: it supplies a new check provider, ignores success,
 * and on error shows an OK alert in the registration context before returning false.
 */
using UIKit;
using NorleVio.Core;
using NorleVio.Core.ActionVOs;

using Galtatia.Common;
using Galtatia.Common.Managers;
using Galtatia.Common.Web;
using Galtatia.Common.VOs;
using Galtatia.Common.Providers;
using Galtatia.Common.Providers.IdentityV1;

using Grocery.Common;

namespace Grocery.iOS
{
    /// <summary>
    /// Handles the pre flight options specific to Grocery
    /// </summary>
    public class GroceryRegistrationCheckActions : IUserIdentityAction
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Grocery.iOS.GroceryRegistrationCheckActions"/> class.
        /// </summary>
        public GroceryRegistrationCheckActions()
        {
        }

        #endregion
        public Provider CreateProvider()
        {
            return new RegistrationV1CheckProvider();
        }

        /// <summary>
        /// Left empty, so a passed check records no analytics and changes no registration flag.
        /// </summary>
        public void ActionSuccess(ActionResponse response, UserIdentityResponseData data)
        {
        }

        public bool ActionError(ActionResponse response)
        {
            var ctx = ApiErrorContext.Register;
            // Register is passed as both the API error context and the application context.
            AppDelegate.Instance().ShowOkAlert(response, ctx, ApplicationContext.Register);
            // Returns false on every error, after the alert has been shown.
            return false;
        }
    }

}
