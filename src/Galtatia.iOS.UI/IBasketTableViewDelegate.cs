using UIKit;
using Grocery.iOS;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The basket screen as its table and grid sources see it: the basket's items (IBasketTableViewSourceInterface),
	/// and the header to settle when the list is scrolled.
	/// </summary>
	public interface IBasketTableViewDelegate : IBasketTableViewSourceInterface
	{
		void ResetBasketFramesOnNonScrollable(UIScrollView view);

		void HideDropDownControls();
	}
}
