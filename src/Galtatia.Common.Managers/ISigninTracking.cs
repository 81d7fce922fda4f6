namespace Galtatia.Common.Managers
{
	/// <summary>
	/// Tracks the user's steps through sign-in.
	/// </summary>
	public interface ISigninTracking
	{
	}
}
