namespace Grocery.Common
{
	/// <summary>
	/// The filters of a product list: those on, and those that can be turned on.
	/// </summary>
	public interface IFilterOption
	{
	}
}
