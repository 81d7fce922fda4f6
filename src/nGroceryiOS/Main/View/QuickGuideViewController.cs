/*
 * Shows a two-page, horizontally paged onboarding guide with a page control and a bottom banner
 * button. The page images are chosen by screen height and OS version. Scrolling keeps the page
 * control and the banner title (Next or OK Got It) in step with the visible page. Each page change
 * is reported to analytics as a tap or a swipe. Pressing the button on the last page records the
 * first-launch flag and tells the guide delegate that the guide is done.
 */
using System;
using System.Collections.Generic;
using UIKit;
using Foundation;
using CoreGraphics;
using Galtatia.iOS.UI;
using AddressBookUI;
using Galtatia.iOS.Settings;
using Galtatia.iOS.UI.Controllers;
using Galtatia.iOS.Clubcard.Contacts;
using Galtatia.Clubcard.Contacts;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI.CustomViews;
using Galtatia.iOS.Services.JSONScraping;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register("QuickGuideViewController")]
    public class QuickGuideViewController : UIViewController
    {
        /// <summary>
        /// Records how the user is leaving the current page. It is reset to NavigationNone after
        /// each analytics report.
        /// </summary>
        public enum NavigationType {
            NavigationNone = 0,
            NavigationTap = 1,
            NavigationSwipe = 2
        }
        
        private UIScrollView mGuideScrollView;
        private UIImageView bottomWhiteBackgroundImageview;
        private UIImageView topBackgroundImageview;
        private UIPageControl pageControl;
        private IQuickGuideDelegate quickGuideDelegate;
        private List<string> imageViewList;
        private BottomBannerView bottomBannerView;
        /// <summary>
        /// One-based number of the page last reported to analytics. It is the step named in the
        /// next report.
        /// </summary>
        private int pageNumberForAnalytics = 1;
        private NavigationType navType = NavigationType.NavigationNone;
        public QuickGuideViewController(IQuickGuideDelegate guideDelegate) : base("QuickGuideViewController", null) { this.quickGuideDelegate = guideDelegate; }

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        #region View lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.View.BackgroundColor = UIColor.Clear;
            mGuideScrollView = new UIScrollView();
            mGuideScrollView.BackgroundColor = UIColor.Clear;

            topBackgroundImageview = new UIImageView();
            topBackgroundImageview.BackgroundColor = UIColor.Cyan;

            imageViewList = new List<string>();

            // Both branches add exactly two images. Only the iOS 7 images pass through
            // ImageLocaleHelper, while the older paths are used as written.
            if(iOSUtils.UserInterfaceIsPhone5)
            {
                if (GaltatiaAppDelegate.Instance().IOSVersion >= 7)
                {
                    imageViewList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_01iOS7.png"));
                    imageViewList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_02iOS7.png"));
                }
                else
                {
                    imageViewList.Add("Images/ONBOARDING/page_01.png");
                    imageViewList.Add("Images/ONBOARDING/page_02.png");
                }
            }
            else
            {
                if (GaltatiaAppDelegate.Instance().IOSVersion >= 7)
                {
                    imageViewList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_01_iPhone4iOS7.png"));
                    imageViewList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_02_iPhone4iOS7.png"));
                }
                else
                {
                    imageViewList.Add("Images/ONBOARDING/page_01_iPhone4.png");
                    imageViewList.Add("Images/ONBOARDING/page_02_iPhone4.png");
                }
            }

            // x = 130 centres the 60-point control on a 320-point screen: (320 - 60) / 2 = 130.
            pageControl = new UIPageControl(new CGRect(130f,iOSUtils.UserInterfaceIsPhone5 ? 463 : 375,60,10));
            pageControl.Pages = imageViewList.Count;
            pageControl.CurrentPage = 0;
            pageControl.BackgroundColor = UIColor.Clear;
            
            topBackgroundImageview.Frame = new CGRect(0, 0, 320f, iOSUtils.UserInterfaceIsPhone5 ? 568 : 460);
            mGuideScrollView.Frame = new CGRect(0f, 0f, 320f, iOSUtils.UserInterfaceIsPhone5 ? 568f : 460f);
            // The content is one 320-point page per image, so two images give a 640-point width
            // for paging.
            mGuideScrollView.ContentSize = new CGSize(imageViewList.Count * 320, iOSUtils.UserInterfaceIsPhone5 ? 568 : 460);
            bottomWhiteBackgroundImageview = new UIImageView(new CGRect(0f, iOSUtils.UserInterfaceIsPhone5 ? 483f : 395f ,320f,65f));
            bottomWhiteBackgroundImageview.Image = UIImage.FromBundle("Images/ONBOARDING/button_background_panel.png");
            
            for (int i = 0; i < imageViewList.Count; i++)
            {
                // Page i is placed at x = 320 * i, matching the content size above.
                UIImageView tmp = new UIImageView(new CGRect() { X = mGuideScrollView.Frame.Size.Width * i, Y = 0, Size = this.mGuideScrollView.Frame.Size });
                tmp.Image = UIImage.FromBundle(imageViewList[i]);
                
                this.mGuideScrollView.AddSubview(tmp);
            }

            // HandleDraggingStarted runs on every scroll offset change, whether the scroll comes
            // from a drag, the Next button or the page control.
            mGuideScrollView.Scrolled += new EventHandler(HandleDraggingStarted);
            mGuideScrollView.PagingEnabled = true;
            mGuideScrollView.ShowsHorizontalScrollIndicator = false;
            pageControl.ValueChanged += new EventHandler(PageValueChanged);

            this.View.AddSubview(mGuideScrollView);
            this.View.AddSubview(this.pageControl);

            this.CreateBottomBannerView();
        }

        void CreateBottomBannerView()
        {
            // The null check stops a second banner being loaded if this is called again.
            if (bottomBannerView == null)
            {
                bottomBannerView = UIViewExtensions.LoadViewFromNib("BottomBannerView", this.View) as BottomBannerView;
                bottomBannerView.Initialise(Grocery.Resources.GroceryResources.NEXT, this.NextButtonAction, false);
                bottomBannerView.Frame = new CGRect(
                    0,
                    View.Frame.Height - bottomBannerView.Frame.Height,
                    bottomBannerView.Frame.Width,
                    bottomBannerView.Frame.Height);
                View.AddSubview(bottomBannerView);
                bottomBannerView.SetBannerButtonAccessibilityID("next_btn");
            }
        }

        /// <summary>
        /// The page index changes once the offset passes half a page. With width 320, an offset of
        /// 0 gives floor((0 - 160) / 320) + 1 = floor(-0.5) + 1 = 0. An offset of 200 gives
        /// floor(40 / 320) + 1 = 1.
        /// </summary>
        void HandleDraggingStarted (object sender, EventArgs e)
        {
            nfloat pageWidth = mGuideScrollView.Frame.Size.Width;
            var piece = mGuideScrollView.ContentOffset.X - (pageWidth/2);
            var page = Math.Floor(piece / pageWidth)+1;
            pageControl.CurrentPage = (int) page;
                
            // A scroll started by the Next button has already set NavigationTap, so this marks a
            // swipe only when no tap is pending.
            if (navType == NavigationType.NavigationNone) {
                navType = NavigationType.NavigationSwipe;
            }
            
            if(pageControl.CurrentPage == imageViewList.Count - 1)
            {
                bottomBannerView.UpdateTitle(Grocery.Resources.GroceryResources.OK_GOT_IT);
            }
            else
            {
                bottomBannerView.UpdateTitle(Grocery.Resources.GroceryResources.NEXT);
            }
            
            this.SendPageActionToAnalytics();
        }

        /// <summary>
        /// navType is set before scrolling, so the Scrolled events caused by this scroll are
        /// reported as a tap.
        /// </summary>
        void NextButtonAction(object sender, EventArgs e)
        {
            navType = NavigationType.NavigationTap;

            if (pageControl.CurrentPage == imageViewList.Count - 1)
            {
                this.GeneratePageStringAndSend();
                NSUserDefaults.StandardUserDefaults.SetBool(true, "ONBOARDING_APP_LAUNCH_FIRST_TIME");
                this.quickGuideDelegate.QuickGuideViewDone();
            }
            else
            {
                // Scrolls to the rect one page right of the current one. For example, from page 0
                // the target x is 320 * 0 + 320 = 320.
                CGRect newFrame = new CGRect() { X = mGuideScrollView.Frame.Size.Width * (nfloat)pageControl.CurrentPage + mGuideScrollView.Frame.Size.Width, Y = 0, Size = this.mGuideScrollView.Frame.Size };    
                mGuideScrollView.ScrollRectToVisible(newFrame, true);
            }
        }
        
        /// <summary>
        /// Reports only when the visible page differs from the last reported one and a navigation
        /// type is pending. Many Scrolled events during one swipe therefore give a single report.
        /// It sends the page being left, then records the new page. For example, swiping from page
        /// 1 to page 2 sends "Onboarding:Step 1" with "Swipe" and then stores 2.
        /// </summary>
        private void SendPageActionToAnalytics() {
            if (pageNumberForAnalytics != pageControl.CurrentPage + 1 && navType != NavigationType.NavigationNone) {
                this.GeneratePageStringAndSend();
                pageNumberForAnalytics = (int)pageControl.CurrentPage + 1;
                navType = NavigationType.NavigationNone;
            }   
        }
        private void GeneratePageStringAndSend() {   
            string pageString = "Onboarding:Step " + pageNumberForAnalytics;
            // Anything other than NavigationSwipe, including NavigationNone, is reported as a tap.
            string type = "Tap";
            if (navType == NavigationType.NavigationSwipe) {
                type = "Swipe";
            }       
            GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName(pageString, type, false);
        }
        
        /// <summary>
        /// Scrolls to the page the user picked on the page control. The resulting Scrolled events
        /// then update the banner and analytics.
        /// </summary>
        void PageValueChanged (object sender, EventArgs e)
        {
            CGRect frame = new CGRect() { X = mGuideScrollView.Frame.Size.Width * (nfloat)pageControl.CurrentPage, Y = 0, Size = this.mGuideScrollView.Frame.Size };    
            mGuideScrollView.ScrollRectToVisible(frame, true);
        }

        void ReleaseDesignerOutlets()
        {
            
        }
        #endregion

    }
    
}
