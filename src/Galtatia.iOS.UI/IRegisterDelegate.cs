/*
 * Callbacks the registration form sends up to its screen: moving between cells, showing or hiding
 * a cell's error panel and the title list, starting registration, and opening the linked help and
 * terms pages.
 */
namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The registration screen as its form (RegistrationTableSource) sees it.
	/// </summary>
	public interface IRegisterDelegate
	{
		void GracefullResign();

		void ItemSelected(ValidatedRegistrationCell cell, bool animated);

		void ShowErrorPanel(ValidatedRegistrationCell cell, bool animated);

		void HideErrorPanel();

		void StartRegistration();

		void ShowCustomerServices();

		void ShowChooseAddressScreen();

		void ShowTermsAndConditions();

		void ShowGaltatiaPrivacyPolicy();

		void ShowClubCardTermsAndConditions();

		void ShowTitleList(int yPosition);

		void HideTitleList();
	}
}
