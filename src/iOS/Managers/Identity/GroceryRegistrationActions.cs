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
    public class GroceryRegistrationActions : IUserIdentityAction
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Grocery.iOS.GroceryRegistrationActions"/> class.
        /// </summary>
        public GroceryRegistrationActions()
        {
        }

        #endregion
        /// <summary>
        /// Supplies the registration provider that performs the identity call.
        /// </summary>
        public Provider CreateProvider()
        {
            return new RegisterV1UserProvider();
        }

        /// <summary>
        /// Runs only after registration succeeds. It records the analytics event and clears the
        /// registration flag.
        /// </summary>
        public void ActionSuccess(ActionResponse response, UserIdentityResponseData data)
        {
            // Track successful registration click event
            GroceryIOC.Resolve<IAnalyticsController>().TrackSucsessfulRegistration();
            // we have now registered the user so we can set the registration flag to false
            GroceryManager.Instance.SetRegistrationFlag(false);
        }

        public bool ActionError(ActionResponse response)
        {
            // The error context comes from AddProfile, while the application context stays
            // Register.
            var ctx = ApiErrorContext.AddProfile;
            //ShowOkAlert was using title of error based on its context, which was wrong because UserRegistration. So in order to fix this, 
            //default for context has to be changed. This was the simplest way to do it
            AppDelegate.Instance().ShowOkAlert(response, ctx, ApplicationContext.Register);
            // Always false; showing the alert is the only error handling here.
            return false;
        }
    }

}
