// Stand-in for iOS: Foundation's attributed strings, keeping the text and its attribute runs (no drawing).
using System;
using System.Collections.Generic;
using System.Text;
using CoreGraphics;
using CoreText;
using UIKit;

namespace Foundation
{
	public class NSAttributedString : NSObject
	{
		#region Attribute runs

		/// <summary>One run of attributes over a range of the text: the attributes object as given
		/// (UIStringAttributes or CTStringAttributes; none for the font-and-colour constructor) and the
		/// size of the font it names, if any.</summary>
		internal class AttributeRun
		{
			public NSRange Range;
			public object Attributes;
			public nfloat FontSize;
		}

		#endregion

		internal StringBuilder text = new StringBuilder();
		internal List<AttributeRun> runs = new List<AttributeRun>();

		#region Constructors

		public NSAttributedString(string str)
		{
			text.Append(str);
		}

		public NSAttributedString(string str, UIStringAttributes attributes)
		{
			text.Append(str);
			AddRun(attributes, new NSRange(0, text.Length));
		}

		public NSAttributedString(string str, CTStringAttributes attributes)
		{
			text.Append(str);
			AddRun(attributes, new NSRange(0, text.Length));
		}

		public NSAttributedString(string str, UIFont font = null, UIColor foregroundColor = null, UIColor backgroundColor = null,
			UIColor strokeColor = null, NSParagraphStyle paragraphStyle = null, NSLigatureType ligatures = NSLigatureType.Default,
			float kerning = 0, NSUnderlineStyle underlineStyle = NSUnderlineStyle.None, NSShadow shadow = null,
			float strokeWidth = 0, NSUnderlineStyle strikethroughStyle = NSUnderlineStyle.None)
		{
			text.Append(str);
			// Only the font's size is kept from these arguments: colours, paragraph style,
			// kerning, underline, shadow and the rest are dropped, whereas iOS stores each as an
			// attribute of the string.
			AttributeRun run = new AttributeRun();
			run.Range = new NSRange(0, text.Length);
			run.FontSize = font == null ? (nfloat)0 : font.PointSize;
			runs.Add(run);
		}

		#endregion

		#region Properties

		public string Value
		{
			get { return text.ToString(); }
		}

		public nint Length
		{
			get { return text.Length; }
		}

		#endregion

		internal void AddRun(object attributes, NSRange range)
		{
			AttributeRun run = new AttributeRun();
			run.Range = range;
			run.Attributes = attributes;
			UIStringAttributes ui = attributes as UIStringAttributes;
			CTStringAttributes ct = attributes as CTStringAttributes;
			if (ui != null && ui.Font != null)
			{
				run.FontSize = ui.Font.PointSize;
			}
			else if (ct != null && ct.Font != null)
			{
				run.FontSize = ct.Font.Size;
			}
			runs.Add(run);
		}

		/// <summary>The largest font size named over the text (the rough measure uses it for every character).</summary>
		internal nfloat LargestFontSize()
		{
			nfloat size = 0;
			foreach (AttributeRun run in runs)
			{
				if (run.FontSize > size)
				{
					size = run.FontSize;
				}
			}
			return size > 0 ? size : (nfloat)TextMeasure.DefaultFontSize;
		}

		public CGRect GetBoundingRect(CGSize size, NSStringDrawingOptions options, NSStringDrawingContext context)
		{
			// The options and context are ignored and one font size is used for every character,
			// so this is a rough size from TextMeasure, not the size iOS would lay out.
			CGSize measured = TextMeasure.Measure(Value, LargestFontSize(), size.Width);
			return new CGRect(CGPoint.Empty, measured);
		}

		public override string ToString()
		{
			return Value;
		}
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		#region Constructors

		public NSMutableAttributedString(string str) : base(str)
		{
		}

		public NSMutableAttributedString(string str, UIStringAttributes attributes) : base(str, attributes)
		{
		}

		public NSMutableAttributedString(string str, CTStringAttributes attributes) : base(str, attributes)
		{
		}

		public NSMutableAttributedString(string str, UIFont font = null, UIColor foregroundColor = null, UIColor backgroundColor = null,
			UIColor strokeColor = null, NSParagraphStyle paragraphStyle = null, NSLigatureType ligatures = NSLigatureType.Default,
			float kerning = 0, NSUnderlineStyle underlineStyle = NSUnderlineStyle.None, NSShadow shadow = null,
			float strokeWidth = 0, NSUnderlineStyle strikethroughStyle = NSUnderlineStyle.None)
			: base(str, font, foregroundColor, backgroundColor, strokeColor, paragraphStyle, ligatures, kerning, underlineStyle, shadow, strokeWidth, strikethroughStyle)
		{
		}

		#endregion

		public void AddAttributes(UIStringAttributes attrs, NSRange range)
		{
			// The range is not checked here, so a run past the end of the text is just stored; iOS
			// raises an exception when the range runs beyond the end.
			AddRun(attrs, range);
		}

		public void Append(NSAttributedString attrString)
		{
			nint offset = text.Length;
			text.Append(attrString.Value);
			foreach (AttributeRun run in attrString.runs)
			{
				AttributeRun copy = new AttributeRun();
				copy.Range = new NSRange(run.Range.Location + offset, run.Range.Length);
				copy.Attributes = run.Attributes;
				copy.FontSize = run.FontSize;
				runs.Add(copy);
			}
		}
	}
}
