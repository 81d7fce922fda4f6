/*
 * Shows two labels stacked down the screen: the surcharge message in bold blue and the help text
 * below it. Both texts are read from the surcharge controller once, in ViewDidLoad, so they are
 * not refreshed while the screen stays loaded. Each label's height is measured from its text so
 * that the help text starts just below however many lines the message needs.
 */
using System;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.Common;

namespace Grocery.iOS
{
	/// <summary>
	/// Explains the basket surcharge: the surcharge's message and its help text, as the surcharge controller last had
	/// them from the back end.
	/// </summary>
	public class SurchargeInformationViewController : GroceryViewController
	{
		#region Members

		/// <summary>
		/// The gap used at the left, right and top edges and between the two labels.
		/// </summary>
		const float Margin = 10f;

		ISurchargeController surchargeController;
		UILabel surchargeMessageLabel;
		UILabel surchargeHelpMessageLabel;

		#endregion

		#region Constructor

		public SurchargeInformationViewController() : base(null, null)
		{
			// The controller is resolved when the view controller is constructed, before the view
			// loads and reads the texts from it.
			surchargeController = GroceryIOC.Resolve<ISurchargeController>();
		}

		#endregion

		#region View Lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			Title = "Surcharge";
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			// For example, a 320-point-wide view gives labels 300 points wide.
			nfloat width = View.Frame.Width - (2 * Margin);

			surchargeMessageLabel = new UILabel();
			surchargeMessageLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			surchargeMessageLabel.TextColor = UIColorExtensions.GaltatiaBlue();
			surchargeMessageLabel.Lines = 0;
			surchargeMessageLabel.Text = surchargeController.SurchargeMessage();
			// Lines = 0 allows any number of lines. The height is measured at the label width with
			// a ceiling of 1000 points, and the frame takes that height.
			CGSize messageSize = StringHelpers.SizeWithBounds(surchargeMessageLabel.Text, surchargeMessageLabel.Font, new CGSize(width, 1000));
			surchargeMessageLabel.Frame = new CGRect(Margin, Margin, width, messageSize.Height);
			View.AddSubview(surchargeMessageLabel);

			surchargeHelpMessageLabel = new UILabel();
			surchargeHelpMessageLabel.Font = UIFontExtensions.HelveticaNeueFont(13);
			surchargeHelpMessageLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			surchargeHelpMessageLabel.Lines = 0;
			surchargeHelpMessageLabel.Text = surchargeController.SurchargeHelpMessage();
			CGSize helpMessageSize = StringHelpers.SizeWithBounds(surchargeHelpMessageLabel.Text, surchargeHelpMessageLabel.Font, new CGSize(width, 1000));
			// The help label starts one margin below the message label. For example, a message 40
			// points tall at y 10 puts the help text at y 60.
			surchargeHelpMessageLabel.Frame = new CGRect(Margin, surchargeMessageLabel.Frame.Bottom + Margin, width, helpMessageSize.Height);
			View.AddSubview(surchargeHelpMessageLabel);

			surchargeMessageLabel.SetAccessibilityId("surcharge_message");
			surchargeHelpMessageLabel.SetAccessibilityId("surcharge_help_message");
		}

		#endregion
	}
}
