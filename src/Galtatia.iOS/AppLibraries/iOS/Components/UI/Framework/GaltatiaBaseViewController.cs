/*
 * Base view controller for the app's screens. In ViewDidLoad it puts a logo in the navigation
 * title, styles the bar by iOS version, subscribes to network availability changes and adds an
 * optional right bar button. One error panel at a time is created on demand at the top of the view
 * when the network is down or a message is shown. The panel is kept full-width during layout and
 * is removed when the network returns or the controller is disposed. A flag tracks the network
 * subscription so it is added and removed at most once each.
 */
using System;
using UIKit;
using Foundation;
using Galtatia.Common.Entities;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Galtatia.Common.Utils;
using CoreAnimation;
using Galtatia.Common;
using Galtatia.Common.PlatformServices;
using ObjCRuntime;
using Galtatia.Common.Resources;
using NorleVio.Core.ActionVOs;
using NorleVio.IOS.Core;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public class GaltatiaBaseViewController : IOSViewController
	{
		protected UIColor DefaultNavigationTextColour = UIColorExtensions.GaltatiaBlue();
		protected UIColor DefaultNavigationTextSelectedColour = UIColorExtensions.GaltatiaGrey();
		protected UIColor DefaultNavigationBackgroundColour = UIColorExtensions.NavBarColour();

		protected string DefaultNavigationBackgroundImage ="Galtatia.UI/TitleBar/header_background.png";
		protected string DefaultNavigationLogoImage ="Galtatia.UI/TitleBar/header_galtatia_logo.png";
		protected string DefaultNavigationLogoiPadImage ="Galtatia.UI/TitleBar/galtatia_logo_ipad.png";
		protected string DefaultNavigationMenuButtonImage ="Galtatia.UI/TitleBar/header_btn_menu.png";
		protected string DefaultNavigationBackButtonImage ="Galtatia.UI/TitleBar/header_btn_back.png";
		protected string DefaultNavigationCloseButtonImage ="Galtatia.UI/TitleBar/navbar_button_x.png";

        protected bool ShowLogo = true;

		protected UIButton navigationButton;

		/// <summary>
		/// Holds the single error panel; null means no panel is on screen.
		/// </summary>
		protected BaseErrorPanelView errorPanelView = null;
        
		/// <summary>
		/// True while HandleNetworkAvailabilityUpdated is subscribed to NetworkServiceManager.
		/// </summary>
		private bool networkEventsAdded = false;

		public GaltatiaBaseViewController (string nibName, NSBundle bundle):base(nibName, bundle)
		{
		}
		
		public GaltatiaBaseViewController (ActionResponse response, string nibName, NSBundle bundle):base(response, nibName, bundle)
		{
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);

			if (disposing) {
				// Unsubscribing stops the shared network manager's event from calling into a
				// disposed controller.
				AddNetworkEventHandlers (false);
				if(errorPanelView!=null)
				{
					errorPanelView.RemoveFromSuperview();
					errorPanelView.Dispose();
					errorPanelView = null;
				}
			}
		}

		protected void SetPreferedPopoverSize(CGSize size)
		{
			this.PreferredContentSize = size;
		}
		
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			if (ShowLogo) {
				string image = DefaultNavigationLogoImage;
				if(iOSUtils.IsiPad) {
					image = DefaultNavigationLogoiPadImage;
				}
				var imageView = new UIImageView(UIImage.FromBundle(image));
				NavigationItem.TitleView = imageView;
			}
			// On iOS 7 and later, content no longer extends under the navigation bar.
			if ((GaltatiaAppDelegate.Instance ().IOSVersion) >= 7.0f)
				this.EdgesForExtendedLayout = UIRectEdge.None;

			AddNetworkEventHandlers (true);

			// Before iOS 7 the bar gets a background image; from iOS 7 it is made opaque and
			// tinted instead.
			if ((GaltatiaAppDelegate.Instance ().IOSVersion) < 7.0f) {
				if (NavigationController != null) {
					NavigationController.NavigationBar.SetBackgroundImage (UIImage.FromBundle (DefaultNavigationBackgroundImage), UIBarMetrics.Default);
				}
			} else {
				if (NavigationController != null) {
					NavigationController.NavigationBar.Translucent = false;
					NavigationController.NavigationBar.BarTintColor = DefaultNavigationBackgroundColour;
				}
			}

			// If the network is already down when the view loads, the panel appears at once
			// without sliding in.
			if(!NetworkServiceManager.Instance.NetworkAvailable) {
				ShowNetworkUnavailableErrorPanel(false);
			}

			// Subclasses add a right bar button by overriding RightButton; null adds nothing.
			UIButton rightBtn = RightButton ();
			if (rightBtn != null) {
				SetRightButton (rightBtn);
			}

		}

		protected void SetRightButton(UIView rightView) {
			var padder = new UIBarButtonItem(UIBarButtonSystemItem.FixedSpace);
			// On iOS 7 and later a negative fixed space (-6 on iPad, -11 otherwise) pulls the
			// custom view toward the screen edge; earlier versions keep a zero-width spacer.
			if ((GaltatiaAppDelegate.Instance ().IOSVersion) >= 7.0f) {
				if(iOSUtils.IsiPad)
					padder.Width = -6;
				else
					padder.Width = -11;
			}

			this.NavigationItem.SetRightBarButtonItems(new UIBarButtonItem[] {
				padder, new UIBarButtonItem(rightView)
			}, true);
		}

		protected void SetLeftButton(UIView leftView) {
			var padder = new UIBarButtonItem(UIBarButtonSystemItem.FixedSpace);
			if ((GaltatiaAppDelegate.Instance ().IOSVersion) >= 7.0f) {
				if(iOSUtils.IsiPad)
					padder.Width = -6;
				else
					padder.Width = -11;
			}
			this.NavigationItem.SetLeftBarButtonItems(new UIBarButtonItem[] {
				padder, new UIBarButtonItem(leftView)
			}, true);
		}

		public virtual UIButton RightButton ()
		{
			return null;
		}

		public override void ViewDidUnload()
		{
			base.ViewDidUnload();
		}

		public override bool ShouldAutorotateToInterfaceOrientation (
			UIInterfaceOrientation toInterfaceOrientation)
		{
			// iPad allows only the two landscape orientations and other devices only portrait,
			// matching GetSupportedInterfaceOrientations.
			if (iOSUtils.IsiPad)
				return toInterfaceOrientation == UIInterfaceOrientation.LandscapeRight ||
					toInterfaceOrientation == UIInterfaceOrientation.LandscapeLeft;
			else
				return toInterfaceOrientation == UIInterfaceOrientation.Portrait;
		}

		public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations ()
		{
			if (iOSUtils.IsiPad) {
				return UIInterfaceOrientationMask.Landscape;
			}
			else {
				return UIInterfaceOrientationMask.Portrait;
			}
		}

		protected void CheckNetworkPanel ()
		{
			if(errorPanelView !=null)
			{
				View.BringSubviewToFront(errorPanelView);
			}
		}

		/// <summary>
		/// Subclasses return false to suppress the network-unavailable panel.
		/// </summary>
		protected virtual bool ShouldShowNetworkErrorPanel()
		{
			return true;
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);

			if (errorPanelView != null) {
				// Keeps the panel's X, pins it to the top and stretches it to the current view
				// width, then lays out its text again.
				CGRect frame = new CGRect (errorPanelView.Frame.X, 0, View.Bounds.Width, errorPanelView.Frame.Height);
				errorPanelView.Frame = frame;
				errorPanelView.LayoutString (false);
			}
		}

		public override void ViewWillLayoutSubviews ()
		{
			base.ViewWillLayoutSubviews ();

			if (errorPanelView != null) {
				errorPanelView.Frame = new CGRect (0, 0, View.Bounds.Width, errorPanelView.Frame.Height);
				errorPanelView.LayoutString (false);
			}
		}

		public void ShowNetworkUnavailableErrorPanel (bool animated=true)
		{
			if(ShouldShowNetworkErrorPanel())
			{
				ShowErrorPanelWithMessage (CommonResources.GALTATIA_UI_NETWORK_UNAVAILABLE, animated);
			}
		}

		public virtual void ShowErrorPanelWithMessage (string message, bool animated = true)
		{
			// A second call does not add another panel; it only replaces the message on the
			// existing one.
			if(errorPanelView==null)
			{
				nfloat panelYOffset = 0;
				errorPanelView = ErrorPanelManager.Instance().ErrorPanelFactory.CreateErrorPanel(View);
				// When animated, the panel starts just above the view and slides to y = 0 over 0.3
				// seconds. A 40-point panel, for example, starts at y = -40.
				if(animated)
				{
					panelYOffset = -errorPanelView.Frame.Height;
				}
				errorPanelView.Frame = new CGRect(0, panelYOffset, View.Bounds.Width, errorPanelView.Frame.Height);
				errorPanelView.Initialise(message);
				View.AddSubview(errorPanelView);
				if(animated)
				{
					UIView.Animate(0.3,
						() => {
							errorPanelView.Frame = new CGRect(0, 0, errorPanelView.Frame.Width, errorPanelView.Frame.Height);
						}	
					);
				}

			}
            else
            {
                errorPanelView.UpdateMessage(message);
            }
		}

		public void HideErrorPanel(bool animated)
		{
			if(errorPanelView !=null)
			{
				if(animated)
				{
					// Slides the panel up by its own height and removes and disposes it only after
					// the animation completes.
					UIView.Animate(0.3,
					       () => { 
						errorPanelView.Frame = new CGRect(0, -errorPanelView.Frame.Height, errorPanelView.Frame.Width, errorPanelView.Frame.Height);
					},
					() => { 
						RemoveErrorPanelView();
					}	
					);
				}
				else
				{
					RemoveErrorPanelView();
				}
			}
		}

		private void RemoveErrorPanelView()
		{
			if(errorPanelView != null)
			{
				errorPanelView.RemoveFromSuperview();
				errorPanelView.Dispose();
				errorPanelView = null;
			}
		}

		private void AddNetworkEventHandlers(bool addHandlers)
		{
			// Does nothing when the requested state already holds, so the handler is never added
			// twice or removed when absent.
			if (networkEventsAdded != addHandlers) {
				if (addHandlers) {
					NetworkServiceManager.Instance.NetworkAvailabilityUpdated += HandleNetworkAvailabilityUpdated;
				} else {
					NetworkServiceManager.Instance.NetworkAvailabilityUpdated -= HandleNetworkAvailabilityUpdated;
				}

				networkEventsAdded = addHandlers;
			}
		}

		protected virtual void HandleNetworkAvailabilityUpdated (bool available)
		{
			// Slides the panel in when the network drops and out when it returns.
			if(!available)
			{
				ShowNetworkUnavailableErrorPanel();
			}
			else
			{
				HideErrorPanel(true);
			}
		}
	}
}
