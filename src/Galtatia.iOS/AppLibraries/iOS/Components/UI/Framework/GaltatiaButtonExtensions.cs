/*
 * Builds styled UIButtons from bundled images, fonts and colours. The blue and grey factories
 * stretch images with cap insets and set separate backgrounds for the highlighted and disabled
 * states. The text factories size a custom button to its title, and the callout buttons build on
 * them. Several overloads delegate to one another, so a change to GaltatiaTextButton(title, font,
 * alignment) affects every text, nav and callout button.
 */
using UIKit;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public static class GaltatiaButtonExtensions
	{
		public static UIButton GaltatiaBlueButton(this string title, CGSize size)
		{
			// Cap insets of 2 at top and left and 3 at bottom and right keep the image edges
			// unstretched while the centre fills the requested size.
			UIImage backgroundImage = UIImage.FromBundle("Galtatia.UI/Buttons/blue_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(2, 2, 3, 3));
			UIImage rolloverImage = UIImage.FromBundle("Galtatia.UI/Buttons/blue_pressed_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(2, 2, 3, 3));
			UIImage inactiveImage = UIImage.FromBundle("Galtatia.UI/Buttons/de_active_grey_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(2, 2, 3, 3));

			UIButton button = UIButtonExtensions.CreateButton (title, UIFontExtensions.HelveticaNeueBoldFont(14), UIColor.White, size, backgroundImage);
			// Highlighted and disabled states get their own backgrounds, and disabled titles turn
			// grey.
			button.SetBackgroundImage(rolloverImage, UIControlState.Highlighted);
			button.SetBackgroundImage(inactiveImage, UIControlState.Disabled);
			button.SetTitleColor(UIColorExtensions.GaltatiaUnavailableGrey(), UIControlState.Disabled);

			return button;
		}

		public static UIButton GaltatiaGreyButton(this string title, CGSize size)
		{
			// The grey normal background uses wider caps (3 at top and left, 4 at bottom and
			// right) than its pressed and disabled images.
			UIImage backgroundImage = UIImage.FromBundle("Galtatia.UI/Buttons/grey_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(3, 3, 4, 4));
			UIImage rolloverImage = UIImage.FromBundle("Galtatia.UI/Buttons/grey_pressed_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(2, 2, 3, 3));
			UIImage inactiveImage = UIImage.FromBundle("Galtatia.UI/Buttons/de_active_grey_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(2, 2, 3, 3));
			
			// Unlike the blue button, this one has a blue title on a grey background.
			UIButton button = UIButtonExtensions.CreateButton (title, UIFontExtensions.HelveticaNeueBoldFont(14), UIColorExtensions.GaltatiaBlue(), size, backgroundImage);
			button.SetBackgroundImage(rolloverImage, UIControlState.Highlighted);
			button.SetBackgroundImage(inactiveImage, UIControlState.Disabled);
			button.SetTitleColor(UIColorExtensions.GaltatiaUnavailableGrey(), UIControlState.Disabled);
			
			return button;
		}

		/// <summary>
		/// Delegates to GaltatiaBlueButton, which already uses a bold 14-point font.
		/// </summary>
		public static UIButton GaltatiaBlueBoldButton(string title, CGSize size)
		{
			return GaltatiaBlueButton(title, size);
		}

		public static UIButton GaltatiaGreyBoldButton(string title, CGSize size)
		{
			return GaltatiaGreyButton(title, size);
		}

		public static UIButton GaltatiaGreyButtonWithImage(UIImage image, CGSize size)
		{
			UIImage backgroundImage = UIImage.FromBundle("Galtatia.UI/Buttons/grey_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(3, 3, 4, 4));
			return UIButtonExtensions.CreateButtonWithImage (image, size, backgroundImage);
		}

		public static UIButton GaltatiaBlueButtonWithImage(UIImage image, CGSize size)
		{
			UIImage backgroundImage = UIImage.FromBundle("Galtatia.UI/Buttons/blue_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(3, 3, 4, 4));
			return UIButtonExtensions.CreateButtonWithImage (image, size, backgroundImage);
		}

		/// <summary>
		/// Same as GaltatiaTextButton, but with the menu font in place of the callout font.
		/// </summary>
		public static UIButton GaltatiaNavTextButton(string title, UIControlContentHorizontalAlignment alignment=UIControlContentHorizontalAlignment.Left)
		{
			UIButton button = GaltatiaTextButton(title, UIFontExtensions.GaltatiaMenuFont(), alignment);

			return button;
		}

		public static UIButton GaltatiaTextButton(string title, UIControlContentHorizontalAlignment alignment = UIControlContentHorizontalAlignment.Left)
		{
            UIButton button = GaltatiaTextButton(title, UIFontExtensions.GaltatiaCalloutFont(), alignment);

			return button;
		}

        public static UIButton GaltatiaTextButton(string title, UIFont font, UIControlContentHorizontalAlignment alignment = UIControlContentHorizontalAlignment.Left) 
        {
			UIButton button = new UIButton (UIButtonType.Custom);
			button.SetTitleColor (UIColorExtensions.GaltatiaBlue (), UIControlState.Normal);
			button.SetTitleColor (UIColorExtensions.GaltatiaBlueSelected (), UIControlState.Highlighted);
            button.Font = font;
			button.SetTitle(title, UIControlState.Normal);
			button.HorizontalAlignment = alignment;

			// The frame is sized to the title measured in the chosen font, so a longer title gives
			// a wider button; the origin stays at 0,0 for the caller to place.
			CGSize s = title.StringSize (button.Font);
			button.Frame = new CGRect (0, 0, s.Width, s.Height);

            return button;
        }

		public static UIButton GaltatiaTextButton(string title, UIImage image, UIControlContentHorizontalAlignment alignment = UIControlContentHorizontalAlignment.Left)
		{
			UIButton button = GaltatiaTextButton(title, UIFontExtensions.GaltatiaCalloutFont(), alignment);
			// Widens the text frame by the image width so image and title fit side by side.
			button.Frame = new CGRect (0, 0, button.Frame.Width + image.Size.Width, button.Frame.Height);
			button.SetImage(image, UIControlState.Normal);

			return button;
		}

		public static UIButton TextIconButton(string iconCharacter)
		{
			return TextIconButton (iconCharacter, UIColorExtensions.GaltatiaBlue (), UIColorExtensions.GaltatiaGrey ());
		}

		public static UIButton GaltatiaCalloutButton(string title)
		{
			return GaltatiaCalloutButton(title, UIImage.FromBundle ("Galtatia.UI/General/general_chevron.png"));
		}

		public static UIButton GaltatiaCalloutButton(string title, UIImage image)
		{
			// Resolves to the image overload of GaltatiaTextButton. For example, an 80-point title
			// with a 10-point image gives a width of 90, then 110 after adding 20. The image's
			// left inset of 100 pushes it to the right edge, and the title's right inset of 10
			// keeps it clear of the image.
			UIButton calloutButton = GaltatiaTextButton (title, image);
			CGRect buttonFrame = calloutButton.Frame;
			buttonFrame.Width = buttonFrame.Width + 20;
			calloutButton.Frame = buttonFrame;
            calloutButton.ImageEdgeInsets = new UIEdgeInsets(0, calloutButton.Frame.Width - image.Size.Width, 0, 0);
            calloutButton.TitleEdgeInsets = new UIEdgeInsets(0, 0, 0, image.Size.Width);

			return calloutButton;
		}

		public static UIButton TextIconButton(string iconCharacter, UIColor colour, UIColor selectedColour)
		{
			UIButton button = new UIButton ();
			// Fixed 30 by 50 frame, with the title character rendered in a 20-point icon font.
			button.Frame = new CGRect (0, 0, 30, 50);
			button.Font = UIFontExtensions.GaltatiaIconFont (20);
			button.SetTitle (iconCharacter, UIControlState.Normal);
			button.SetTitleColor (colour, UIControlState.Normal);
			button.SetTitleColor (selectedColour, UIControlState.Highlighted);
            return button;
		}
	}
}
