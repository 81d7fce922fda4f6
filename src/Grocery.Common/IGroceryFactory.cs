namespace Grocery.Common
{
	/// <summary>
	/// Registers the app's controllers and providers in the container, then initialises them.
	/// </summary>
	public interface IGroceryFactory
	{
	}
}
