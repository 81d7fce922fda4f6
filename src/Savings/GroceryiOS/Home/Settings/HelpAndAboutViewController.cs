/*
 * Shows the help-and-about settings screen: a list of support and legal links plus the app
 * version. The table source is given this controller as its interface, so taps return to
 * RowSelected. RowSelected opens the matching link in a GroceryWebViewController pushed onto the
 * app-wide navigation controller. The controller can also build a prefilled support email carrying
 * the app version, device details and, when the user is signed in, their id and email.
 */
namespace Grocery.iOS
{
    using System;
    using Foundation;
    using Galtatia.iOS.UI;
    using UIKit;
    using MessageUI;
    using Grocery.Common;
    using Grocery.Resources;
    using CoreGraphics;
	using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Help and about view controller.
    /// </summary>
    [Register("HelpAndAboutViewController")]
	[SuppressMessage("StyleCop.CSharp.ReadabilityRules",
		"SA1125:UseShorthandForNullableTypes",
		Justification = "This is a Monotouch creation and needs these for compatibilty.")]
	public partial class HelpAndAboutViewController : GroceryViewController, HelpAboutTableViewSourceInterface
    {
        /// <summary>
        /// Each link constant is opened by RowSelected in a GroceryWebViewController; all of them
        /// except the feedback link carry a platform query parameter.
        /// </summary>
        private const string HelpLink = "http://mobile.example/mt/www.galtatia.com/un_can_we_help?un_jtt_v_help=true?un_jtt_application_platform=iphone";
        
        private const string ContactUsLink = "http://mobile.example/mt/www.galtatia.com/help/contact/contactus4.asp?un_jtt_application_platform=iphone";
        private const string TermsAndConditionLink = "http://mobile.example/mt/www.galtatia.com/termsandconditions/termsconditionsGeneral.htm?un_jtt_application_platform=iphone";
        private const string PrivacyAndCookiesLink = "http://mobile.example/mt/www.galtatia.com/termsandconditions/privacy.htm?un_jtt_application_platform=iphone";
        private const string FeedBackOnthisAppLink = "https://secure.opinionlab.com/ccc01/o.asp?id=YOUR_FEEDBACK_ID";
        private const string Recepient = "apps@support.example";
      
        /// <summary>
        /// Initializes a new instance of the <see cref="HelpAndAboutViewController"/> class.
        /// </summary>
        public HelpAndAboutViewController() :
            base("HelpAndAboutViewController", null)
        {
        }

		/// <summary>
		/// Views the did load.
		/// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
            this.tableView.BackgroundColor = UIColor.Clear;
            this.Title = "Help & about";
            this.View.SetAccessibilityId("help_home_accessibility_id");
			// Passing this controller makes RowSelected below the target of every tap, and the
			// source keeps the reference.
			this.tableView.Source = new HelpAndAboutTableViewSource(this);
            // An empty, zero-size footer stops the table from drawing separator lines for empty
            // rows below the last one.
            this.tableView.TableFooterView = new UIView(new CGRect(0, 0, 0, 0));
        }

