/*
 * Stores and reads app settings in the standard NSUserDefaults, calling Synchronize after each
 * write or removal. Booleans are stored natively and strings as given. Any other object is stored
 * as its JSON text, which GetSetting returns as a string for the caller to deserialise.
 */
using Galtatia.Common.PlatformServices;
using Foundation;
using Newtonsoft.Json;

namespace Core.Support.iOS
{
	public class SettingsService : ISettingsService
	{
		public SettingsService()
		{

		}

		public void SetSetting(string settingName, bool settingValue)
		{
			NSUserDefaults.StandardUserDefaults.SetBool (settingValue, settingName);
			NSUserDefaults.StandardUserDefaults.Synchronize ();
		}

		public void SetSetting(string settingName, object settingValue)
		{
			string serData = JsonConvert.SerializeObject (settingValue);
			NSUserDefaults.StandardUserDefaults.SetString (serData, settingName);
			NSUserDefaults.StandardUserDefaults.Synchronize ();
		}

		public void SetStringSetting(string settingName, string settingValue)
		{
			if (!string.IsNullOrEmpty (settingName))
			{
				NSUserDefaults.StandardUserDefaults.SetString (settingValue, settingName);
				NSUserDefaults.StandardUserDefaults.Synchronize ();
			}
		}

		public bool GetBoolSetting(string settingName)
		{
			// A missing key reads as false, so absence and a stored false cannot be told apart.
			return NSUserDefaults.StandardUserDefaults.BoolForKey (settingName);
		}

		public string GetSetting(string settingName)
		{
			string retVal = NSUserDefaults.StandardUserDefaults.StringForKey (settingName);

			if (retVal != null)
			{
				return retVal;
			}

			return null;
		}

		public string GetStringSetting(string settingName)
		{
			string retVal = NSUserDefaults.StandardUserDefaults.StringForKey (settingName);

			// Unlike GetSetting, which returns null for a missing key, both a missing value and an
			// empty one become string.Empty here.
			if (!string.IsNullOrEmpty (retVal))
			{
				return retVal;
			}

			return string.Empty;
		}

		public void RemoveStringSetting(string settingName)
		{
			NSUserDefaults.StandardUserDefaults.RemoveObject (settingName);
			NSUserDefaults.StandardUserDefaults.Synchronize ();
		}
	}
}
