// Stand-in for iOS: CoreText's font and string attributes (name and size kept; no glyphs).
using System;
using CoreGraphics;

namespace CoreText
{
	public class CTFont : IDisposable
	{
		public CTFont(string name, nfloat size)
		{
			// The name is kept as asked, unlike CoreText, which falls back to another font for an
			// unknown name and reports that font's name.
			PostScriptName = name;
			Size = size;
		}

		public string PostScriptName { get; private set; }
		public nfloat Size { get; private set; }

		public void Dispose()
		{
		}
	}

	public class CTStringAttributes
	{
		public CTFont Font { get; set; }
		public CGColor ForegroundColor { get; set; }
	}
}
