using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Dresses image views as parts of the app's forms.
	/// </summary>
	public static class UIImageViewExtensions
	{
		private const string FormBackgroundImage = "Galtatia.UI/General/general_textbox_stretchable.png";

		/// <summary>
		/// Gives the image view the stretched text box background of the form fields (as ValidatedTextField draws
		/// its border), so a read-only row looks like the fields around it.
		/// </summary>
		public static void AddFormBackground(this UIImageView imageView)
		{
			UIImage image = UIImage.FromBundle(FormBackgroundImage);
			imageView.Image = image.CreateResizableImage(new UIEdgeInsets(0, image.Size.Width * 0.5f, image.Size.Height, image.Size.Width * 0.5f));
		}
	}
}
