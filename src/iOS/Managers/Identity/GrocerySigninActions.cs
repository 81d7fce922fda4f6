using Galtatia.Common;
using Galtatia.Common.Managers;
using Galtatia.Common.VOs;
using Galtatia.Common.Providers;

using NorleVio.Core.ActionVOs;

using Grocery.Common;
using Galtatia.Common.Providers.IdentityV1;

namespace Grocery.iOS
{
    /// <summary>
    /// Handles the pre flight options specific to Grocery
    /// </summary>
    public class GrocerySigninActions : IUserIdentityAction
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Grocery.iOS.GrocerySigninActions"/> class.
        /// </summary>
        public GrocerySigninActions()
        {
        }

        #endregion
        public Provider CreateProvider()
        {
            return new SigninV1Provider();
        }

        /// <summary>
        /// data must be a SigninResponseData, or the EmailAddress read throws. Old keychain data is
        /// cleared before the new sign-in is stored.
        /// </summary>
        public void ActionSuccess(ActionResponse response, UserIdentityResponseData data)
        {
            // Clear down any existing keychain Data
            AppDelegate.Instance().ClearKeychain();

            // Update the grocery web account with the login details and response ignoring remember switch

            var memberData = (data as SigninResponseData);

            // update the grocery controller with the login response and e-mail address
            GroceryIOC.Resolve<IGroceryController>().UpdateSignedInResponse(response, memberData.EmailAddress);
            // and track signed in event
            GroceryIOC.Resolve<IAnalyticsController>().TrackSuccessfulSignIn();
        }

        public bool ActionError(ActionResponse response)
        {
            // Shown with the Login error context under the SignIn application context. Always
            // returns false.
            AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.Login, ApplicationContext.SignIn);
            return false;
        }
    }
}
