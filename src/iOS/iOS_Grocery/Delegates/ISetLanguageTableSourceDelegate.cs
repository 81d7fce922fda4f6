/*
 * Reports a language pick as either the other language or the default one.
 */
namespace Grocery.iOS
{
    public enum DisplayLanguage
    {
        Other,
        Default
    }

    public interface ISetLanguageTableSourceDelegate
    {
        void LanguageSelected(DisplayLanguage displayLanguage);
    }
}
