/*
 * A registration table cell that shows six password-rule lines and three tappable links.
 * InitialiseCellWithDelegate styles and fills the labels from localized resources. It stores the
 * delegate and wires each link button to a handler. Each handler forwards the tap to one method on
 * ITermsAndConditionsDelegate. LayoutSubviews pins the content area to a fixed width.
 */
using System;

using Foundation;
using UIKit;
using Galtatia.Common;
using Galtatia.Common.Resources;
using Galtatia.iOS.Common;

namespace Galtatia.iOS.UI
{
	public partial class TermsAndConditionCell : UITableViewCell
	{
		/// <summary>
		/// The nib is loaded once for the class from the main bundle, under the same name as the
		/// key below.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName ("TermsAndConditionCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("TermsAndConditionCell");
		ITermsAndConditionsDelegate termsAndConditionsDelegate;
		/// <summary>
		/// A fixed height of 217 points for the table to use for this row.
		/// </summary>
		public static readonly int CellHeight = 217;
		
		public TermsAndConditionCell (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Handlers are added with +=, so each call attaches them again; calling this twice on one
		/// cell makes a single tap reach the delegate twice.
		/// </summary>
		public void InitialiseCellWithDelegate(ITermsAndConditionsDelegate cellDelegate)
		{
			//configure all the labels
			passwordRulesLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			passwordRulesLabel.Font = UIFontExtensions.HelveticaNeueFont (13);

			passwordRulesLabel2.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			passwordRulesLabel2.Font = UIFontExtensions.HelveticaNeueFont (13);

			passwordRulesLabel3.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			passwordRulesLabel3.Font = UIFontExtensions.HelveticaNeueFont (13);

			passwordRulesLabel4.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			passwordRulesLabel4.Font = UIFontExtensions.HelveticaNeueFont (13);

			passwordRulesLabel5.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			passwordRulesLabel5.Font = UIFontExtensions.HelveticaNeueFont (13);

			passwordRulesLabel6.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			passwordRulesLabel6.Font = UIFontExtensions.HelveticaNeueFont (13);

			//password rules text
			passwordRulesLabel.Text = CommonResources.Registration_Password_Rules1;
			passwordRulesLabel2.Text = CommonResources.Registration_Password_Rules2;
			passwordRulesLabel3.Text = CommonResources.Registration_Password_Rules3;
			passwordRulesLabel4.Text = CommonResources.Registration_Password_Rules4;
			passwordRulesLabel5.Text = CommonResources.Registration_Password_Rules5;
			passwordRulesLabel6.Text = CommonResources.Registration_Password_Rules6;

			// The delegate is saved before the buttons are wired, because the tap handlers below
			// read this field.
			termsAndConditionsDelegate = cellDelegate;

			galtatiaTCLabel.Text = CommonResources.Registration_TC_Link_Label;
			tecoPrivacyLabel.Text = CommonResources.Registration_Privacy_Link_Label;
			ccTCLabel.Text = CommonResources.registration_cct_and_c_link_label;

			galtatiaTCLabel.TextColor = UIColorExtensions.GaltatiaBlue();
			tecoPrivacyLabel.TextColor = UIColorExtensions.GaltatiaBlue();
			ccTCLabel.TextColor = UIColorExtensions.GaltatiaBlue();

			galtatiaTCButton.TouchUpInside += ShowGaltatiaTermsAndConditions;
			galtatiaTCButton.SetAccessibilityId("tescoterms");

			galtatiaPrivacyButton.TouchUpInside += ShowGaltatiaPrivacy;
			galtatiaPrivacyButton.SetAccessibilityId("tescoprivacy");

			ccTCButton.TouchUpInside += ShowClubCardTermsAndConditions;
			ccTCButton.SetAccessibilityId("clubcardcond");

			SelectionStyle = UITableViewCellSelectionStyle.None;

			BackgroundColor = UIColor.Clear;
		}

		/// <summary>
		/// Needs InitialiseCellWithDelegate to have run first; otherwise termsAndConditionsDelegate
		/// is null when this is called.
		/// </summary>
		public void ShowClubCardTermsAndConditions(object sender, EventArgs e)
		{
			termsAndConditionsDelegate.ShowClubCardTermsAndConditions();
		}

		public void ShowGaltatiaPrivacy(object sender, EventArgs e)
		{
			termsAndConditionsDelegate.ShowGaltatiaPrivacyPolicy();
		}

		public void ShowGaltatiaTermsAndConditions(object sender, EventArgs e)
		{
			termsAndConditionsDelegate.ShowTermsAndConditions();
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews ();
			// The content view is reset to x 0 and width 320 after the base layout and keeps the
			// cell's own height. On a 375-point-wide cell, the content stays 320 wide and aligned
			// to the left.
			ContentView.Frame = new CoreGraphics.CGRect(0, 0, 320, Frame.Height);
		}

	}
}
