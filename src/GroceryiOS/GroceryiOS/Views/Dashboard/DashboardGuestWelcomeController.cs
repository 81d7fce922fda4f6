/*
 * Shows the guest dashboard panel: a large welcome headline, sign-in and register buttons, and a
 * shop-all-groceries button, laid over views loaded from a nib of the same name. The constructor
 * stores the dashboard delegate. ViewDidLoad styles the nib outlets and builds the buttons in
 * code. Each button tap becomes a DashboardAction handed to that delegate instead of being handled
 * here. Dispose releases the outlets when disposing is true.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using NorleVio.IOS.Core.Support;
using NorleVio.IOS.Core.Utils;
using NorleVio.IOS.Core.Views;
using Grocery.Common;
using Grocery.SSO;
using Grocery.Dashboard.Model;
using Grocery.Dashboard;
using Grocery.Resources;
using ADMS;
using Grocery.Common.Model;
using Grocery.Common.Controls;
using Common.Resources.Images;
using Galtatia.iOS.UI;

namespace Grocery.iOS{
    /// <summary>
    /// The Register attribute exposes the class to the Objective-C runtime under this name, which
    /// lets the nib refer to it.
    /// </summary>
    [Register ("DashboardGuestWelcomeController")]
    public class DashboardGuestWelcomeController : UIViewController
    {
        /// <summary>
        /// Receives every action from this panel; a null delegate fails only when a button is
        /// tapped, with a null reference.
        /// </summary>
        private IDashboardDelegate dashBoardDelegate;
        /// <summary>
        /// Passing the class name as the nib name with a null bundle makes UIKit load the view from
        /// the main bundle and connect the outlets below.
        /// </summary>
        public DashboardGuestWelcomeController (IDashboardDelegate dashBoardDelegate) : base ("DashboardGuestWelcomeController", null)
        {
            this.dashBoardDelegate = dashBoardDelegate;
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            // Runs after the nib has loaded, so the outlets that SetupControls styles are already
            // connected.
            SetupControls();
        }

        #region Restore
        protected override void Dispose(bool disposing)
        {
            // Outlets are released only on an explicit dispose, not on the finalizer path.
            if (disposing) {
                ReleaseDesignerOutlets();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Buttons are sized by the factory, and then only their X and Y are moved, so width and
        /// height stay as given. Sign-in spans X 12 to 158 and register 163 to 309 on the 253 row,
        /// leaving a 5-point gap. Shop-now spans 12 to 308 one row lower, at 313.
        /// </summary>
        private void SetupControls()
        {
            this.View.BackgroundColor = UIColor.White;

            var paragraphStyle = new NSMutableParagraphStyle();
            // Caps each headline line at 59 points, just under the 60-point font, so a wrapped
            // welcome message sits tightly; the -2.4 kerning passed below also tightens the
            // letters.
            paragraphStyle.MaximumLineHeight = 59;
            NSMutableAttributedString welcomeAttStr = new NSMutableAttributedString(GroceryResources.WelcomeMessage,UIFontExtensions.GaltatiaBoldFont(60.0f),UIColorExtensions.GaltatiaLightGreen (), null, null, paragraphStyle, NSLigatureType.Default, -2.4f, NSUnderlineStyle.None, null, 0.0f, NSUnderlineStyle.None);
            welcomeMessage.AttributedText = welcomeAttStr;

            var buttonSize = new CGSize (146, 30);
            var btnSignin = GaltatiaButtonExtensions.GaltatiaBlueBoldButton (GroceryResources.DASHBOARD_SIGN_IN, buttonSize);
            btnSignin.SetAccessibilityId ("signin_btn");
            btnSignin.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            // Frame is a struct, so it is copied, edited and assigned back; setting
            // btnSignin.Frame.X directly would not compile.
            var curBtnSignFrame = btnSignin.Frame;
            curBtnSignFrame.X = 12;
            curBtnSignFrame.Y = 253;
            btnSignin.Frame = curBtnSignFrame;
            this.View.AddSubview (btnSignin);
            btnSignin.TouchUpInside += DoSignIn;

            var btnRegister = GaltatiaButtonExtensions.GaltatiaGreyBoldButton (GroceryResources.DASHBOARD_SIGN_REGISTER, buttonSize);
            btnRegister.SetAccessibilityId ("register_btn");
            btnRegister.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            var curBtnRegisterFrame = btnRegister.Frame;
            curBtnRegisterFrame.X = 163;
            curBtnRegisterFrame.Y = 253;
            btnRegister.Frame = curBtnRegisterFrame;
            btnRegister.TouchUpInside += DoRegister;
            this.View.AddSubview (btnRegister);

            alreadyCustomerLabel.Text = GroceryResources.AlreadyACustomerMessage;
            alreadyCustomerLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            alreadyCustomerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            newToGaltatiaLabel.Text = GroceryResources.NewToGaltatiaMessage;
            newToGaltatiaLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            newToGaltatiaLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            var topBorder = new CoreAnimation.CALayer();
            // A half-point line whose Y equals the background image's height, so it lies along the
            // image's lower edge when the image starts at the top of the view.
            topBorder.Frame = new CoreGraphics.CGRect(0.0F, this.backgroundImageView.Frame.Height, View.Frame.Width, 0.5F);
            topBorder.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor().CGColor;
            View.Layer.AddSublayer(topBorder);           

            var buttonShopNowSize = new CGSize (296, 30);
            var btnShopNow = GaltatiaButtonExtensions.GaltatiaBlueBoldButton (GroceryResources.DASHBOARD_SHOP_ALL_GROCERIES, buttonShopNowSize);
            btnShopNow.SetAccessibilityId ("anonymous_shop_btn");
            var curBtnShopNowFrame = btnShopNow.Frame;
            curBtnShopNowFrame.X = 12;
            curBtnShopNowFrame.Y = 313;
            btnShopNow.Frame = curBtnShopNowFrame;
            this.View.AddSubview (btnShopNow);
            btnShopNow.TouchUpInside += ShopNow;
            
            var bottomBorder = new CoreAnimation.CALayer();
            // Y equals the view's height at load time, so this half-point line lies along the
            // view's bottom edge.
            bottomBorder.Frame = new CoreGraphics.CGRect(0.0F, View.Frame.Height, View.Frame.Width, 0.5F);
            bottomBorder.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor().CGColor;
            View.Layer.AddSublayer(bottomBorder);
        }

        /// <summary>
        /// Each tap handler forwards one DashboardAction to the delegate and ignores sender and e;
        /// what follows the tap is decided by the delegate.
        /// </summary>
        void ShopNow (object sender, EventArgs e)
        {
            this.dashBoardDelegate.ExectuteDashboardAction (DashboardAction.ShopNow);
        }

        void DoSignIn (object sender, EventArgs e)
        {
            this.dashBoardDelegate.ExectuteDashboardAction(DashboardAction.Signin);
        }

        void DoRegister (object sender, EventArgs e)
        {
            this.dashBoardDelegate.ExectuteDashboardAction (DashboardAction.Register);
        }

        [Outlet]
        UILabel alreadyCustomerLabel { get; set; }

        [Outlet]
        UIImageView backgroundImageView { get; set; }

        [Outlet]
        UILabel newToGaltatiaLabel { get; set; }

        [Outlet]
        UIView shadowHolderView { get; set; }

        [Outlet]
        UILabel welcomeMessage { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it, so a repeated call skips them.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (alreadyCustomerLabel != null) {
                alreadyCustomerLabel.Dispose ();
                alreadyCustomerLabel = null;
            }

            if (backgroundImageView != null) {
                backgroundImageView.Dispose ();
                backgroundImageView = null;
            }

            if (newToGaltatiaLabel != null) {
                newToGaltatiaLabel.Dispose ();
                newToGaltatiaLabel = null;
            }

            if (shadowHolderView != null) {
                shadowHolderView.Dispose ();
                shadowHolderView = null;
            }

            if (welcomeMessage != null) {
                welcomeMessage.Dispose ();
                welcomeMessage = null;
            }
        }
    }
}
