/*
 * Enumerates help and about table rows and sections, and receives a selected row together with its
 * section.
 */
namespace Grocery.iOS
{
    internal enum About
    {
        TermsAndCondition, 
        PrivacyAndCookies,
        Version,
        /// <summary>
        /// As the last member, Count has the value 3, the number of members above it.
        /// </summary>
        Count
    }

    internal enum HelpAndAbout
    {
        HelpAndSupport,
        About
    }

    internal enum HelpAndSupport
    {
        Help,
        ContactUs,
        FeedbackOnThisApp,
        SignUpForEmails,
        /// <summary>
        /// As the last member, Count has the value 4, the number of members above it.
        /// </summary>
        Count
    }

    public interface HelpAboutTableViewSourceInterface
    {
        void RowSelected(int row, int section);
    }
}
