/*
 * Builds a fixed-height error bubble sized to its message. The text is measured once with the bold
 * 12-point font, the view is 20 points wider than the text and 39 tall, and it stacks a
 * stretchable background, a pointer image centred at the top and a white centred label.
 */
using UIKit;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public class ErrorPanelView : UIView
	{
		public UILabel _errorMessageLabel;
		public UIFont ErrorFont = UIFontExtensions.HelveticaBoldFont (12.0f);

		public ErrorPanelView (string message, int maxWidth)
		{
			// Width is limited to maxWidth minus 20 so the 10-point padding on each side keeps the
			// bubble within maxWidth; e.g. maxWidth 200 allows text up to 180 wide and a frame up
			// to 200.
			CGSize size = message.StringSize (ErrorFont, (maxWidth - 20), UILineBreakMode.WordWrap);

			UIImage image = UIImage.FromBundle ("Galtatia.UI/General/general_error_panel.png");
			UIImage resizableImage = image.CreateResizableImage (new UIEdgeInsets (image.Size.Height / 2, image.Size.Width / 2, image.Size.Height / 2, image.Size.Width / 2));
			
			CGRect frame = new CGRect (0, 0, size.Width + 20, 39);
			Frame = frame;
			// The background starts 7 points down, leaving the top strip for the pointer, which is
			// centred at y 4.
			frame.Y = 7;
			frame.Height -= 7;
			
			// Background
			UIImageView backImage = new UIImageView (frame);
			backImage.Image = resizableImage;
			this.AddSubview (backImage);
			
			// Pointer
			UIImageView pointer = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/general_error_pointer.png"));
			pointer.Center = new CGPoint (frame.Width / 2, 4);
			this.AddSubview (pointer);

			// Error message
			_errorMessageLabel = new UILabel (new CGRect (10, 16, size.Width, size.Height));
			_errorMessageLabel.Font = ErrorFont;
			_errorMessageLabel.TextAlignment = UITextAlignment.Center;
			_errorMessageLabel.LineBreakMode = UILineBreakMode.WordWrap;
			_errorMessageLabel.TextColor = UIColor.White;
			_errorMessageLabel.BackgroundColor = UIColor.Clear;
			this.AddSubview (_errorMessageLabel);

			_errorMessageLabel.Text = message;
		}
	}
}
