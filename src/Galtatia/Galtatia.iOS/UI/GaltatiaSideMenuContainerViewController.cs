/*
 * Manages a side menu table controller that slides in from the left edge of a container
 * controller. The menu view is kept full width and is moved horizontally: its X is -MenuWidth when
 * hidden and 0 when shown. ToggleSideMenu animates between those two positions. The
 * StartLeftNavigationPan, ShowLeftNavigationForOffset and EndLeftNavigationPan methods let a drag
 * gesture move the menu, then snap it open or shut depending on the direction of the last
 * movement. Subclasses get hooks when the menu is opened, closed or pulled open.
 */
using System;
using CoreGraphics;
using UIKit;

namespace Galtatia.iOS.UI
{
    public class GaltatiaSideMenuContainerViewController : GaltatiaContainerViewController
    {
        protected MenuTableViewController sideMenuTableViewController;
        /// <summary>
        /// Last pan offset seen, compared with each new offset to find the drag direction.
        /// </summary>
        private nfloat lastDragOffset;
        /// <summary>
        /// True when the most recent change in pan offset was an increase. EndLeftNavigationPan
        /// opens the menu when this is true.
        /// </summary>
        private bool offsetHigher = true;
        private bool menuOpen = false;
        /// <summary>
        /// When true, the next programmatic open first moves the menu off-screen, so the animation
        /// starts from the hidden position.
        /// </summary>
        private bool firstTime = true;

        public GaltatiaSideMenuContainerViewController ()
        {
        }

        /// <summary>
        /// set up the view hierarchy and add the menu VC
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Perform any additional setup here.
            sideMenuTableViewController = new MenuTableViewController();

            CGRect menuFrame = UIScreen.MainScreen.Bounds;
            menuFrame.X = -sideMenuTableViewController.MenuWidth;

            if (iOSUtils.IsiPad)
            {
                menuFrame.Y = menuFrame.Y + UIApplication.SharedApplication.StatusBarFrame.Width;
                menuFrame.Height = menuFrame.Height - UIApplication.SharedApplication.StatusBarFrame.Width;
            }
            else
            {
                menuFrame.Y = menuFrame.Y + UIApplication.SharedApplication.StatusBarFrame.Height;
                menuFrame.Height = menuFrame.Height - UIApplication.SharedApplication.StatusBarFrame.Height;
            }

            // The menu view starts at the full container bounds; LayoutSideMenu later sets its
            // frame again when the view appears.
            sideMenuTableViewController.View.Frame = View.Bounds;

            AddChildViewController(sideMenuTableViewController);
            View.AddSubview(sideMenuTableViewController.View);
            sideMenuTableViewController.DidMoveToParentViewController(this);

            // Make sure the popover mask is on top of everything
            if (iOSUtils.IsiPad && popoverMask != null)
            {
                // Keeps the iPad popover mask above the newly added menu view.
                View.BringSubviewToFront(popoverMask);
            }

        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            LayoutSideMenu();
        }

        protected virtual void LayoutSideMenu()
        {
            nfloat offset = 0;
            // From iOS 7 onward, the menu is pushed down 20 points to leave room for the status
            // bar.
            if(GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f){
                offset = 20f;
            }

            // The frame set next puts the menu at X 0, so the next open must first reset it
            // off-screen.
            firstTime = true;
            sideMenuTableViewController.View.Frame = new CGRect (View.Bounds.X, offset, View.Bounds.Width, View.Bounds.Height - offset);
        }


        public override void ShowModalViewController(UIViewController vc, bool animated, CGSize popoverSize, bool iPhoneAppiniPad = false)
        {
            // Closes an open menu before presenting, so it does not stay visible behind the modal.
            if(SideMenuVisible ()) ToggleSideMenu ();

            base.ShowModalViewController(vc, animated, popoverSize, iPhoneAppiniPad);
        }

        /// <summary>
        /// Reloads the menu table from the source.
        /// </summary>
        public void ReloadSideMenuTableViewSource()
        {
            if (sideMenuTableViewController != null)
            {
                sideMenuTableViewController.ReloadTableViewSource();
            }
        }

        protected bool SideMenuVisible()
        {
            return menuOpen;
        }

