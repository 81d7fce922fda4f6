namespace Grocery.iOS
{
	/// <summary>
	/// Whether a product list is shown plainly or being edited (rows selected for removal).
	/// </summary>
	public enum TableViewMode
	{
		Default,
		EditingMode
	}
}
