/*
 * Checks registration and sign-in fields against fixed patterns. Every check returns false on
 * null. The clubcard and phone checks strip ordinary spaces first, while the email and postcode
 * checks only trim the ends.
 */
using System;
using System.Text.RegularExpressions;

namespace Galtatia.Common.General
{
	/// <summary>
	/// Checks what the user typed in the registration and sign-in forms.
	/// </summary>
	public static class Validator
	{
		static readonly Regex email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		/// <summary>
		/// Case-insensitive; "AB1C 2DE" matches as AB, 1, C, a space, 2, DE.
		/// </summary>
		static readonly Regex postcode = new Regex(@"^[A-Z]{1,2}[0-9][0-9A-Z]?\s*[0-9][A-Z]{2}$", RegexOptions.IgnoreCase);
		static readonly Regex clubcard = new Regex(@"^[0-9]{16,18}$");
		/// <summary>
		/// 07 plus nine digits, 11 in all, or +44 in place of the leading 0.
		/// </summary>
		static readonly Regex mobilePhoneNumber = new Regex(@"^(07[0-9]{9}|\+447[0-9]{9})$");
		/// <summary>
		/// 0 followed by nine or ten digits, or +44 followed by nine or ten.
		/// </summary>
		static readonly Regex phoneNumber = new Regex(@"^(0[0-9]{9,10}|\+44[0-9]{9,10})$");

		public static bool IsEmail(String text)
		{
			return text != null && email.IsMatch(text.Trim());
		}

		public static bool IsPostcode(String text)
		{
			return text != null && postcode.IsMatch(text.Trim());
		}

		public static bool IsClubcard(String text)
		{
			return text != null && clubcard.IsMatch(WithoutSpaces(text));
		}

		public static bool IsMobilePhoneNumber(String text)
		{
			return text != null && mobilePhoneNumber.IsMatch(WithoutSpaces(text));
		}

		public static bool IsPhoneNumber(String text)
		{
			return text != null && phoneNumber.IsMatch(WithoutSpaces(text));
		}

		/// <summary>
		/// Turns a scanned clubcard barcode into the card number: its digits only.
		/// </summary>
		public static void AmendClubcard(ref String barcode)
		{
			if (barcode != null)
			{
				// Drops every non-digit, not only spaces, so "1234-5678" becomes "12345678".
				barcode = Regex.Replace(barcode, "[^0-9]", String.Empty);
			}
		}

		static String WithoutSpaces(String text)
		{
			return text.Replace(" ", String.Empty);
		}
	}
}
