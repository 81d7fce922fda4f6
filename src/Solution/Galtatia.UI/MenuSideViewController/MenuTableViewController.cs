/*
 * Runs a side menu that slides in: a table view whose source comes from the app delegate, a user
 * cell laid over the top of the table, and a close panel and a shadow panel next to the menu. Taps
 * and pans on those panels, and the close button, all end in the container's ToggleSideMenu. While
 * a pan is in progress, the whole view moves left with the finger. ViewDidLoad must run before
 * Refresh, tapView or the layout overrides, because it creates userCell and installs the table
 * source. The menu width depends on the device, and a 44-point strip to its right widens menuView
 * and closePanel.
 */
using System;
using System.Linq;
using UIKit;
using CoreGraphics;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Logger;

using Foundation;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
    [Register ("MenuTableViewController")]
    public class MenuTableViewController : UIViewController
	{
		/// <summary>
		/// Menu widths in points, one for iPhone and one for iPad; MenuWidth picks between them
		/// through iOSUtils.IsiPad.
		/// </summary>
		private float KiPhoneWidth = 276;
		private float KiPadWidth = 300;
		
		/// <summary>
		/// Extra width of the strip to the right of the menu, added to both menuView and
		/// closePanel.
		/// </summary>
		private float KRightPanelWidth = 44;
		
		public float MenuWidth {
			get {
                if (Galtatia.iOS.Utils.iOSUtils.IsiPad) {
                    return KiPadWidth;
                } else {
                    return KiPhoneWidth;
                }
			}
		}
		
		/// <summary>
		/// Loaded from its nib in ViewDidLoad and null until then, so every method that touches it
		/// depends on ViewDidLoad having run.
		/// </summary>
		UserCell userCell;

		public MenuTableViewController () : base ("MenuTableViewController", null)
		{
		}

        /// <summary>
        /// Force the table view to reload data from the source.  Usually after the source changes.
        /// </summary>
		public void ReloadTableViewSource()
		{
			// The source is fetched from the app delegate again, so a source swapped there only
			// reaches the table after this call.
			tableView.Source = GaltatiaAppDelegate.Instance ().SideMenuSource ();
			Refresh ();
		}

        /// <summary>
        /// Refresh the user cell and the menu.
        /// </summary>
		public void Refresh ()
		{
			userCell.UpdateCell ();
			tableView.ReloadData ();
		}
		
        /// <summary>
        /// Functional event handler
        /// </summary>
		public void RefreshSideMenu(object sender, EventArgs e)
		{
			Refresh ();
		}
		
        /// <summary>
        /// Functional event handler
        /// </summary>
		public void RefreshProductList(object sender, EventArgs e)
		{
			// Reloads only the table rows and leaves the user cell as it was, unlike
			// RefreshSideMenu.
			tableView.ReloadData ();
		}

        ~MenuTableViewController()
        {

        }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			shadowPanel.BackgroundColor = UIColorExtensions.OverlayShadowColour();

			this.tableView.BackgroundColor = UIColorExtensions.SideMenuBackground ();
			
			tableView.Source = GaltatiaAppDelegate.Instance().SideMenuSource();
			
			// The close panel gets both a pan and a tap recognizer; each routes to panView or
			// tapView, which both end by toggling the menu.
			var closePan = new UIPanGestureRecognizer ();
			closePan.AddTarget(() => panView (closePan));
			closePanel.AddGestureRecognizer (closePan);
			
			var panGesture = new UIPanGestureRecognizer();
            panGesture.AddTarget(() => panView(panGesture));
            shadowPanel.AddGestureRecognizer (panGesture);
			
			var closeTap = new UITapGestureRecognizer ();
			closeTap.AddTarget (() => tapView (closeTap));
			closePanel.AddGestureRecognizer (closeTap);

			var shadowTap = new UITapGestureRecognizer ();
			shadowTap.AddTarget (() => tapView (shadowTap));
			shadowPanel.AddGestureRecognizer (shadowTap);

			// The view starts fully transparent, and this class never raises Alpha again.
			this.View.Alpha = 0;

            closeMenuButton.AccessibilityLabel = CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_MAIN_MENU;
            closeMenuButton.TouchUpInside += HandleCloseMenuButtonPressed;
			
			// The user cell is added to View itself rather than as a table row, so it sits over
			// the top of the table; ViewDidLayoutSubviews sizes it.
			userCell = this.View.LoadViewFromNib ("UserCell", tableView) as UserCell;
			userCell.InitCell(GaltatiaAppDelegate.Instance().UserManager());
			userCell.UpdateCell ();
			
			this.View.AddSubview (userCell);

			// On iPhone this makes menuView 276 + 44 = 320 wide, at the full height of the view.
			this.menuView.Frame = new CGRect (0, 0, MenuWidth + KRightPanelWidth, this.View.Bounds.Height);
		}

        private void HandleCloseMenuButtonPressed(object sender, EventArgs e)
        {
            GaltatiaAppDelegate.Instance().SideMenuContainerViewController.ToggleSideMenu();
        }

		public override void ViewDidLayoutSubviews ()
		{
			// Pins the user cell to the top at the table's width and the fixed 44-point
			// UserCell.CellHeight.
			userCell.Frame = new CGRect (0, 0, tableView.Frame.Width, UserCell.CellHeight);
		}
		
		public void tapView(UITapGestureRecognizer sender)
		{
			// The user cell is refreshed before the toggle, so it shows the current login state
			// whichever way the menu moves.
			userCell.UpdateCell ();
			GaltatiaAppDelegate.Instance ().SideMenuContainerViewController.ToggleSideMenu ();
		}
		
		public void panView (UIPanGestureRecognizer sender)
		{
			if(sender.State == UIGestureRecognizerState.Began)
				CoreContextManager.Logger.LogMessage (LogTypes.UIViewController, LogLevels.Debug, "Dragging Sidepanel Started");
			else if(sender.State == UIGestureRecognizerState.Changed)
			{
	           	var translation = sender.TranslationInView (this.View);
	           	// The view follows the finger only while the offset is strictly between -MenuWidth
	           	// and 0. On iPhone a drag of -100 puts the view at x = -100, while dragging right
	           	// or past -276 leaves it where it last was.
	           	if (translation.X > -MenuWidth && translation.X<0)
	           		this.View.Frame = new CGRect (translation.X, this.View.Frame.Y, this.View.Frame.Width, this.View.Frame.Height);
			}
			else if(sender.State == UIGestureRecognizerState.Ended)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.UIViewController, LogLevels.Debug, "Dragging Sidepanel Ended");
				// Ended always toggles, however short the drag; Cancelled and Failed states
				// neither log nor toggle.
				GaltatiaAppDelegate.Instance ().SideMenuContainerViewController.ToggleSideMenu ();
			}
		}
		
		public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations ()
		{
            // iPad is held to landscape and iPhone to portrait.
            if (Galtatia.iOS.Utils.iOSUtils.IsiPad) {
				return UIInterfaceOrientationMask.Landscape;
			} else {
				return UIInterfaceOrientationMask.Portrait;
			}
		}

		public override void ViewWillLayoutSubviews ()
		{
			base.ViewWillLayoutSubviews ();
			
			// closePanel starts at the menu's right edge and runs the view's width plus the
			// 44-point strip.
			closePanel.Frame = new CGRect (MenuWidth, 0, this.View.Bounds.Width + KRightPanelWidth, this.View.Bounds.Height);
            // The shadow panel's top offset is -20, raised to 0 on iPhone with iOS 7 or later; its
            // height gets 20 more in either case.
            float H = -20;
            if (GaltatiaAppDelegate.Instance().IOSVersion >= 7 && !Galtatia.iOS.Utils.iOSUtils.IsiPad)
            {
                H = H + 20;
            }
			// The shadow panel reaches MenuWidth past the left edge. For a 320-wide iPhone view it
			// starts at x = -276 and is 320 + 552 + 44 = 916 wide.
			shadowPanel.Frame = new CGRect (-MenuWidth, H, this.View.Bounds.Width + MenuWidth*2 + KRightPanelWidth, this.View.Bounds.Height + 20);
		}

		[Outlet]
		UIButton closeMenuButton { get; set; }

		[Outlet]
		UIView closePanel { get; set; }

		[Outlet]
		UIView menuView { get; set; }

		[Outlet]
		UIView shadowPanel { get; set; }

		[Outlet]
		UITableView tableView { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			// Each outlet is disposed and then set to null, so a second call skips those already
			// released.
			if (closeMenuButton != null) {
				closeMenuButton.Dispose ();
				closeMenuButton = null;
			}

			if (closePanel != null) {
				closePanel.Dispose ();
				closePanel = null;
			}

			if (menuView != null) {
				menuView.Dispose ();
				menuView = null;
			}

			if (shadowPanel != null) {
				shadowPanel.Dispose ();
				shadowPanel = null;
			}

			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}
		}
	}
}
