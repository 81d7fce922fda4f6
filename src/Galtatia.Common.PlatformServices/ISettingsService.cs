namespace Galtatia.Common.PlatformServices
{
	/// <summary>
	/// Keeps the app's settings on the device.
	/// </summary>
	public interface ISettingsService
	{
	}
}
