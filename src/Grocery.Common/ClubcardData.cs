/*
 * Stores one saved Clubcard in the platform's standard user defaults under four keys, and reads
 * each value back as a string. A missing key reads as an empty string. SaveClubcardData writes all
 * four keys and ClearClubcardData removes them, each ending with Synchronize.
 */
using System;
using Foundation;

namespace Grocery.Common
{
	/// <summary>
	/// The Clubcard the customer added to the app, kept in the app's settings: its number and postcode, and the
	/// points and their value last read for it.
	/// </summary>
	public class ClubcardData
	{
		#region Types

		public enum ClubCardType
		{
			Standard,
			Privileged,
			Temporary
		}

		#endregion

		#region Constants

		const string ClubcardPostcodeKey = "ClubcardPostcode";
		const string ClubcardNumberKey = "ClubcardNumber";
		const string ClubcardPointsKey = "ClubcardPoints";
		const string ClubcardValueKey = "ClubcardValue";

		#endregion

		#region Properties

		public String ClubcardPostcode
		{
			get { return ReadSetting(ClubcardPostcodeKey); }
		}

		public String ClubcardNumber
		{
			get { return ReadSetting(ClubcardNumberKey); }
		}

		public String ClubcardPoints
		{
			get { return ReadSetting(ClubcardPointsKey); }
		}

		public String ClubcardValue
		{
			get { return ReadSetting(ClubcardValueKey); }
		}

		//The back end tells no card type: every card is a standard one
		public ClubCardType TypeOfClubCard
		{
			get { return ClubCardType.Standard; }
		}

		public bool IsClubcardDataAvailable
		{
			// Both number and postcode must be non-empty. After ClearClubcardData, ReadSetting
			// returns empty strings, so this gives false.
			get { return ClubcardNumber != String.Empty && ClubcardPostcode != String.Empty; }
		}

		#endregion

		#region Constructor

		public ClubcardData()
		{
		}

		#endregion

		#region Save and clear

		public void SaveClubcardData(string postcode, string clubcardNumber, int clubcardPoints, float value, string customerName)
		{
			NSUserDefaults settings = NSUserDefaults.StandardUserDefaults;
			settings.SetString(postcode ?? String.Empty, ClubcardPostcodeKey);
			settings.SetString(clubcardNumber ?? String.Empty, ClubcardNumberKey);
			// Points are stored as their decimal text, for example 250 becomes "250". The value is
			// stored already formatted by GroceryFormatter.FormatCurrency, so ClubcardValue
			// returns display text, not a number.
			settings.SetString(clubcardPoints.ToString(), ClubcardPointsKey);
			settings.SetString(GroceryFormatter.FormatCurrency(value), ClubcardValueKey);
			// Synchronize asks NSUserDefaults to write the changes to its store at once instead of
			// at its next periodic save.
			settings.Synchronize();
		}

		public void ClearClubcardData()
		{
			NSUserDefaults settings = NSUserDefaults.StandardUserDefaults;
			settings.RemoveObject(ClubcardPostcodeKey);
			settings.RemoveObject(ClubcardNumberKey);
			settings.RemoveObject(ClubcardPointsKey);
			settings.RemoveObject(ClubcardValueKey);
			settings.Synchronize();
		}

		#endregion

		#region Private

		static String ReadSetting(string key)
		{
			// A key that was never set or was removed yields an empty string, so none of the
			// properties returns null.
			return NSUserDefaults.StandardUserDefaults.StringForKey(key) ?? String.Empty;
		}

		#endregion
	}
}
