/*
 * Supplies the default error panel by loading the TopErrorPanelView nib into the given parent
 * view.
 */
using UIKit;
namespace Galtatia.iOS.UI
{
	public class DefaultErrorPanelFactory : IErrorPanelFactory
	{
		public DefaultErrorPanelFactory ()
		{
		}

		public BaseErrorPanelView CreateErrorPanel (UIView parent) {
			return UIViewExtensions.LoadViewFromNib("TopErrorPanelView", parent) as TopErrorPanelView;
		}

	}
}
