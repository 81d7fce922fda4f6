namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Opens the list of titles (Mr, Mrs, ...) when TitleShowCell is tapped.
	/// </summary>
	public interface ITitleDelegate
	{
		void ShowTitleList();
	}
}
