/*
 * Declares the registration tracking calls: opened, attempt, success and failure for each step,
 * with an error code and text on failure, plus one-off events such as a cancel or a scanned
 * clubcard.
 */
namespace Galtatia.Common.Managers
{
	/// <summary>
	/// Tracks the user's steps through registration.
	/// </summary>
	public interface IRegistrationTracking
	{
		void RegistrationOpened(int step);
		void RegistrationAttempt(int step);
		void RegistrationSuccess(int step);
		void RegistrationFailed(int step, int error, string errorInfo);
		void ClubcardScanned(string clubcard);
		void RegistrationCancelled();
		void InvalidField(string fieldName);
		void TrackCustomerServicesClick();
		void TrackScanClubCardClick();
		void TrackDialCustomerServices();
	}
}
