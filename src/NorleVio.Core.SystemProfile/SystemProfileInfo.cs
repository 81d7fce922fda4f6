namespace NorleVio.Core.SystemProfile
{
	/// <summary>
	/// What the app is told about the system it runs on when it starts (GaltatiaAppDelegate.Initialise).
	/// </summary>
	public class SystemProfileInfo
	{
		public SystemProfileInfo()
		{
		}
	}
}
