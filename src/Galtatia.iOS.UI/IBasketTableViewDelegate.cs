using Grocery.iOS;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The basket screen as its table and grid sources see it: the basket's items (IBasketTableViewSourceInterface).
	/// </summary>
	public interface IBasketTableViewDelegate : IBasketTableViewSourceInterface
	{
	}
}
