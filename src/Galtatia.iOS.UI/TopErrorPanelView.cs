/*
 * Draws an error panel as a multi-line, centred label inside a red band whose height follows the
 * text. Initialise creates the label on its first call and reuses it afterwards, then sets the
 * text and lays out at once. UpdateMessage only swaps the text and animates the resize, and it
 * uses the label without checking it, so Initialise must run first.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The error panel shown at the top of a screen (loaded from TopErrorPanelView.xib, a plain view): a red band
	/// with the message in white, as tall as the message needs.
	/// </summary>
	[Register("TopErrorPanelView")]
	public class TopErrorPanelView : BaseErrorPanelView
	{
		#region Constants

		const float MinimumHeight = 44f;
		const float HorizontalPadding = 10f;
		const float VerticalPadding = 8f;
		const float MessageFontSize = 14f;
		const double AnimationDuration = 0.3;

		#endregion

		#region Members

		UILabel messageLabel;

		#endregion

		#region Constructor

		public TopErrorPanelView(IntPtr handle) : base(handle)
		{
		}

		#endregion

		#region BaseErrorPanelView

		public override void Initialise(string message)
		{
			BackgroundColor = UIColorExtensions.GaltatiaRed();
			// Clipping keeps the label inside the band while the frame height changes.
			ClipsToBounds = true;

			if (messageLabel == null)
			{
				messageLabel = new UILabel();
				messageLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(MessageFontSize);
				messageLabel.TextColor = UIColorExtensions.TextWhiteColor();
				messageLabel.BackgroundColor = UIColor.Clear;
				messageLabel.TextAlignment = UITextAlignment.Center;
				messageLabel.LineBreakMode = UILineBreakMode.WordWrap;
				// Zero lines lets the label wrap to as many lines as the text needs.
				messageLabel.Lines = 0;
				AddSubview(messageLabel);
			}

			messageLabel.Text = message;
			messageLabel.AccessibilityLabel = message;
			LayoutString(false);
		}

		public override void UpdateMessage(string message)
		{
			messageLabel.Text = message;
			messageLabel.AccessibilityLabel = message;
			LayoutString(true);
		}

		/// <summary>
		/// Sizes the message to the panel's width and the panel to the message's height.
		/// </summary>
		public override void LayoutString(bool animated = false)
		{
			if (messageLabel == null)
			{
				return;
			}

			// Example: a 320-wide panel gives a 300-wide label; a one-line message about 17 high
			// gives 17 + 16 = 33, raised to 44, and the label's y is (44 − 17) / 2 = 13.5.
			nfloat labelWidth = Frame.Width - (2 * HorizontalPadding);
			// Null text is measured as empty, which gives height 0 and so the 44-point minimum.
			string text = messageLabel.Text ?? String.Empty;
			// The 10000 height bound leaves only the width to limit the wrapping.
			CGSize textSize = text.StringSize(messageLabel.Font, new CGSize(labelWidth, 10000), UILineBreakMode.WordWrap);
			nfloat height = textSize.Height + (2 * VerticalPadding);
			if (height < MinimumHeight)
			{
				height = MinimumHeight;
			}

			CGRect labelFrame = new CGRect(HorizontalPadding, (height - textSize.Height) / 2, labelWidth, textSize.Height);
			// Only the height changes; x, y and width are kept, so the panel grows downward from
			// its top edge.
			CGRect panelFrame = new CGRect(Frame.X, Frame.Y, Frame.Width, height);

			if (animated)
			{
				UIView.Animate(AnimationDuration, () =>
				{
					messageLabel.Frame = labelFrame;
					Frame = panelFrame;
				});
			}
			else
			{
				messageLabel.Frame = labelFrame;
				Frame = panelFrame;
			}
		}

		#endregion
	}
}
