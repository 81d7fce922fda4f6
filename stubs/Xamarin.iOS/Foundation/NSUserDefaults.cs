// Stand-in for iOS: the app's user defaults, kept in a JSON file in the app's home folder
// ($GROCERY_HOME, else ~/.grocery): <home>/NSUserDefaults.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Foundation
{
	public class NSUserDefaults : NSObject
	{
		static readonly object sync = new object();
		static NSUserDefaults standard;

		readonly string path;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		NSUserDefaults(string path)
		{
			this.path = path;
			Load();
		}

		#region Home folder

		/// <summary>The app's home folder: $GROCERY_HOME when set, else .grocery in the user's home.</summary>
		internal static string HomeFolder
		{
			get
			{
				string home = Environment.GetEnvironmentVariable("GROCERY_HOME");
				if (String.IsNullOrEmpty(home))
				{
					string user = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					if (String.IsNullOrEmpty(user))
					{
						user = Environment.GetEnvironmentVariable("HOME") ?? ".";
					}
					home = Path.Combine(user, ".grocery");
				}
				return home;
			}
		}

		#endregion

		/// <summary>The defaults of the app's home folder (read again when GROCERY_HOME names another folder).</summary>
		public static NSUserDefaults StandardUserDefaults
		{
			get
			{
				string file = Path.Combine(HomeFolder, "NSUserDefaults.json");
				lock (sync)
				{
					// Foundation keeps one shared instance, but this stub makes a new one, read
					// again from disk, whenever the file path under the home folder changes.
					if (standard == null || standard.path != file)
					{
						standard = new NSUserDefaults(file);
					}
					return standard;
				}
			}
		}

		#region Reading

		public string StringForKey(string defaultName)
		{
			object value = Get(defaultName);
			if (value == null)
			{
				return null;
			}
			return value is string ? (string)value : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public bool BoolForKey(string defaultName)
		{
			object value = Get(defaultName);
			if (value is bool)
			{
				return (bool)value;
			}
			if (value is double)
			{
				return (double)value != 0;
			}
			string text = value as string;
			return text != null && (text == "1" || String.Equals(text, "YES", StringComparison.OrdinalIgnoreCase) || String.Equals(text, "true", StringComparison.OrdinalIgnoreCase));
		}

		public nint IntForKey(string defaultName)
		{
			return (nint)(long)DoubleForKey(defaultName);
		}

		public double DoubleForKey(string defaultName)
		{
			object value = Get(defaultName);
			if (value is double)
			{
				return (double)value;
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}
			double result;
			string text = value as string;
			return text != null && Double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		#endregion

		#region Writing

		public void SetString(string value, string defaultName)
		{
			Set(defaultName, value);
		}

		public void SetBool(bool value, string defaultName)
		{
			Set(defaultName, value);
		}

		public void SetInt(nint value, string defaultName)
		{
			Set(defaultName, (double)(long)value);
		}

		public void RemoveObject(string defaultName)
		{
			lock (sync)
			{
				values.Remove(defaultName);
				Save();
			}
		}

		/// <summary>Writes the values to the file.</summary>
		public bool Synchronize()
		{
			lock (sync)
			{
				return Save();
			}
		}

		#endregion

		#region Store

		object Get(string key)
		{
			lock (sync)
			{
				object value;
				return values.TryGetValue(key, out value) ? value : null;
			}
		}

		void Set(string key, object value)
		{
			lock (sync)
			{
				if (value == null)
				{
					values.Remove(key);
				}
				else
				{
					values[key] = value;
				}
				// Every change is written to the file at once, so Synchronize only rewrites what
				// is already saved, whereas Foundation saves changes asynchronously.
				Save();
			}
		}

		void Load()
		{
			if (!File.Exists(path))
			{
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty property in doc.RootElement.EnumerateObject())
				{
					// Only booleans, numbers and strings are read back, and any other JSON value
					// is skipped, so this stub keeps no arrays, dictionaries, dates or data as
					// Foundation's defaults can.
					switch (property.Value.ValueKind)
					{
						case JsonValueKind.True:
							values[property.Name] = true;
							break;
						case JsonValueKind.False:
							values[property.Name] = false;
							break;
						case JsonValueKind.Number:
							values[property.Name] = property.Value.GetDouble();
							break;
						case JsonValueKind.String:
							values[property.Name] = property.Value.GetString();
							break;
					}
				}
			}
		}

		bool Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
			File.Move(temp, path, true);
			return true;
		}

		#endregion
	}
}
