/*
 * Text field base that validates its own content and shows errors by swapping a stretchable border
 * image and floating an ErrorPanelView below itself in the superview. Subclasses override
 * ValidateField, call the base rules first, and set _errorMessage before returning false. Callers
 * then use ShowError, or ShowTemporaryError, which hides the panel when hideTimer fires, and use
 * hideError to clear. setup must run once the field is in a superview, because it creates the
 * border that showing and clearing errors update.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;
using Galtatia.Common.General;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("ValidatedTextField")]
	public class ValidatedTextField : UITextField
	{
		#region Privates
		
		protected ErrorPanelView _error;
		protected string _errorMessage;
		protected UIImageView _border;
		private TaskTimer hideTimer;
		/// <summary>
		/// Set by ShowError and cleared only by hideError; hiding the panel alone, as the timer
		/// does, leaves it true.
		/// </summary>
		public bool HasError;
		#endregion
		
		#region Publics
		/// <summary>
		/// When true, an empty field passes the base check and ValidateEmpty can end subclass
		/// checks early.
		/// </summary>
		public bool CanBeEmpty;
		public string DefaultErrorMessage;
		public float LeftMargin = 10.0f;
		public float RightMargin = 10.0f;
		/// <summary>
		/// When false, ShowError only changes the border and shows no panel.
		/// </summary>
		public bool ShowPanel = true;
		public int MaxLength = 0; // Whether we limit the number of characters to a max value
		
		public string InputFieldErrorImage = "Galtatia.UI/General/general_textbox_error_stretchable.png";
		public string InputFieldImage = "Galtatia.UI/General/general_textbox_stretchable.png";
		#endregion
		
		public ValidatedTextField () : base()
		{
			Initialise();	
		}
		
		public ValidatedTextField (IntPtr handle) : base(handle) => Initialise();
		
		

		#region Properties
		
		/// <summary>
		/// Returns the last message set, not DefaultErrorMessage, and is empty until an error is
		/// set.
		/// </summary>
		public string DefaultError
		{
			get
			{
				return _errorMessage;
			}
		}

        /// <summary>
        /// Text colour follows the enabled state: black when enabled, medium grey when disabled.
        /// </summary>
        public override bool Enabled
        {
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
				
				if (base.Enabled)
					TextColor = UIColor.Black;
				else
					TextColor = UIColorExtensions.GaltatiaMediumGrey();
			}
		}

		#endregion

		#region Private Helpers

		private void Initialise()
		{			
			VerticalAlignment = UIControlContentVerticalAlignment.Center;
			BorderStyle = UITextBorderStyle.None;
			AutocapitalizationType = UITextAutocapitalizationType.None;
			AutocorrectionType = UITextAutocorrectionType.No;
			CanBeEmpty = false;
			
			_error = null;
			_errorMessage = string.Empty;
			
			hideTimer = new TaskTimer(3000);
			hideTimer.TimerEvent += HideErrorPanel;

			Text = "";

			// Builds the text as it would be after the edit, replacing the NSRange in NSString
			// units, and refuses the change when that exceeds MaxLength; e.g. with MaxLength 8 and
			// 8 characters, any insertion is rejected but deletion is allowed.
			ShouldChangeCharacters = (UITextField textField, NSRange range, string replacement) => {

				if(MaxLength > 0)
				{
					var updatedText = (new NSString(Text)).Replace(range, new NSString(replacement)).ToString();
					
					return (updatedText.Length <= MaxLength);
				}
				else
				{
					return true;
				}
			};
		}
		
		private void HideErrorPanel(object sender, EventArgs e)
		{
			hideErrorPanel();
		}
		#endregion

		#region Public Helpers

		/// <summary>
		/// Call only when the field has a superview. The border takes the field's own frame, and
		/// adding it to the field and then inserting it in the superview moves it there, below the
		/// field, lined up in the superview's coordinates.
		/// </summary>
		public virtual void setup()
		{
			Font = UIFontExtensions.HelveticaNeueFont(16.0f);
			TextColor = UIColorExtensions.GaltatiaDarkGrey();
			
			CGRect borderFrame = Frame;
			
			_border = new UIImageView(borderFrame);
			_border.ContentMode = UIViewContentMode.ScaleToFill;
			_border.Image = BackgroundImage(false);
			AddSubview(_border);
			
			Superview.InsertSubviewBelow(_border, this);
		}

		public virtual bool ValidateEmpty()
		{
			return CanBeEmpty && string.IsNullOrEmpty(Text); // False continues, True ends.
		}

		/// <summary>
		/// Empty text fails unless CanBeEmpty is set, with a message built from the placeholder.
		/// Text longer than MaxLength fails when MaxLength is above 0. In both cases _errorMessage
		/// holds the reason.
		/// </summary>
		public virtual bool ValidateField()
		{
			if(!CanBeEmpty)
			{
                if (string.IsNullOrEmpty(Text))
                {
                    _errorMessage = CommonResources.Registration_Please_enter + Placeholder;
					return false;
				}
			}
			
			if(!string.IsNullOrEmpty(Text) && MaxLength > 0 && Text.Length > MaxLength)
			{
                _errorMessage = Placeholder + " is too long";
				return false;
			}
			
			return true;
		}

		public void SetErrorMessage (string errorMessage)
		{
			_errorMessage = errorMessage;
		}
		
		public void ShowError(string errorMessage)
		{
			_errorMessage = errorMessage;
			ShowError();
		}
		
		/// <summary>
		/// An empty argument keeps the message already set, e.g. by a failed ValidateField.
		/// </summary>
		public void ShowTemporaryError(string errorMessage = "")
		{
			if(!string.IsNullOrEmpty(errorMessage))
				_errorMessage = errorMessage;

			ShowError();
			hideTimer.Start();
		}
		
		/// <summary>
		/// Stops any pending hide first so an earlier temporary error cannot hide this one. A panel
		/// is built only when none is shown, so a new message while one is visible keeps the old
		/// text.
		/// </summary>
		public void ShowError()
		{
			hideTimer.Stop();
			
			HasError = true;
			
			if(ShowPanel && _error == null)
			{
				_error = new ErrorPanelView(_errorMessage, (int)Frame.Width);
				_error.Alpha = 0.0f;
				// Centres the panel under the field, overlapping its bottom edge by 12 points;
				// e.g. a 300-wide field at x 10 with a 200-wide panel puts the panel at x 60.
				_error.Frame = new CGRect(Frame.X + (Frame.Width - _error.Frame.Width) / 2, Frame.Y + Frame.Height - 12, _error.Frame.Width, _error.Frame.Height);
				Superview.AddSubview(_error);

				UIView.Animate(0.2, 0.0, UIViewAnimationOptions.CurveEaseInOut,
				() =>
				{
					_error.Alpha = 1.0f;
				}, 
				() =>
				{});
			}

			_border.Image = BackgroundImage(true);
		}

		private UIImage BackgroundImage(bool error)
		{
			var image = error ? UIImage.FromBundle(InputFieldErrorImage) : (!string.IsNullOrEmpty(InputFieldImage)) ? UIImage.FromBundle(InputFieldImage) : null;
			// Only the middle column stretches: left and right insets are half the width each,
			// with top 0 and bottom the full height.
			return image != null ? image.CreateResizableImage(new UIEdgeInsets(0, image.Size.Width * 0.5f, image.Size.Height, image.Size.Width * 0.5f)) : null;
		}

		public void hideError()
		{
			HasError = false;
			_border.Image = BackgroundImage(false);

			if(_error != null)
			{
				hideErrorPanel();
			}
		}
		
		public void hideErrorPanel()
		{
			if(_error != null)
			{
				// Fades out over 0.2 seconds, then removes and clears the panel. The null check in
				// the completion covers a panel already removed by an earlier call.
				UIView.Animate(0.2, 0.0, UIViewAnimationOptions.CurveEaseInOut,
				() =>
				{
					// Animate alpha out
					_error.Alpha = 0.0f;
				}, 
				() =>
				{
					if(_error != null)
					{
						_error.RemoveFromSuperview();
						_error = null;
					}
				});
			}
		}

		#endregion
		
		// Overrides etc.

        public override CGRect TextRect(CGRect forBounds)
        {
            // Text and editing areas start at LeftMargin and lose both margins from their width;
            // e.g. bounds 200 wide give x 10 and width 180.
            CGRect adjustedBounds = forBounds;
          
			adjustedBounds.X = LeftMargin;
			adjustedBounds.Width -= (LeftMargin + RightMargin);
			
            return adjustedBounds;
        }

        public override CGRect EditingRect(CGRect forBounds)
        {
			CGRect adjustedBounds = forBounds;
		
			adjustedBounds.X = LeftMargin;
			adjustedBounds.Width -= (LeftMargin + RightMargin);
			
			return adjustedBounds;
        }
	}
}
