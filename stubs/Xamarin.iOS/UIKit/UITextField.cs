// Stand-in for iOS: UIKit's text field. Setting Text in code raises nothing (as on iOS); typing
// (InsertText, DeleteBackward) asks ShouldChangeCharacters, changes the text and raises EditingChanged; typing a
// newline is the return key (ShouldReturn). Focus changes ask ShouldBeginEditing and raise the
// EditingDidBegin/EditingDidEnd events.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public delegate bool UITextFieldCondition(UITextField textField);

	public delegate bool UITextFieldChange(UITextField textField, NSRange range, string replacementString);

	[Register("UITextField", true)]
	public class UITextField : UIControl
	{
		#region Constructors

		public UITextField()
		{
			Initialize();
		}

		public UITextField(CGRect frame) : base(frame)
		{
			Initialize();
		}

		public UITextField(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		void Initialize()
		{
			Font = UIFont.SystemFontOfSize(17);
			TextColor = UIColor.Black;
		}

		#endregion

		#region Text

		string text = String.Empty;

		/// <summary>As on iOS, an empty string by default and after setting null.</summary>
		public virtual string Text
		{
			get { return text; }
			set { text = value ?? String.Empty; }
		}

		public virtual string Placeholder { get; set; }

		public virtual UIFont Font { get; set; }

		public virtual UIColor TextColor { get; set; }

		#endregion

		#region Keyboard

		public virtual bool SecureTextEntry { get; set; }

		public virtual UIKeyboardType KeyboardType { get; set; }

		public virtual UIReturnKeyType ReturnKeyType { get; set; }

		public virtual UITextAutocapitalizationType AutocapitalizationType { get; set; }

		public virtual UITextAutocorrectionType AutocorrectionType { get; set; }

		public virtual UIView InputAccessoryView { get; set; }

		#endregion

		#region Decoration

		public virtual UITextBorderStyle BorderStyle { get; set; }

		public virtual UITextFieldViewMode ClearButtonMode { get; set; }

		public virtual UIView RightView { get; set; }

		public virtual UITextFieldViewMode RightViewMode { get; set; }

		/// <summary>
		/// Returns the bounds unchanged in this stub, unlike UIKit, which insets the text area for
		/// the border and for the clear button and overlay views.
		/// </summary>
		public virtual CGRect TextRect(CGRect forBounds)
		{
			return forBounds;
		}

		public virtual CGRect EditingRect(CGRect forBounds)
		{
			return TextRect(forBounds);
		}

		public virtual CGRect RightViewRect(CGRect forBounds)
		{
			CGSize size = RightView == null ? CGSize.Empty : RightView.Frame.Size;
			return new CGRect(forBounds.Width - size.Width, (forBounds.Height - size.Height) / 2, size.Width, size.Height);
		}

		#endregion

		#region Delegate

		public virtual UITextFieldDelegate Delegate { get; set; }

		public UITextFieldCondition ShouldBeginEditing { get; set; }

		public UITextFieldCondition ShouldReturn { get; set; }

		public UITextFieldChange ShouldChangeCharacters { get; set; }

		bool AskBeginEditing()
		{
			if (ShouldBeginEditing != null)
			{
				return ShouldBeginEditing(this);
			}
			return Delegate == null || Delegate.ShouldBeginEditing(this);
		}

		bool AskReturn()
		{
			if (ShouldReturn != null)
			{
				return ShouldReturn(this);
			}
			return Delegate == null || Delegate.ShouldReturn(this);
		}

		bool AskChange(NSRange range, string replacement)
		{
			if (ShouldChangeCharacters != null)
			{
				return ShouldChangeCharacters(this, range, replacement);
			}
			return Delegate == null || Delegate.ShouldChangeCharacters(this, range, replacement);
		}

		#endregion

		#region Editing

		public override bool CanBecomeFirstResponder
		{
			get { return Enabled; }
		}

		public override bool BecomeFirstResponder()
		{
			if (IsFirstResponder)
			{
				return true;
			}
			if (!CanBecomeFirstResponder || !AskBeginEditing() || !base.BecomeFirstResponder())
			{
				return false;
			}
			if (Delegate != null)
			{
				Delegate.EditingStarted(this);
			}
			SendActionForControlEvents(UIControlEvent.EditingDidBegin);
			return true;
		}

		public override bool ResignFirstResponder()
		{
			if (!IsFirstResponder)
			{
				return true;
			}
			base.ResignFirstResponder();
			if (Delegate != null)
			{
				Delegate.EditingEnded(this);
			}
			SendActionForControlEvents(UIControlEvent.EditingDidEnd);
			return true;
		}

		/// <summary>Types the text as the keyboard does (a newline is the return key).</summary>
		public virtual void InsertText(string text)
		{
			string[] parts = text.Split('\n');
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i].Length > 0)
				{
					// Typed text is always appended at the end of the current text in this stub,
					// while UIKit inserts it at the cursor or replaces the selected text.
					ReplaceText(new NSRange((Text ?? String.Empty).Length, 0), parts[i]);
				}
				if (i < parts.Length - 1 && AskReturn())
				{
					SendActionForControlEvents(UIControlEvent.EditingDidEndOnExit);
				}
			}
		}

		void ReplaceText(NSRange range, string replacement)
		{
			if (!AskChange(range, replacement))
			{
				return;
			}
			string current = Text ?? String.Empty;
			Text = current.Remove((int)range.Location, (int)range.Length).Insert((int)range.Location, replacement);
			SendActionForControlEvents(UIControlEvent.EditingChanged);
		}

		#endregion
	}

	[Register("UITextFieldDelegate", true)]
	[Model]
	public class UITextFieldDelegate : NSObject
	{
		public virtual bool ShouldBeginEditing(UITextField textField)
		{
			return true;
		}

		public virtual void EditingStarted(UITextField textField)
		{
		}

		public virtual void EditingEnded(UITextField textField)
		{
		}

		public virtual bool ShouldChangeCharacters(UITextField textField, NSRange range, string replacementString)
		{
			return true;
		}

		public virtual bool ShouldReturn(UITextField textField)
		{
			return true;
		}
	}
}
