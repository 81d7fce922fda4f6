using Foundation;
using System.CodeDom.Compiler;

namespace Galtatia.iOS.UI
{
	[Register ("TermsAndConditionCell")]
	partial class TermsAndConditionCell
	{
		[Outlet]
		UIKit.UIButton ccTCButton { get; set; }

		[Outlet]
		UIKit.UILabel ccTCLabel { get; set; }

		[Outlet]
		UIKit.UILabel passwordRulesLabel { get; set; }

		[Outlet]
		UIKit.UILabel passwordRulesLabel2 { get; set; }

		[Outlet]
		UIKit.UILabel passwordRulesLabel3 { get; set; }

		[Outlet]
		UIKit.UILabel passwordRulesLabel4 { get; set; }

		[Outlet]
		UIKit.UILabel passwordRulesLabel5 { get; set; }

		[Outlet]
		UIKit.UILabel passwordRulesLabel6 { get; set; }

		[Outlet]
		UIKit.UILabel tecoPrivacyLabel { get; set; }

		[Outlet]
		UIKit.UIButton galtatiaPrivacyButton { get; set; }

		[Outlet]
		UIKit.UIButton galtatiaTCButton { get; set; }

		[Outlet]
		UIKit.UILabel galtatiaTCLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (ccTCButton != null) {
				ccTCButton.Dispose ();
				ccTCButton = null;
			}

			if (ccTCLabel != null) {
				ccTCLabel.Dispose ();
				ccTCLabel = null;
			}

			if (passwordRulesLabel != null) {
				passwordRulesLabel.Dispose ();
				passwordRulesLabel = null;
			}

			if (passwordRulesLabel2 != null) {
				passwordRulesLabel2.Dispose ();
				passwordRulesLabel2 = null;
			}

			if (passwordRulesLabel3 != null) {
				passwordRulesLabel3.Dispose ();
				passwordRulesLabel3 = null;
			}

			if (passwordRulesLabel4 != null) {
				passwordRulesLabel4.Dispose ();
				passwordRulesLabel4 = null;
			}

			if (passwordRulesLabel5 != null) {
				passwordRulesLabel5.Dispose ();
				passwordRulesLabel5 = null;
			}

			if (passwordRulesLabel6 != null) {
				passwordRulesLabel6.Dispose ();
				passwordRulesLabel6 = null;
			}

			if (tecoPrivacyLabel != null) {
				tecoPrivacyLabel.Dispose ();
				tecoPrivacyLabel = null;
			}

			if (galtatiaPrivacyButton != null) {
				galtatiaPrivacyButton.Dispose ();
				galtatiaPrivacyButton = null;
			}

			if (galtatiaTCButton != null) {
				galtatiaTCButton.Dispose ();
				galtatiaTCButton = null;
			}

			if (galtatiaTCLabel != null) {
				galtatiaTCLabel.Dispose ();
				galtatiaTCLabel = null;
			}
		}
	}
}
