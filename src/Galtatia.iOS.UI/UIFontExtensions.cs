/*
 * Resolves every font by name through one helper, FontNamed, which falls back to the system font,
 * bold or regular to match, when UIFont.FromName returns null, as it does for a font the device
 * neither has nor bundles. The callout and menu fonts are HelveticaNeue-Medium at fixed sizes.
 */
using System;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The fonts of the app: the Galtatia brand fonts and Helvetica / Helvetica Neue, each falling back to the
	/// system font where the device lacks it.
	/// </summary>
	public class UIFontExtensions
	{
		#region Constants

		const string GaltatiaRegularFontName = "GaltatiaModern-Regular";
		const string GaltatiaBoldFontName = "GaltatiaModern-Bold";
		const string GaltatiaIconFontName = "GaltatiaIcons";
		const string HelveticaFontName = "Helvetica";
		const string HelveticaBoldFontName = "Helvetica-Bold";
		const string HelveticaNeueFontName = "HelveticaNeue";
		const string HelveticaNeueBoldFontName = "HelveticaNeue-Bold";
		const string HelveticaNeueLightFontName = "HelveticaNeue-Light";
		const string HelveticaNeueMediumFontName = "HelveticaNeue-Medium";

		/// <summary>
		/// Fixed point sizes for GaltatiaCalloutFont and GaltatiaMenuFont.
		/// </summary>
		const float CalloutFontSize = 14f;
		const float MenuFontSize = 16f;

		#endregion

		public UIFontExtensions()
		{
		}

		#region Galtatia fonts

		public static UIFont GaltatiaFont(float size)
		{
			return FontNamed(GaltatiaRegularFontName, size, false);
		}

		public static UIFont GaltatiaBoldFont(float size)
		{
			return FontNamed(GaltatiaBoldFontName, size, true);
		}

		public static UIFont GaltatiaIconFont(float size)
		{
			return FontNamed(GaltatiaIconFontName, size, false);
		}

		public static UIFont GaltatiaCalloutFont()
		{
			return HelveticaNeueMediumFont(CalloutFontSize);
		}

		public static UIFont GaltatiaMenuFont()
		{
			return HelveticaNeueMediumFont(MenuFontSize);
		}

		#endregion

		#region Helvetica

		public static UIFont HelveticaFont(float size)
		{
			return FontNamed(HelveticaFontName, size, false);
		}

		public static UIFont HelveticaBoldFont(float size)
		{
			// The bold flag only matters for the fallback; a named bold face is already bold.
			return FontNamed(HelveticaBoldFontName, size, true);
		}

		public static UIFont HelveticaNeueFont(float size)
		{
			return FontNamed(HelveticaNeueFontName, size, false);
		}

		/// <summary>
		/// Asks for the same name as HelveticaNeueFont, so both return the same face.
		/// </summary>
		public static UIFont HelveticaNeueRegularFont(float size)
		{
			return FontNamed(HelveticaNeueFontName, size, false);
		}

		public static UIFont HelveticaNeueBoldFont(float size)
		{
			return FontNamed(HelveticaNeueBoldFontName, size, true);
		}

		public static UIFont HelveticaNeueMediumFont(float size)
		{
			return FontNamed(HelveticaNeueMediumFontName, size, false);
		}

		public static UIFont HelveticaNeueLight(float size)
		{
			return FontNamed(HelveticaNeueLightFontName, size, false);
		}

		#endregion

		#region Helpers

		private static UIFont FontNamed(string name, float size, bool bold)
		{
			// Returns null when no font has this name.
			UIFont font = UIFont.FromName(name, size);
			if (font == null)
			{
				// The bold flag is read only here; when the named font loads, its weight comes
				// from the name alone.
				font = bold ? UIFont.BoldSystemFontOfSize(size) : UIFont.SystemFontOfSize(size);
			}
			return font;
		}

		#endregion
	}
}