        /// <summary>
        /// Maps a tapped section and row to a page. Help, contact, terms and privacy use the
        /// two-string constructor, so the loaded page's document.title replaces the given title.
        /// The version row does nothing.
        /// </summary>
        public void RowSelected(int row, int section)
        {
            switch ((HelpAndAbout)section)
            {
            case HelpAndAbout.HelpAndSupport:
                switch ((HelpAndSupport)row)
                {
		
                case HelpAndSupport.Help:
                    GroceryWebViewController helpAndAbout_help = new GroceryWebViewController(HelpLink,GroceryResources.HELP_AND_ABOUT_HELP);
                    // Pages are pushed onto the app delegate's shared navigation controller, not
                    // onto this controller's own.
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(helpAndAbout_help, true);
                    break;
                case HelpAndSupport.ContactUs:
                    GroceryWebViewController helpAndAbout_ContactUs = new GroceryWebViewController(ContactUsLink, GroceryResources.HELP_AND_ABOUT_CONTANT_US);
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(helpAndAbout_ContactUs, true);
                    break;

                case HelpAndSupport.FeedbackOnThisApp:
                        // The feedback page passes false for dynamicTitle, which keeps the
                        // resource title, and true for isForFeedBack, so its back button uses the
                        // base left-button handler instead of the web history.
                        GroceryWebViewController helpAndAbout_FeedbackOnThisApp = new GroceryWebViewController(FeedBackOnthisAppLink, GroceryResources.HELP_AND_ABOUT_FEEDBACK_TITLE_NEW,false, true);
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(helpAndAbout_FeedbackOnThisApp, true);
                    break;
                }
                break;
				
            case HelpAndAbout.About:
                switch ((About)row)
                {
                case About.TermsAndCondition:
                    GroceryWebViewController helpAndAbout_TermsAndCondition = new GroceryWebViewController(TermsAndConditionLink, GroceryResources.HELP_AND_ABOUT_TERMS_AND_CONDITION);
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(helpAndAbout_TermsAndCondition, true);
                    break;
				
                case About.PrivacyAndCookies:
                    GroceryWebViewController helpAndAbout_PrivacyAndCookies = new GroceryWebViewController(PrivacyAndCookiesLink, GroceryResources.HELP_AND_ABOUT_PRIVACY_AND_COOKIES);
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(helpAndAbout_PrivacyAndCookies, true);
                    break;
					
                case About.Version:
                    break;
                }
                break;
            }
        }

        /// <summary>
        /// Setups the M F mail compose view controller.
        /// </summary>
        /// <returns>
        /// return the MFMailComposeViewController.
        /// </returns>
        public MFMailComposeViewController SetupMFMailComposeViewController()
        {
            // When mail cannot be sent, an alert is shown and null is returned, so a caller must
            // check the result before presenting it.
            if (MFMailComposeViewController.CanSendMail)
            {
                MFMailComposeViewController controller = new MFMailComposeViewController();
                controller.SetToRecipients(new string[] { Recepient });
				
                string versionString = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString();
                // The subject is only the short version string from the bundle.
                controller.SetSubject(versionString);
				
                // Four blank lines open the body, leaving room above the diagnostics for the
                // user's own message.
                string mailBody = System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine;
                // The user id and email are added only while the user is signed in; the device
                // details below are appended in every case.
                if (this.groceryController.SignedIn())
                {
                    string userId = this.groceryController.UserId();
					string emailAddress = this.groceryController.CurrentUser().UserEmail;
					string userName = this.groceryController.CurrentUser().UserName;
                    mailBody += "UserId: " + userId + System.Environment.NewLine + "Email: " + emailAddress + System.Environment.NewLine;
                }
				
                string sytemVersion = UIDevice.CurrentDevice.SystemVersion;
                string deviceModel = UIDevice.CurrentDevice.Model;
				
                // Each diagnostic is one labelled line. The false below sets the body as plain
                // text, not HTML.
                mailBody += "Application version: " + versionString + System.Environment.NewLine + "Device OS: " + sytemVersion + System.Environment.NewLine + "deviceModel: " + deviceModel + System.Environment.NewLine;
                controller.SetMessageBody(mailBody, false);
                return controller;
            }
            else
            {
                UIAlertView av = new UIAlertView(GroceryResources.SORRY, GroceryResources.HELP_AND_ABOUT_EMAIL, null, GroceryResources.OK, null);
                av.Show();
                return null;
            }
        }

        public override bool ShouldShowAmendBar()
        {
            return false;
        }

        /// <summary>
        /// Every result, including a failure, dismisses the presented controller in the same way,
        /// with animation.
        /// </summary>
        private void MailFinished(object sender, MFComposeResultEventArgs e)
        {
            switch (e.Result)
            {
                case MFMailComposeResult.Cancelled:
                    this.DismissViewController(true, null);
                    break;
                case MFMailComposeResult.Saved:
                    this.DismissViewController(true, null);
                    break;
                case MFMailComposeResult.Sent:
                    this.DismissViewController(true, null);
                    break;
                case MFMailComposeResult.Failed:
                    this.DismissViewController(true, null);
                    break;
            }
        }
    }
}
