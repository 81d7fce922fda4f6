// Stand-in for iOS: UIKit's colours (red, green, blue and alpha, 0 to 1) and fonts (name and point size).
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Register("UIColor", true)]
	public class UIColor : NSObject
	{
		readonly nfloat red;
		readonly nfloat green;
		readonly nfloat blue;
		readonly nfloat alpha;

		#region Constructors

		public UIColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			this.red = red;
			this.green = green;
			this.blue = blue;
			this.alpha = alpha;
		}

		public UIColor(UIImage patternImage) : this(0, 0, 0, 1)
		{
			PatternImage = patternImage;
		}

		#endregion

		#region Factories

		public static UIColor FromRGB(nfloat red, nfloat green, nfloat blue)
		{
			return new UIColor(red, green, blue, 1);
		}

		public static UIColor FromPatternImage(UIImage image)
		{
			return new UIColor(image);
		}

		#endregion

		#region Named colours

		public static UIColor Black { get { return new UIColor(0, 0, 0, 1); } }
		public static UIColor White { get { return new UIColor(1, 1, 1, 1); } }
		public static UIColor Clear { get { return new UIColor(0, 0, 0, 0); } }
		public static UIColor Red { get { return new UIColor(1, 0, 0, 1); } }
		public static UIColor Cyan { get { return new UIColor(0, 1, 1, 1); } }
		public static UIColor Gray { get { return new UIColor(0.5f, 0.5f, 0.5f, 1); } }
		public static UIColor LightGray { get { return new UIColor(2 / 3f, 2 / 3f, 2 / 3f, 1); } }
		public static UIColor DarkGray { get { return new UIColor(1 / 3f, 1 / 3f, 1 / 3f, 1); } }

		#endregion

		#region Components

		public UIImage PatternImage { get; private set; }

		public virtual CGColor CGColor
		{
			// A pattern colour gives opaque black here, while UIKit's CGColor draws the pattern.
			get { return new CGColor(red, green, blue, alpha); }
		}

		public override bool Equals(object obj)
		{
			UIColor other = obj as UIColor;
			return other != null && other.red == red && other.green == green && other.blue == blue && other.alpha == alpha
				&& ReferenceEquals(other.PatternImage, PatternImage);
		}

		public override int GetHashCode()
		{
			return red.GetHashCode() ^ green.GetHashCode() ^ blue.GetHashCode() ^ alpha.GetHashCode();
		}

		public override string ToString()
		{
			return String.Format("UIColor({0}, {1}, {2}, {3})", red, green, blue, alpha);
		}

		#endregion
	}

	[Register("UIFont", true)]
	public class UIFont : NSObject
	{
		const string SystemFontName = ".SFUIText-Regular";
		const string BoldSystemFontName = ".SFUIText-Semibold";
		UIFont(string name, nfloat size)
		{
			Name = name;
			PointSize = size;
		}

		#region Factories

		/// <summary>The font of that name and size (every name is known here).</summary>
		public static UIFont FromName(string name, nfloat size)
		{
			return new UIFont(name, size);
		}

		public static UIFont SystemFontOfSize(nfloat size)
		{
			return new UIFont(SystemFontName, size);
		}

		public static UIFont BoldSystemFontOfSize(nfloat size)
		{
			return new UIFont(BoldSystemFontName, size);
		}

		#endregion

		#region Metrics

		public virtual string Name { get; private set; }

		public virtual string FamilyName
		{
			get
			{
				int dash = Name.IndexOf('-');
				// The family is cut from the name at its first dash here ("Foo-Bold" gives "Foo"),
				// while UIKit reads the family from the font itself.
				return dash > 0 ? Name.Substring(0, dash) : Name;
			}
		}

		public virtual nfloat PointSize { get; private set; }

		public virtual nfloat LineHeight
		{
			// Fixed at 1.2 times the point size here (17 gives 20.4), while UIKit takes the line
			// height from the font's own metrics.
			get { return PointSize * 1.2f; }
		}

		#endregion

		public override bool Equals(object obj)
		{
			UIFont other = obj as UIFont;
			return other != null && other.Name == Name && other.PointSize == PointSize;
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode() ^ PointSize.GetHashCode();
		}

		public override string ToString()
		{
			return String.Format("{0} {1}", Name, PointSize);
		}
	}
}
