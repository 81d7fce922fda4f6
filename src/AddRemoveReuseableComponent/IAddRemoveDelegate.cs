namespace AddRemoveReuseableComponent
{
	/// <summary>
	/// Told by AddRemoveReusableComponent when its add or remove button is pressed.
	/// </summary>
	public interface IAddRemoveDelegate
	{
		void AddButtonPressed();

		void RemoveButtonPressed();
	}
}
