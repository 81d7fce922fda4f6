/*
 * Shows the user's greeting and a shop-all-groceries button on the iPhone dashboard. ViewDidLoad
 * subscribes to the profile-updated event of the controller resolved from GroceryIOC, then builds
 * the UI. Building the UI creates the DashboardUser that ShowGreeting reads the greeting name
 * from. Each profile update re-runs ShowGreeting to refresh the label, and Dispose removes the
 * subscription again. A tap on the shop button is passed to the dashboard delegate as
 * DashboardAction.ShopNow.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using NorleVio.IOS.Core.Support;
using NorleVio.IOS.Core.Utils;
using NorleVio.IOS.Core.Views;
using Grocery.Common;
using Grocery.Dashboard;
using Grocery.Dashboard.Model;
using Grocery.Common.Images;
using Grocery.Resources;
using Galtatia.iOS.UI;

namespace Grocery.iOS{
    #region iPhone
    [Register("DashboardiPhoneUserDetailViewController")]
    public class DashboardiPhoneUserDetailViewController : UIViewController
    {
        private IDashboardDelegate dashBoardDelegate;
        /// <summary>
        /// Created in SetUIControls; ShowGreeting reads its GreetingName, so it must exist before a
        /// greeting is shown.
        /// </summary>
        DashboardUser DashboardUser;

        public DashboardiPhoneUserDetailViewController(IDashboardDelegate dashBoardDelegate) : base ("DashboardiPhoneUserDetailViewController", null)
        {
            this.dashBoardDelegate = dashBoardDelegate;
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            // Subscribed before SetUIControls runs; Dispose resolves the controller again to
            // remove this same handler.
            GroceryIOC.Resolve<IGroceryController>().ProfileUpdated += HandleProfileUpdated;
            SetUIControls();
        }

        #region Restore
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                ReleaseDesignerOutlets();
            }
           // Runs whether or not disposing is true, so the profile handler is removed on every
           // dispose path.
           GroceryIOC.Resolve<IGroceryController>().ProfileUpdated -= HandleProfileUpdated;        
            base.Dispose(disposing);
        }
        #endregion

        void HandleProfileUpdated ()
        {
            ShowGreeting();
        }

        void SetUIControls()
        {
            this.View.BackgroundColor = UIColor.Clear;

            DashboardUser = new DashboardUser();

            var buttonShopNowSize = new CGSize (296, 31);
            var btnShopNow = GaltatiaButtonExtensions.GaltatiaGreyBoldButton (GroceryResources.DASHBOARD_SHOP_ALL_GROCERIES, buttonShopNowSize);

          
            // The title label's frame is copied, widened to 296 (the full button width), and then
            // assigned back.
            var curLabelFrame = btnShopNow.TitleLabel.Frame;
            curLabelFrame.Width = 296;
         
            btnShopNow.SetAccessibilityId ("anonymous_shop_btn");
            btnShopNow.TitleLabel.Frame = curLabelFrame;
            btnShopNow.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);

            // This assignment overrides the Clear set at the top, so the panel ends up white.
            this.View.BackgroundColor = UIColor.White;

            var topBorder = new CoreAnimation.CALayer();
            // Y equals the view's height, so this half-point line lies along the view's bottom
            // edge.
            topBorder.Frame = new CoreGraphics.CGRect(0.0F, View.Frame.Height, View.Frame.Width, 0.5F);
            topBorder.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor().CGColor;
            View.Layer.AddSublayer(topBorder); 

            // The 296-wide button is moved to X 12, Y 36, so it spans 12 to 308.
            var curButtonFrame = btnShopNow.Frame;
            curButtonFrame.X = 12;
            curButtonFrame.Y = 36;
            btnShopNow.Frame = curButtonFrame;
            this.View.AddSubview (btnShopNow);
            btnShopNow.TouchUpInside += DoShopNow;
            ShowGreeting();

            AddAccessibilityIDs();
        }

        void AddAccessibilityIDs()
        {
            helloLabel.SetAccessibilityId ("dashboard_welcome_text");
        }

        void DoShopNow (object sender, EventArgs e)
        {
            this.dashBoardDelegate.ExectuteDashboardAction (DashboardAction.ShopNow);
        }

        /// <summary>
        /// Called at setup and on each profile update, and re-reads GreetingName every time. The
        /// text is the hello resource, a space, then the name. With one line and fit-to-width, a
        /// long name shrinks the 24-point font instead of wrapping.
        /// </summary>
        public void ShowGreeting()
        {
            this.helloLabel.Text = String.Format ("{0} {1}", GroceryResources.LHN_Saltation_Hello, DashboardUser.GreetingName);
            this.helloLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
            this.helloLabel.Font = UIFontExtensions.GaltatiaBoldFont(24);
            this.helloLabel.Lines = 1;
            this.helloLabel.AdjustsFontSizeToFitWidth = true;          
        }

        [Outlet]
        UILabel helloLabel { get; set; }

        /// <summary>
        /// Disposes and nulls the single outlet if it is still set.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (helloLabel != null) {
                helloLabel.Dispose ();
                helloLabel = null;
            }
        }
    }
    #endregion
}
