using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Galtatia.Common.Managers
{
	/// <summary>
	/// Reads the app's shipped settings (GrocerySettings.xml beside the app). An environment variable
	/// GROCERY_&lt;Key&gt; overrides a setting.
	/// </summary>
	public class ConfigManager
	{
		#region Constants

		const String SettingsFileName = "GrocerySettings.xml";
		const String EnvironmentPrefix = "GROCERY_";

		#endregion

		#region Fields

		private static ConfigManager instance;
		private static object syncRoot = new Object();

		readonly Dictionary<String, String> customSettings = new Dictionary<String, String>();

		#endregion

		#region Constructor

		private ConfigManager()
		{
			String path = Path.Combine(AppContext.BaseDirectory, SettingsFileName);
			if (File.Exists(path))
			{
				foreach (XElement setting in XDocument.Load(path).Root.Elements("Setting"))
				{
					customSettings[(String)setting.Attribute("Key")] = (String)setting.Attribute("Value");
				}
			}
		}

		public static ConfigManager Instance()
		{
			if (instance == null)
			{
				lock (syncRoot)
				{
					if (instance == null)
					{
						instance = new ConfigManager();
					}
				}
			}
			return instance;
		}

		#endregion

		/// <summary>
		/// The value of the setting, or null when there is none.
		/// </summary>
		public String GetCustomSettingString(String key)
		{
			String value = Environment.GetEnvironmentVariable(EnvironmentPrefix + key);
			if (value != null)
			{
				return value;
			}
			if (customSettings.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}
	}
}
