/*
 * Displays a store-finder panel whose labels and images come from a nib of the same name, with one
 * grey button added in code. ViewDidLoad styles the two title labels and creates the button. A tap
 * on it becomes DashboardAction.StoreFinder, sent to the delegate given to the constructor, so the
 * panel does no searching itself. Dispose releases the four outlets when disposing is true.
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
    [Register("DashboardStoreFinderViewController")]
    public class DashboardStoreFinderViewController : UIViewController
    {
        private IDashboardDelegate dashBoardDelegate;

        /// <summary>
        /// The nib with this class's name is loaded from the main bundle, which fills the outlets
        /// before ViewDidLoad runs.
        /// </summary>
        public DashboardStoreFinderViewController(IDashboardDelegate dashBoardDelegate) : base ("DashboardStoreFinderViewController", null)
        {
            this.dashBoardDelegate = dashBoardDelegate;
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            SetupControls();
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing) {
                ReleaseDesignerOutlets();
            }
            base.Dispose (disposing);
        }

        void SetupControls()
        {
            // A clear background lets whatever the parent places behind this panel show through.
            this.View.BackgroundColor = UIColor.Clear;

            MainTitle.Font = UIFontExtensions.GaltatiaBoldFont(18);
            MainTitle.TextColor = UIColorExtensions.GaltatiaRed();
            SubTitle.Font = UIFontExtensions.HelveticaNeueRegularFont(13);

            var buttonSize = new CGSize (111, 30);
            var storeFinder = GaltatiaButtonExtensions.GaltatiaGreyBoldButton (GroceryResources.LHN_Store_finder, buttonSize);
            storeFinder.SetAccessibilityId ("storefinder_btn");
            // Only the origin of the copied frame is changed: the 111-wide button spans X 101 to
            // 212 at Y 55.
            var curBtnFrame = storeFinder.Frame;
            curBtnFrame.X = 101;
            curBtnFrame.Y = 55;
            storeFinder.Frame = curBtnFrame;
            storeFinder.TouchUpInside += FindNearestStore;
            this.View.AddSubview (storeFinder);
        }

        /// <summary>
        /// Public, so code outside this class can start the store-finder action without a tap;
        /// sender and e are not read.
        /// </summary>
        public void FindNearestStore (object sender, EventArgs e)
        {
            this.dashBoardDelegate.ExectuteDashboardAction (DashboardAction.StoreFinder);
        }

        [Outlet]
        UIImageView BackgroundImage { get; set; }

        [Outlet]
        UILabel MainTitle { get; set; }

        [Outlet]
        UIImageView StoreFinderIconImageView { get; set; }

        [Outlet]
        UILabel SubTitle { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is still set, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (BackgroundImage != null) {
                BackgroundImage.Dispose ();
                BackgroundImage = null;
            }

            if (MainTitle != null) {
                MainTitle.Dispose ();
                MainTitle = null;
            }

            if (StoreFinderIconImageView != null) {
                StoreFinderIconImageView.Dispose ();
                StoreFinderIconImageView = null;
            }

            if (SubTitle != null) {
                SubTitle.Dispose ();
                SubTitle = null;
            }
        }
    }
}
