namespace Galtatia.Common.Managers
{
	/// <summary>
	/// Tracks the user's steps through sign-in.
	/// </summary>
	public interface ISigninTracking
	{
		void SigninOpened();

		void SigninAttempt();

		void Register();

		void SignInCancelled();

		void SigninSuccess();

		void SigninFailed(int error, string errorDescription);
	}
}
