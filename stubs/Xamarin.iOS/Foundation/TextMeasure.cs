// Stand-in for iOS: rough text measuring used by the string sizing calls (no fonts are read: width is
// characters * size * 0.5, height is lines * size * 1.2, lines wrapped at the given width).
using System;
using CoreGraphics;

namespace Foundation
{
	internal static class TextMeasure
	{
		public const double DefaultFontSize = 12;

		public static CGSize Measure(string text, nfloat fontSize, nfloat maxWidth)
		{
			if (String.IsNullOrEmpty(text))
			{
				return new CGSize(0, 0);
			}
			double size = fontSize > 0 ? (double)fontSize : DefaultFontSize;
			double limit = maxWidth > 0 ? (double)maxWidth : double.MaxValue;
			double width = 0;
			int lines = 0;
			foreach (string line in text.Split('\n'))
			{
				double lineWidth = line.Length * size * 0.5;
				int count = lineWidth > limit ? (int)Math.Ceiling(lineWidth / limit) : 1;
				lines += count;
				width = Math.Max(width, Math.Min(lineWidth, limit));
			}
			return new CGSize(Math.Ceiling(width), Math.Ceiling(lines * size * 1.2));
		}
	}
}
