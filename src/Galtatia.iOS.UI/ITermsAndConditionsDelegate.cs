namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Opens the terms the registration form links to (TermsAndConditionCell's links).
	/// </summary>
	public interface ITermsAndConditionsDelegate
	{
		void ShowTermsAndConditions();

		void ShowGaltatiaPrivacyPolicy();

		void ShowClubCardTermsAndConditions();
	}
}
