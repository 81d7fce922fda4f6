// Stand-in for iOS: UIKit's button, keeping its titles, colours and images by state; its title label shows the
// title of the current state.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UIButton", true)]
	public class UIButton : UIControl
	{
		readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string>();
		readonly Dictionary<UIControlState, NSAttributedString> attributedTitles = new Dictionary<UIControlState, NSAttributedString>();
		readonly Dictionary<UIControlState, UIColor> titleColors = new Dictionary<UIControlState, UIColor>();
		readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage>();
		readonly Dictionary<UIControlState, UIImage> backgroundImages = new Dictionary<UIControlState, UIImage>();
		UILabel titleLabel;
		UIImageView imageView;

		#region Constructors

		public UIButton()
		{
		}

		public UIButton(CGRect frame) : base(frame)
		{
		}

		public UIButton(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// The type is ignored here, so a System or ContactAdd button gets none of the colours or
		/// images that UIKit gives it.
		/// </summary>
		public UIButton(UIButtonType type)
		{
		}

		#endregion

		#region Per-state values

		static T ForState<T>(Dictionary<UIControlState, T> values, UIControlState state) where T : class
		{
			T value;
			if (values.TryGetValue(state, out value))
			{
				return value;
			}
			return values.TryGetValue(UIControlState.Normal, out value) ? value : null;
		}

		public virtual void SetTitle(string title, UIControlState forState)
		{
			if (title == null)
			{
				titles.Remove(forState);
			}
			else
			{
				titles[forState] = title;
			}
			StateChanged();
		}

		public virtual string Title(UIControlState state)
		{
			return ForState(titles, state);
		}

		public virtual string CurrentTitle
		{
			get { return Title(State); }
		}

		public virtual void SetAttributedTitle(NSAttributedString title, UIControlState state)
		{
			if (title == null)
			{
				attributedTitles.Remove(state);
			}
			else
			{
				attributedTitles[state] = title;
			}
			StateChanged();
		}

		public virtual NSAttributedString GetAttributedTitle(UIControlState state)
		{
			return ForState(attributedTitles, state);
		}

		public virtual NSAttributedString CurrentAttributedTitle
		{
			get { return GetAttributedTitle(State); }
		}

		public virtual void SetTitleColor(UIColor color, UIControlState forState)
		{
			titleColors[forState] = color;
			StateChanged();
		}

		public virtual UIColor TitleColor(UIControlState state)
		{
			return ForState(titleColors, state);
		}

		public virtual UIColor CurrentTitleColor
		{
			get { return TitleColor(State); }
		}

		public virtual void SetImage(UIImage image, UIControlState forState)
		{
			images[forState] = image;
			StateChanged();
		}

		public virtual UIImage ImageForState(UIControlState state)
		{
			return ForState(images, state);
		}

		public virtual UIImage CurrentImage
		{
			get { return ImageForState(State); }
		}

		public virtual void SetBackgroundImage(UIImage image, UIControlState forState)
		{
			// Background images are only stored, and nothing in this stub reads them back or draws
			// them.
			backgroundImages[forState] = image;
		}

		internal override void StateChanged()
		{
			if (titleLabel != null)
			{
				NSAttributedString attributed = CurrentAttributedTitle;
				if (attributed != null)
				{
					titleLabel.AttributedText = attributed;
				}
				else
				{
					titleLabel.Text = CurrentTitle;
				}
				UIColor color = CurrentTitleColor;
				if (color != null)
				{
					titleLabel.TextColor = color;
				}
			}
			if (imageView != null)
			{
				imageView.Image = CurrentImage;
			}
		}

		#endregion

		#region Parts

		public virtual UILabel TitleLabel
		{
			get
			{
				if (titleLabel == null)
				{
					// The label keeps the bounds it had when first read, whereas UIKit lays the
					// label out again, using the edge insets, each time the button is laid out.
					titleLabel = new UILabel(Bounds);
					AddSubview(titleLabel);
					StateChanged();
				}
				return titleLabel;
			}
		}

		public virtual UIFont Font
		{
			get { return TitleLabel.Font; }
			set { TitleLabel.Font = value; }
		}

		public virtual UIEdgeInsets ContentEdgeInsets { get; set; }

		public virtual UIEdgeInsets TitleEdgeInsets { get; set; }

		public virtual UIEdgeInsets ImageEdgeInsets { get; set; }

		public override CGSize SizeThatFits(CGSize size)
		{
			CGSize text = UIStringDrawing.StringSize(CurrentTitle ?? String.Empty, Font);
			CGSize image = CurrentImage == null ? CGSize.Empty : CurrentImage.Size;
			return new CGSize(text.Width + image.Width + ContentEdgeInsets.Left + ContentEdgeInsets.Right,
				(nfloat)Math.Max((double)text.Height, (double)image.Height) + ContentEdgeInsets.Top + ContentEdgeInsets.Bottom);
		}

		#endregion
	}
}
