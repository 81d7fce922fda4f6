/*
 * Receives sign-in callbacks and logs each one at debug level with a "DefaultSigninTracking"
 * prefix. Opening records a "Sign in" page view. An attempt shows the status-bar activity
 * indicator, and success or failure hides it again. Cancelling hands control back to the app
 * delegate.
 */
using Galtatia.Common.Managers;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core;
using Grocery.Common;

namespace Grocery.iOS
{
	public class GrocerySigninTracking : ISigninTracking
	{
		public GrocerySigninTracking ()
		{
		}

		public void SigninOpened ()
		{
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Sign in");
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultSigninTracking.SigninOpened");
		}

		public void SigninAttempt ()
		{
			AppDelegate.Instance().ShowActivityIndicatorInStatusBar(true);
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultSigninTracking.SigninAttempt");
		}

		public void Register ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultSigninTracking.Register");
		}

		public void ForgottenPassword ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultSigninTracking.ForgottenPassword");
		}

		public void SignInCancelled ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultSigninTracking.SignInCancelled");
			AppDelegate.Instance().SignInRegisterCancelled();
		}

		public void SigninSuccess ()
		{
			AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultSigninTracking.SigninSuccess");
		}

		public void SigninFailed (int error, string errorDescription)
		{
			AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
			// Failures are the only callback reported to analytics as errors, using the
			// description text. The log entry below carries neither the error code nor the
			// description.
			GroceryIOC.Resolve<IAnalyticsController>().TrackError (errorDescription);

			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultSigninTracking.SigninFailed");
		}
	}
}
