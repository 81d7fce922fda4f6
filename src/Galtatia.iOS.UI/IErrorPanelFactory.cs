using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Makes the error panel a screen shows at its top (ErrorPanelManager holds the one in use).
	/// </summary>
	public interface IErrorPanelFactory
	{
		BaseErrorPanelView CreateErrorPanel(UIView parent);
	}
}
