namespace Grocery.Common
{
	/// <summary>
	/// Which filters of a product list are on.
	/// </summary>
	public interface IFilterSelectedState
	{
		bool SpecialOffer { get; }
		bool NewProduct { get; }
		bool Favourite { get; }
	}
}
