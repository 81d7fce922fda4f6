using System;
using System.Collections.Generic;
using System.Globalization;

namespace Grocery.Common
{
    //Controller to handle all the language manupulation needed
    public interface ILanguageController
    {
        //Initialise the controller
        void Initialise();

        /// <summary>
        /// Only a yes/no answer; Languages() gives the list itself.
        /// </summary>
        bool MultipleLanguagesAvailable();

        //Return the culture for the currency after the appropriarte code has been performed 
        CultureInfo GetCurrencyCulture();

        //Returns the UTCOffset from the server
        int UTCOffset();
        /// <summary>
        /// Unlike the bare int from UTCOffset(), a TimeZoneInfo carries the zone's own rules, such
        /// as daylight-saving changes.
        /// </summary>
        TimeZoneInfo GetTimeZoneInfo();

        //Returns the list of laguages
        List<Language> Languages();

        //Returns the selected laguage culture
        CultureInfo GetSelectedLanguageCulture();

        //Return the maximum currency value
        float CurrencyMaximum();

        //Changed the choose language
        void SetSelectedLanguageCulture(CultureInfo selectedLanguageCulture);

        //Set the selected language from the stored settings
        void SetSelectedLanguage(string language);

        //Return the language to switch to using the app option
        Language LanguageToSwitch();

        //Return the other supported language that is not the selected language
        Language OtherLanguage();

        //Return the default language
        Language DefaultLanguage();
    }
}
