/*
 * Holds the shared configuration for the sign-in and registration flow, plus default tracking that
 * writes each journey step to the core logger. UserIdentityManager is a lazily created single
 * instance carrying UserIdentityOptions, three IUserIdentityAction slots and the two tracking
 * objects. The constructor fills in the options and both default trackers but leaves the action
 * slots null, so callers must assign them before use. Both default tracking classes send every
 * event as a UserJourney message at Level7.
 */
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Managers;
using NorleVio.Core.Logger;
using NorleVio.Identity.Interfaces;

namespace Galtatia.Common.Managers
{
	/// <summary>
	/// Flags read by the identity screens; the initialisers here are the defaults every new manager
	/// starts with, for example AutoCloseOnLogin true and AutoSignIn false.
	/// </summary>
	public class UserIdentityOptions
	{
		public bool ClubcardProvided = false;
		public bool HideCustomerServicesButton = true;
		public bool HideRegister = false;
		public bool ShowNewRegistrationDesign = false;

		public bool AutoCloseOnLogin = true;
		public bool AutoSignIn = false;    // force automatic sign in if we have a user around

		public bool ShowErrorPanel = true;
	}

	/// <summary>
	/// Empty base type for data returned by identity operations; SigninResponseData extends it with
	/// an email address.
	/// </summary>
	public class UserIdentityResponseData
	{
		public UserIdentityResponseData ()
		{
		}
	}

	public class UserIdentityManager
	{
		/// <summary>
		/// Shared instance, created on the first call to Instance() and returned by every later
		/// call.
		/// </summary>
		private static UserIdentityManager instance;

		public IUserIdentityAction SigninActions;
		public IUserIdentityAction RegistrationCheckActions;
		public IUserIdentityAction RegisterActions;

		public ISigninTracking SigninTracking;
		public IRegistrationTracking RegistrationTracking;

		public UserIdentityOptions UserIdentityOptions;

		private UserIdentityManager ()
		{
			UserIdentityOptions = new UserIdentityOptions ();
			// The default trackers only log; assign other implementations to these fields to
			// change where tracking goes.
			SigninTracking = new DefaultSigninTracking ();
			RegistrationTracking = new DefaultRegistrationTracking ();
		}

		public static UserIdentityManager Instance ()
		{
			if (instance == null) {
				instance = new UserIdentityManager ();
			}

			return instance;
		}

	}


	/// <summary>
	/// Implements IRegistrationTracking by logging each call, with step numbers and field names
	/// appended to the message text.
	/// </summary>
	public class DefaultRegistrationTracking : IRegistrationTracking
	{
		public DefaultRegistrationTracking ()
		{
		}

		public void RegistrationOpened (int step)
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultRegistrationTracking.RegistrationOpened " + step);
		}

		public void RegistrationAttempt (int step)
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultRegistrationTracking.RegistrationAttempt " + step);
		}

		public void RegistrationSuccess (int step)
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultRegistrationTracking.RegistrationSuccess " + step);
		}

		public void RegistrationFailed (int step, int error, string errorInfo)
		{
			// Only step and errorInfo go into the message; the error code is not included.
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultRegistrationTracking.RegistrationFailed " + step + " " + errorInfo);
		}

		public void AlreadyRegistered ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultRegistrationTracking.AlreadyRegistered");
		}

		public void ClubcardScanned (string clubcard)
		{
			// The scanned clubcard value is written into the log text as given.
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultRegistrationTracking.ClubcardScanned " + clubcard);
		}

		public void RegistrationCancelled ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultRegistrationTracking.RegistrationCancelled");
		}

		public void InvalidField (string fieldName)
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "MyStoreRegistrationTracking.InvalidField " + fieldName);
		}

		public void TrackCustomerServicesClick ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "MyStoreRegistrationTracking.TrackCustomerServicesClick ");
		}

		public void TrackScanClubCardClick ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "MyStoreRegistrationTracking.TrackScanClubCardClick ");
		}

		public void TrackDialCustomerServices ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "MyStoreRegistrationTracking.TrackDialCustomerServices ");
		}
	}


	/// <summary>
	/// Implements ISigninTracking by logging one fixed message per event.
	/// </summary>
	public class DefaultSigninTracking : ISigninTracking
	{
		public DefaultSigninTracking ()
		{
		}

		public void SigninOpened ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultSigninTracking.SigninOpened");
		}

		public void SigninAttempt ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultSigninTracking.SigninAttempt");
		}

		public void Register ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultSigninTracking.Register");
		}

		public void ForgottenPassword ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultSigninTracking.ForgottenPassword");
		}

		public void SignInCancelled ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultSigninTracking.SignInCancelled");
		}

		public void SigninSuccess ()
		{
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultSigninTracking.SigninSuccess");
		}

		public void SigninFailed (int error, string errorDescription)
		{
			// Neither error nor errorDescription is included in the logged message.
			CoreContextManager.Logger.LogMessage (LogTypes.UserJourney, LogLevels.Level7, "DefaultSigninTracking.SigninFailed");
		}
	}

}
