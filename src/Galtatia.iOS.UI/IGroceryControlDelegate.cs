namespace Galtatia.iOS.UI
{
	/// <summary>
	/// What the grocery manager asks of the app's shell (the app delegate): given to IGroceryController.Initialise.
	/// </summary>
	public interface IGroceryControlDelegate
	{
		void ResetToHomeScreen();

		void InitiateCheckout();
	}
}
