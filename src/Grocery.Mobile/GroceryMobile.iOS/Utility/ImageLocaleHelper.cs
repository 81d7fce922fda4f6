/*
 * Maps a resource file name to the path for the language currently selected; en-GB uses the bare
 * name, and other cultures get the folder read from the "ResourcePath-{culture}" custom setting.
 * That folder is cached in a static field after the first non-empty lookup, so later calls reuse
 * it.
 */
using System.IO;
using Grocery.Common;
using Galtatia.Common.Managers;

namespace Grocery.iOS {
	public static class ImageLocaleHelper {
		private static string LocaleExtension = string.Empty;
		private const string EnglishLocaleName = "en-GB";
		private const string LocaleSettingKey = "ResourcePath-{0}";

		public static string FilenameForLocale(string resourceFilename) {
			var controller = GroceryIOC.Resolve<ILanguageController>();
			var culture = controller.GetSelectedLanguageCulture();

			if (culture.Name == EnglishLocaleName) {
				return resourceFilename;
			}

			// An empty or missing setting leaves the cache empty, so the lookup runs again next
			// time, and Path.Combine with an empty folder returns the bare file name.
			if (string.IsNullOrEmpty(LocaleExtension)) {
				LocaleExtension = ConfigManager.Instance().GetCustomSettingString(string.Format(LocaleSettingKey, culture.Name));
			}

			return Path.Combine(LocaleExtension, resourceFilename);
		}
	}
}
