using System;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	/// <summary>
	/// The basket surcharge's message as a band over a screen (SurchargeView.xib), as SurchargeViewCell shows it in a
	/// list: tapping it calls the handler given to Initialize.
	/// </summary>
	[Register("SurchargeView")]
	public class SurchargeView : UIView
	{
		const string SlingShotInformationIconPath = @"Images/Basket/icon_slingshot_information.png";
		const string RightArrowIconPath = @"Images/Basket/arrow_right.png";

		#region Outlets

		[Outlet]
		UIImageView iconSlingShotImage { get; set; }

		[Outlet]
		UIImageView rightArrow { get; set; }

		[Outlet]
		UIButton surchargeInfoButton { get; set; }

		[Outlet]
		UILabel surchargeMessage { get; set; }

		#endregion

		#region Constructor

		public SurchargeView(IntPtr handle) : base(handle)
		{
		}

		#endregion

		public void Initialize(UIColor backgroundColor, EventHandler handler)
		{
			surchargeMessage.Font = UIFontExtensions.HelveticaNeueMediumFont(11.0f);
			surchargeMessage.TextColor = UIColorExtensions.GaltatiaBlue();

			iconSlingShotImage.Image = UIImage.FromBundle(SlingShotInformationIconPath);
			rightArrow.Image = UIImage.FromBundle(RightArrowIconPath);
			BackgroundColor = backgroundColor;
			surchargeInfoButton.TouchUpInside += handler;
			surchargeInfoButton.SetAccessibilityId("sling_shot_lay");
		}

		public void UpdateSurchargeMessage(string message)
		{
			surchargeMessage.Text = message;
			AccessibilityLabel = surchargeMessage.Text;
		}
	}
}
