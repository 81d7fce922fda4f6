using System;
using System.Globalization;

namespace Galtatia.Common.General
{
	/// <summary>
	/// Formats dates and times as the slot and order tiles show them.
	/// </summary>
	public static class Formatter
	{
		static readonly CultureInfo culture = CultureInfo.InvariantCulture;

		/// <summary>"Mon"</summary>
		public static String FormatWeekDay(DateTime date)
		{
			return date.ToString("ddd", culture);
		}

		/// <summary>"5"</summary>
		public static String FormatDay(DateTime date)
		{
			return date.Day.ToString(culture);
		}

		/// <summary>"Jan"</summary>
		public static String FormatMonth(DateTime date)
		{
			return date.ToString("MMM", culture);
		}

		/// <summary>"9:00am"</summary>
		public static String FormatTime(DateTime date)
		{
			return date.ToString("h:mmtt", culture).ToLowerInvariant();
		}
	}
}
