using System;
using System.Text.RegularExpressions;

namespace Galtatia.Common.Barcode
{
	/// <summary>
	/// Barcode helpers for the Clubcard.
	/// </summary>
	public static class BaseBarcode
	{
		/// <summary>
		/// The Clubcard number as its barcode holds it: its digits only (what a scan of the card gives back,
		/// see Validator.AmendClubcard).
		/// </summary>
		public static string GetMachineReadableClubCardNumber(string clubcardNumber)
		{
			if (clubcardNumber == null)
			{
				return String.Empty;
			}
			return Regex.Replace(clubcardNumber, "[^0-9]", String.Empty);
		}
	}
}
