using System;
using CoreGraphics;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Makes the app's buttons: a titled or an image button of a given size on a stretchable background image.
	/// </summary>
	public static class UIButtonExtensions
	{
		public static UIButton CreateButton(string title, UIFont font, UIColor titleColour, CGSize size, UIImage backgroundImage)
		{
			UIButton button = new UIButton(UIButtonType.Custom);
			button.Frame = new CGRect(0, 0, size.Width, size.Height);
			button.SetBackgroundImage(backgroundImage, UIControlState.Normal);
			button.SetTitle(title, UIControlState.Normal);
			button.SetTitleColor(titleColour, UIControlState.Normal);
			button.Font = font;
			return button;
		}

		public static UIButton CreateButtonWithImage(UIImage image, CGSize size, UIImage backgroundImage)
		{
			UIButton button = new UIButton(UIButtonType.Custom);
			button.Frame = new CGRect(0, 0, size.Width, size.Height);
			button.SetBackgroundImage(backgroundImage, UIControlState.Normal);
			button.SetImage(image, UIControlState.Normal);
			return button;
		}
	}
}
