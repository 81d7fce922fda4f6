namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The actions IGroceryController.ExecuteControlAction hands to the IGroceryControlDelegate.
	/// </summary>
	public enum GroceryControlAction
	{
		InitiateCheckout
	}
}
