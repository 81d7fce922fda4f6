namespace Grocery.iOS
{
    internal enum About
    {
        TermsAndCondition, 
        PrivacyAndCookies,
        Version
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
        SignUpForEmails
    }

    public interface HelpAboutTableViewSourceInterface
    {
        void RowSelected(int row, int section);
    }
}
