/*
 * Builds the list of languages from the shipped settings, then applies the stored choice or,
 * failing that, the first language. Applying a culture sets the culture of both resource classes
 * and the default UI culture for threads. Choosing a language also writes its culture name to the
 * user defaults. Initialise must run before the other calls, since they read the list or the
 * selected culture it sets. Currency culture, time zone and currency maximum are fixed values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Foundation;
using Galtatia.Common.Managers;
using Galtatia.Common.Resources;
using Grocery.Resources;

namespace Grocery.Common
{
	/// <summary>
	/// The language choice. The languages come from the shipped settings ("Languages": culture names, the first is the
	/// default; "LanguageName-{culture}": the name shown for each); the chosen one is kept in the user defaults and,
	/// when set, becomes the culture the resource strings are read in.
	/// </summary>
	public class LanguageController : ILanguageController
	{
		#region Private constants

		private const string LanguagesKey = "Languages";
		private const string LanguageNameFormat = "LanguageName-{0}";
		private const string SelectedLanguageKey = "SelectedLanguage";
		private const string CurrencyCultureName = "en-GB";
		private const string TimeZoneId = "Europe/London";
		private const float MaximumCurrency = 999f;

		#endregion

		#region Private fields

		private List<Language> languages;
		private CultureInfo selectedLanguageCulture;

		#endregion

		#region ILanguageController

		public void Initialise()
		{
			languages = new List<Language>();

			// Each comma-separated entry becomes one language after trimming its spaces; Split
			// always yields at least one entry, so the list is never empty after this.
			string[] cultureNames = ConfigManager.Instance().GetCustomSettingString(LanguagesKey).Split(',');
			foreach (string name in cultureNames)
			{
				string cultureName = name.Trim();
				string displayName = ConfigManager.Instance().GetCustomSettingString(String.Format(LanguageNameFormat, cultureName));
				languages.Add(new Language(cultureName, displayName));
			}

			// Nothing is stored on first run, so the first listed language is used and is not
			// written to the defaults until one is chosen.
			string storedLanguage = NSUserDefaults.StandardUserDefaults.StringForKey(SelectedLanguageKey);
			if (String.IsNullOrEmpty(storedLanguage))
			{
				storedLanguage = DefaultLanguage().CultureName;
			}

			ApplyCulture(new CultureInfo(storedLanguage));
		}

		public bool MultipleLanguagesAvailable()
		{
			return languages.Count > 1;
		}

		public CultureInfo GetCurrencyCulture()
		{
			return CultureInfo.GetCultureInfo(CurrencyCultureName);
		}

		public int UTCOffset()
		{
			// The cast truncates to whole hours; for London this gives 0 in winter and 1 in
			// summer.
			return (int)GetTimeZoneInfo().GetUtcOffset(DateTime.UtcNow).TotalHours;
		}

		public TimeZoneInfo GetTimeZoneInfo()
		{
			return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
		}

		public List<Language> Languages()
		{
			return languages;
		}

		public CultureInfo GetSelectedLanguageCulture()
		{
			return selectedLanguageCulture;
		}

		public float CurrencyMaximum()
		{
			return MaximumCurrency;
		}

		public void SetSelectedLanguageCulture(CultureInfo selectedLanguageCulture)
		{
			ApplyCulture(selectedLanguageCulture);

			// The choice is saved after it is applied, and Synchronize writes the defaults out.
			NSUserDefaults.StandardUserDefaults.SetString(selectedLanguageCulture.Name, SelectedLanguageKey);
			NSUserDefaults.StandardUserDefaults.Synchronize();
		}

		public void SetSelectedLanguage(string language)
		{
			SetSelectedLanguageCulture(new CultureInfo(language));
		}

		public Language LanguageToSwitch()
		{
			return OtherLanguage();
		}

		public Language OtherLanguage()
		{
			// Returns the first language whose culture name differs from the current one, or null
			// when every listed language matches it; with two languages, this is the one not
			// selected.
			return languages.Find(delegate(Language language) { return language.CultureName != selectedLanguageCulture.Name; });
		}

		public Language DefaultLanguage()
		{
			return languages[0];
		}

		#endregion

		#region Private methods

		private void ApplyCulture(CultureInfo culture)
		{
			selectedLanguageCulture = culture;

			GroceryResources.Culture = culture;
			CommonResources.Culture = culture;
			// Resource strings read after this, and threads that set no culture of their own, use
			// the chosen culture.
			CultureInfo.DefaultThreadCurrentUICulture = culture;
		}

		#endregion
	}
}
