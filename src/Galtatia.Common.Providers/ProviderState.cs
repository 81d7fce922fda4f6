namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Where a provider is with its command.
	/// </summary>
	public enum ProviderState
	{
		Idle,
		Updating,
		UpdateSuccess,
		Error
	}
}
