/*
 * Formats float prices with the invariant culture, so the decimal point is always "." whatever the
 * device's culture; for example, 1.5 gives "£1.50" and 49.6 without the symbol gives "50".
 */
using System;
using System.Globalization;

namespace Grocery.Common
{
	/// <summary>
	/// Formats prices in pounds.
	/// </summary>
	public static class GroceryFormatter
	{
		static readonly CultureInfo culture = CultureInfo.InvariantCulture;

		/// <summary>"£1.50"</summary>
		public static String FormatCurrency(float value)
		{
			return String.Format(culture, "£{0:0.00}", value);
		}

		/// <summary>"50" for 50.00</summary>
		public static String FormatCurrencyNoSymbolNoDecimals(float value)
		{
			return String.Format(culture, "{0:0}", value);
		}
	}
}
