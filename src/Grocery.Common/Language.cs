namespace Grocery.Common
{
	/// <summary>
	/// One language the app can show: its culture name (e.g. en-GB) and the name shown to the user.
	/// </summary>
	public class Language
	{
		#region Constructors

		public Language(string cultureName, string displayName)
		{
			CultureName = cultureName;
			DisplayName = displayName;
		}

		#endregion

		#region Properties

		public string CultureName { get; private set; }

		public string DisplayName { get; private set; }

		#endregion
	}
}
