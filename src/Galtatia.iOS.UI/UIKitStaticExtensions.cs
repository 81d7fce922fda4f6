using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The brand colours and fonts some screens take from UIColor and UIFont themselves (UIColor.GaltatiaDarkGrey()):
	/// the same as UIColorExtensions and UIFontExtensions give.
	/// </summary>
	public static class UIKitStaticExtensions
	{
		extension(UIColor)
		{
			public static UIColor GaltatiaDarkGrey()
			{
				return UIColorExtensions.GaltatiaDarkGrey();
			}

			public static UIColor GaltatiaTextBlue()
			{
				return UIColorExtensions.GaltatiaTextBlue();
			}
		}

		extension(UIFont)
		{
			public static UIFont HelveticaNeueFont(float size)
			{
				return UIFontExtensions.HelveticaNeueFont(size);
			}

			public static UIFont HelveticaNeueMediumFont(float size)
			{
				return UIFontExtensions.HelveticaNeueMediumFont(size);
			}
		}
	}
}
