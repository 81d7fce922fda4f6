// Stand-in for iOS: UIKit's label, image view and activity indicator, keeping their text, images and state.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UILabel", true)]
	public class UILabel : UIView
	{
		string text;
		NSAttributedString attributedText;

		#region Constructors

		public UILabel()
		{
			Initialize();
		}

		public UILabel(CGRect frame) : base(frame)
		{
			Initialize();
		}

		public UILabel(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		void Initialize()
		{
			Lines = 1;
			Enabled = true;
			Font = UIFont.SystemFontOfSize(17);
			TextColor = UIColor.Black;
			UserInteractionEnabled = false;
		}

		#endregion

		#region Text

		public virtual string Text
		{
			get { return text; }
			set
			{
				text = value;
				attributedText = null;
			}
		}

		public virtual NSAttributedString AttributedText
		{
			// A string made from Text has no attributes here, while UIKit's carries the label's
			// font and colour.
			get { return attributedText ?? (text == null ? null : new NSAttributedString(text)); }
			set
			{
				attributedText = value;
				text = value == null ? null : value.Value;
			}
		}

		public virtual UIFont Font { get; set; }

		public virtual UIColor TextColor { get; set; }

		public virtual UIColor HighlightedTextColor { get; set; }

		public virtual UITextAlignment TextAlignment { get; set; }

		public virtual UILineBreakMode LineBreakMode { get; set; }

		public virtual nint Lines { get; set; }

		public virtual bool AdjustsFontSizeToFitWidth { get; set; }

		public virtual UIBaselineAdjustment BaselineAdjustment { get; set; }

		public virtual bool Enabled { get; set; }

		#endregion

		#region Size

		public override CGSize SizeThatFits(CGSize size)
		{
			nfloat width = Lines == 1 ? (nfloat)0 : size.Width;
			// Only the plain text and Font are measured here, so attributes set through
			// AttributedText don't change the size, unlike in UIKit.
			CGSize measured = UIStringDrawing.Measure(text, Font, width);
			if (Lines > 0)
			{
				nfloat lineHeight = Font.LineHeight;
				nfloat max = lineHeight * Lines;
				if (measured.Height > max)
				{
					measured.Height = max;
				}
			}
			return measured;
		}

		#endregion
	}

	[Register("UIImageView", true)]
	public class UIImageView : UIView
	{
		bool animating;

		#region Constructors

		public UIImageView()
		{
		}

		public UIImageView(CGRect frame) : base(frame)
		{
		}

		public UIImageView(IntPtr handle) : base(handle)
		{
		}

		public UIImageView(UIImage image) : base(image == null ? CGRect.Empty : new CGRect(CGPoint.Empty, image.Size))
		{
			Image = image;
		}

		#endregion

		public virtual UIImage Image { get; set; }

		public virtual UIImage[] AnimationImages { get; set; }

		public virtual double AnimationDuration { get; set; }

		public virtual nint AnimationRepeatCount { get; set; }

		public virtual void StartAnimating()
		{
			// Only a flag is set here, so Image is never swapped through AnimationImages as UIKit
			// does.
			animating = AnimationImages != null && AnimationImages.Length > 0;
		}

		public override CGSize SizeThatFits(CGSize size)
		{
			return Image == null ? CGSize.Empty : Image.Size;
		}
	}

	[Register("UIActivityIndicatorView", true)]
	public class UIActivityIndicatorView : UIView
	{
		bool animating;

		public UIActivityIndicatorView()
		{
			HidesWhenStopped = true;
			Hidden = true;
		}

		public UIActivityIndicatorView(IntPtr handle) : base(handle)
		{
			HidesWhenStopped = true;
		}

		public UIActivityIndicatorView(UIActivityIndicatorViewStyle style) : this()
		{
			Frame = new CGRect(0, 0, style == UIActivityIndicatorViewStyle.WhiteLarge ? 37 : 20, style == UIActivityIndicatorViewStyle.WhiteLarge ? 37 : 20);
		}

		public virtual bool HidesWhenStopped { get; set; }

		public virtual bool IsAnimating
		{
			get { return animating; }
		}

		public virtual void StartAnimating()
		{
			animating = true;
			Hidden = false;
		}

		public virtual void StopAnimating()
		{
			animating = false;
			if (HidesWhenStopped)
			{
				Hidden = true;
			}
		}
	}
}
