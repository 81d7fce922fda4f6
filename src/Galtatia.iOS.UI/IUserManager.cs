namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The sign-in side of the app as the menu and the screens see it: who is signed in, and the sign-in,
	/// registration and sign-out screens.
	/// </summary>
	public interface IUserManager
	{
		bool LoggedIn();

		string CustomerName();

		void ShowLogin();

		void ShowRegistration();

		void Logout();
	}
}
