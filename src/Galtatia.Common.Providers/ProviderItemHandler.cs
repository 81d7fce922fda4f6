namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Tells that the item at the index of a provider's list changed.
	/// </summary>
	public delegate void ProviderItemHandler(int index);
}
