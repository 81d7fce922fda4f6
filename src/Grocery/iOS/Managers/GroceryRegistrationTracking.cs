/*
 * Receives registration-flow callbacks and writes each one as a debug log entry prefixed
 * "DefaultRegistrationTracking", with the step number where one is given. A few callbacks also act
 * on the app. Opening the flow records a "Register" page view with the analytics controller
 * resolved from the IOC container. An attempt shows the status-bar activity indicator, and both
 * success and failure hide it again, so each attempt is expected to end in one of those two calls.
 * Cancelling notifies the app delegate after logging.
 */
using Galtatia.Common.Managers;
using Grocery.Common;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core;

namespace Grocery.iOS
{
	public class GroceryRegistrationTracking : IRegistrationTracking
	{
		public GroceryRegistrationTracking ()
		{
		}

		public void RegistrationOpened (int step)
		{
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Register");
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.RegistrationOpened " + step);
		}

		public void RegistrationAttempt (int step)
		{
			AppDelegate.Instance().ShowActivityIndicatorInStatusBar(true);
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.RegistrationAttempt " + step);
		}

		public void RegistrationSuccess (int step)
		{
			AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.RegistrationSuccess " + step);
		}

		public void RegistrationFailed (int step, int error, string errorInfo)
		{
			AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
			// The message holds the step and errorInfo; the numeric error code is not written to
			// the log.
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.RegistrationFailed " + step + " " + errorInfo);
		}

		public void AlreadyRegistered ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.AlreadyRegistered");
		}

		public void ClubcardScanned (string clubcard)
		{
			// The card number is never logged: a non-empty value appears as four asterisks, and a
			// null or empty one adds nothing after the prefix.
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.ClubcardScanned " + (string.IsNullOrEmpty(clubcard) ? "" : "****"));
		}

		public void RegistrationCancelled ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.RegistrationCancelled");
			AppDelegate.Instance().SignInRegisterCancelled();
		}

		public void InvalidField (string fieldName)
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.InvalidField " + fieldName);
		}

		public void TrackCustomerServicesClick ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.TrackCustomerServicesClick ");
		}

		public void TrackDialCustomerServices ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.TrackDialCustomerServices ");
		}

		public void TrackScanClubCardClick ()
		{
			CoreContextManager.Logger.LogMessage (Logger.LogTypes.linkArea20, Logger.LogLevels.debug, "DefaultRegistrationTracking.TrackScanClubCardClick ");
		}

	}
}
