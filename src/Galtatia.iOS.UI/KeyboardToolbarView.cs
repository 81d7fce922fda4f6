/*
 * Builds a full-width bar of three buttons and installs it as a text field's input accessory view,
 * so it rides above that field's keyboard. The form supplies the Previous and Next handlers, while
 * the bar handles OK itself by resigning the field it was built for.
 */
using System;
using CoreGraphics;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The bar above the keyboard of a form's text field: Previous and Next move between the fields, OK closes
	/// the keyboard.
	/// </summary>
	public class KeyboardToolbarView : UIView
	{
		#region Constants

		const float ToolbarHeight = 44f;
		const float ButtonWidth = 80f;
		const string PreviousTitle = "Previous";

		#endregion

		#region Members

		UITextField textField;

		public UIButton PreviousButton { get; private set; }
		public UIButton NextButton { get; private set; }
		public UIButton DoneButton { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// The frame takes the main screen's width at construction time, and Done's x is derived
		/// from it: on a 375-point screen Done sits at 375 − 80 = 295.
		/// </summary>
		public KeyboardToolbarView(UITextField textField, EventHandler previousPressed, EventHandler nextPressed)
			: base(new CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, ToolbarHeight))
		{
			// Kept so OK can resign this field and close its keyboard.
			this.textField = textField;
			BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			// Previous sits at x 0 and Next right after it at 80, so the two fill the first 160
			// points.
			PreviousButton = CreateButton(PreviousTitle, 0);
			PreviousButton.TouchUpInside += previousPressed;

			NextButton = CreateButton(Galtatia.Common.Resources.CommonResources.Next, ButtonWidth);
			NextButton.TouchUpInside += nextPressed;

			DoneButton = CreateButton(Galtatia.Common.Resources.CommonResources.OK, Frame.Width - ButtonWidth);
			DoneButton.TouchUpInside += HandleDonePressed;

			AddSubview(PreviousButton);
			AddSubview(NextButton);
			AddSubview(DoneButton);
		}

		#endregion

		#region Attaching

		/// <summary>
		/// Puts the toolbar above the keyboard of the text field.
		/// </summary>
		public static void AttachToolbar(UITextField textField, EventHandler previousPressed, EventHandler nextPressed)
		{
			// Each call builds a new toolbar that replaces any accessory view the field already
			// had.
			textField.InputAccessoryView = new KeyboardToolbarView(textField, previousPressed, nextPressed);
		}

		#endregion

		#region Helpers

		private UIButton CreateButton(string title, nfloat x)
		{
			UIButton button = GaltatiaButtonExtensions.GaltatiaTextButton(title, UIFontExtensions.HelveticaNeueMediumFont(16), UIControlContentHorizontalAlignment.Center);
			// Every button is 80 by 44, the full height of the bar.
			button.Frame = new CGRect(x, 0, ButtonWidth, ToolbarHeight);
			return button;
		}

		private void HandleDonePressed(object sender, EventArgs e)
		{
			textField.ResignFirstResponder();
		}

		#endregion
	}
}
