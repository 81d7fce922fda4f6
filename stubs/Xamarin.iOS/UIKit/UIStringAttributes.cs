// Stand-in for iOS: UIKit's text attributes (string attributes, paragraph style, shadow, the older text attributes)
// and the string drawing calls, which measure text roughly: width = characters * font size * 0.5,
// height = lines * font size * 1.2.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIStringAttributes
	{
		public UIStringAttributes()
		{
		}

		public UIFont Font { get; set; }

		public UIColor ForegroundColor { get; set; }

		public NSParagraphStyle ParagraphStyle { get; set; }

		public NSShadow Shadow { get; set; }
	}

	[Register("NSParagraphStyle", true)]
	public class NSParagraphStyle : NSObject
	{
		public NSParagraphStyle()
		{
		}

		public virtual nfloat LineSpacing { get; set; }

		public virtual UITextAlignment Alignment { get; set; }

		public virtual UILineBreakMode LineBreakMode { get; set; }

		public virtual nfloat MaximumLineHeight { get; set; }
	}

	[Register("NSMutableParagraphStyle", true)]
	public class NSMutableParagraphStyle : NSParagraphStyle
	{
		public NSMutableParagraphStyle()
		{
		}
	}

	[Register("NSShadow", true)]
	public class NSShadow : NSObject
	{
		public NSShadow()
		{
		}

		public virtual NSObject ShadowColor { get; set; }

		public virtual CGSize ShadowOffset { get; set; }
	}

	[Register("NSStringDrawingContext", true)]
	public class NSStringDrawingContext : NSObject
	{
	}

	public class UITextAttributes
	{
		public UITextAttributes()
		{
		}

		public UIFont Font { get; set; }

		public UIColor TextColor { get; set; }

		public UIColor TextShadowColor { get; set; }

		public UIOffset TextShadowOffset { get; set; }
	}

	public static class UIStringDrawing
	{
		internal static CGSize Measure(string text, UIFont font, nfloat width)
		{
			// Line-break mode, paragraph style and drawing options never reach this measurement,
			// while UIKit measures with the font's metrics and those settings.
			return TextMeasure.Measure(text, font == null ? (nfloat)TextMeasure.DefaultFontSize : font.PointSize, width);
		}

		#region On string

		public static CGSize StringSize(this string str, UIFont font)
		{
			return Measure(str, font, 0);
		}

		public static CGSize StringSize(this string str, UIFont font, nfloat forWidth, UILineBreakMode breakMode)
		{
			return Measure(str, font, forWidth);
		}

		public static CGSize StringSize(this string str, UIFont font, CGSize constrainedToSize, UILineBreakMode lineBreakMode)
		{
			// Only the width of the constraint is passed on, so the height can exceed
			// constrainedToSize.Height, which UIKit's result never does.
			return Measure(str, font, constrainedToSize.Width);
		}

		#endregion

		#region On NSString

		public static CGSize StringSize(this NSString str, UIFont font)
		{
			return Measure(str, font, 0);
		}

		public static CGSize GetSizeUsingAttributes(this NSString str, UIStringAttributes attributes)
		{
			return Measure(str, attributes == null ? null : attributes.Font, 0);
		}

		public static CGRect GetBoundingRect(this NSString str, CGSize size, NSStringDrawingOptions options, UIStringAttributes attributes, NSStringDrawingContext context)
		{
			return new CGRect(CGPoint.Empty, Measure(str, attributes == null ? null : attributes.Font, size.Width));
		}

		#endregion
	}

	public struct UIEdgeInsets : IEquatable<UIEdgeInsets>
	{
		public nfloat Top;
		public nfloat Left;
		public nfloat Bottom;
		public nfloat Right;

		public UIEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

		public bool Equals(UIEdgeInsets other) { return Top == other.Top && Left == other.Left && Bottom == other.Bottom && Right == other.Right; }
		public override bool Equals(object obj) { return obj is UIEdgeInsets && Equals((UIEdgeInsets)obj); }
		public override int GetHashCode() { return Top.GetHashCode() ^ Left.GetHashCode() ^ Bottom.GetHashCode() ^ Right.GetHashCode(); }
		public override string ToString() { return String.Format("{{{0}, {1}, {2}, {3}}}", Top, Left, Bottom, Right); }
	}

	public struct UIOffset : IEquatable<UIOffset>
	{
		public nfloat Horizontal;
		public nfloat Vertical;

		public UIOffset(nfloat horizontal, nfloat vertical)
		{
			Horizontal = horizontal;
			Vertical = vertical;
		}

		public bool Equals(UIOffset other) { return Horizontal == other.Horizontal && Vertical == other.Vertical; }
		public override bool Equals(object obj) { return obj is UIOffset && Equals((UIOffset)obj); }
		public override int GetHashCode() { return Horizontal.GetHashCode() ^ Vertical.GetHashCode(); }
	}

	public static class UIKeyboard
	{
		public static NSString DidShowNotification { get { return new NSString("UIKeyboardDidShowNotification"); } }
		public static NSString WillHideNotification { get { return new NSString("UIKeyboardWillHideNotification"); } }
	}
}