        /// <summary>
        /// shows or hides the sidemenu
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        protected void ToggleSideMenu(bool show)
        {
            // The target X is 0 when showing and -MenuWidth when hiding.
            float offset = 0f;
            if (!show)
                offset = -sideMenuTableViewController.MenuWidth;
            else
                sideMenuTableViewController.Refresh ();

            if(show && firstTime)
            {
                firstTime = false;    
                sideMenuTableViewController.View.Frame = new CGRect((nfloat)(-1.0 * sideMenuTableViewController.MenuWidth), sideMenuTableViewController.View.Frame.Y, sideMenuTableViewController.View.Frame.Width,  sideMenuTableViewController.View.Frame.Height);
            }

            // The open state is recorded immediately, before the animation finishes.
            menuOpen = show;

            // Slides the menu to the target X over 0.2 seconds and fades it in or out at the same
            // time.
            UIView.Animate (0.2, 0, UIViewAnimationOptions.CurveEaseInOut, 
                () => {
                    sideMenuTableViewController.View.Frame = new CGRect (offset, sideMenuTableViewController.View.Frame.Y, sideMenuTableViewController.View.Frame.Width, sideMenuTableViewController.View.Frame.Height);
                    sideMenuTableViewController.View.Alpha = show ? 1 : 0;
                },
                () => {

                }
            );
        }

        /// <summary>
        /// shows or hides the sidemenu.
        /// </summary>
        public void ToggleSideMenu()
        {
            // The hooks run while menuOpen still holds the old state. The call that follows then
            // flips it.
            if (SideMenuVisible ())
                SideMenuClosed ();
            else
                SideMenuOpened ();

            ToggleSideMenu (!SideMenuVisible());
        }

        /// <summary>
        /// show the sidemenu and set the menu table view frame offset
        /// </summary>
        /// <param name="offset">frame offset.</param>
        public void StartLeftNavigationPan(nfloat offset)
        {
            sideMenuTableViewController.Refresh();
            lastDragOffset = offset;
            ShowLeftNavigationForOffset(offset);
        }

        public void ShowLeftNavigationForOffset(nfloat offset)
        {
            // Worked example with MenuWidth 280: offset 20 gives x = -260 and alpha = 20 / 40 =
            // 0.5.
            nfloat x = -sideMenuTableViewController.MenuWidth + offset;
            nfloat alpha = offset / (sideMenuTableViewController.MenuWidth / 7);
            // Once offset exceeds MenuWidth, x would pass 0, so the frame is left where it is and
            // the menu never moves past fully open.
            if (x <= 0)
            {
                sideMenuTableViewController.View.Frame = new CGRect (x, sideMenuTableViewController.View.Frame.Y, sideMenuTableViewController.View.Frame.Width, sideMenuTableViewController.View.Frame.Height);
                sideMenuTableViewController.View.Alpha = alpha;

                // Direction is updated only on a real change, so repeated equal offsets keep the
                // previous direction.
                if (lastDragOffset != offset)
                {
                    offsetHigher = offset > lastDragOffset;
                    lastDragOffset = offset;
                }
            }
        }

        /// <summary>
        /// stays shown or hides the sidemenu and set the adequate frame offset
        /// </summary>
        public void EndLeftNavigationPan(nfloat offset)
        {
            // Clears firstTime because the pan has already placed the menu, so the toggle animates
            // from where the drag left it.
            firstTime = false;

            if (offsetHigher)
            {
                SideMenuPulledOpen ();
            }
            // Snaps open if the drag was last moving right (offset rising), and closed otherwise,
            // whatever the final offset.
            ToggleSideMenu (offsetHigher);
        }

        #region SideMenuContainerDelegate Methods
        protected virtual void SideMenuPulledOpen()
        {
        }

        protected virtual void SideMenuOpened()
        {
        }

        protected virtual void SideMenuClosed()
        {
        }
        #endregion

        public override void WillAnimateRotation(UIInterfaceOrientation toInterfaceOrientation, double duration)
        {
            base.WillAnimateRotation(toInterfaceOrientation, duration);

            // Re-runs the layout on rotation, which also resets firstTime.
            LayoutSideMenu();
        }
    }
}
