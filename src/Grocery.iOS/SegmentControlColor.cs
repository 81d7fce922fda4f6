namespace Grocery.iOS
{
	/// <summary>
	/// The colour of a GrocerySegmentedControl's selected segment.
	/// </summary>
	public enum SegmentControlColor
	{
		Blue,
		Red
	}
}
