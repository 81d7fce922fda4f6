/*
 * Base controller that installs a left bar button once the view loads. In navigation mode it also
 * adds an edge pan for the side menu, and the button opens the side menu when the controller is
 * its parent's only child, otherwise it pops back. In modal mode, chosen through
 * SetModalBehaviour, the button closes the modal or pops back, HideClose suppresses it, and no pan
 * is added. Pan gestures forward drag offsets to the app delegate's side menu container.
 */
using System;
using CoreGraphics;
using NorleVio.Core.ActionVOs;

using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Common.ViewContext;

using Foundation;
using UIKit;
using Galtatia.iOS.Utils;
using Galtatia.Common.iOSControllers;

namespace Galtatia.iOS.UI
{
	public abstract class GaltatiaViewController : GaltatiaBaseViewController
	{
		/// <summary>
		/// Selects modal rather than navigation buttons in ViewDidLoad, and turns off the network
		/// error panel on iPad.
		/// </summary>
		protected Boolean ModalBehaviour;
		/// <summary>
		/// Read only in modal mode: when true, the button that was built is never set.
		/// </summary>
		public Boolean HideClose;
		
		// Keeps track of the starting nav offset.
		private nfloat startNavigationDraggingX = 0;
		
		public GaltatiaViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}
		
		public GaltatiaViewController(ActionResponse response, string nibName, NSBundle bundle) : base(response, nibName, bundle)
		{
		}
		
		/// <summary>
		/// Must be called before the view loads, because ViewDidLoad reads ModalBehaviour only
		/// once.
		/// </summary>
		public void SetModalBehaviour()
		{
			ModalBehaviour = true;
			ShowLogo = false;
		}
		
		protected override void Dispose(bool disposing)
		{
			
			CoreContext.CoreContextManager.Logger.LogTrace("GaltatiaViewController::Dispose", "Dispose");
			base.Dispose(disposing);
			CoreContext.CoreContextManager.Logger.LogTrace("GaltatiaViewController::Dispose", "Dispose");
		}
		
		private void ApplyNavigationBehaviour()
		{		
			AddPanGesture();

			UIButton leftButton;

			// A parent with at most one child means this controller is the root of its stack, so
			// the button opens the side menu instead of going back. With no parent, the back
			// button is used.
			if((this.ParentViewController != null)  && (this.ParentViewController.ChildViewControllers.Length <= 1))
			{
				leftButton = new UIButton(UIButtonType.Custom);
				
				UIImage image = UIImage.FromBundle(DefaultNavigationMenuButtonImage);
	
                leftButton.SetImage(image, UIControlState.Normal);
				leftButton.Frame = new CGRect (0, 0, image.Size.Width, image.Size.Height);
				leftButton.BackgroundColor = UIColor.Clear;
				leftButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_OPEN_MAIN_MENU;

				leftButton.TouchUpInside += (object a,EventArgs b) =>
				{
					OpenSideMenu();
				};
			}
			else
			{
				leftButton = new UIButton(UIButtonType.Custom);
			
				UIImage image = UIImage.FromBundle(DefaultNavigationBackButtonImage);
			
	            leftButton.SetImage(image, UIControlState.Normal);
				leftButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_BACK;
				leftButton.Frame = new CGRect (0, 0, image.Size.Width, image.Size.Height);
				leftButton.BackgroundColor = UIColor.Clear;
                leftButton.TouchUpInside += HandleLeftBarButtonPressed;
			}
		    leftButton.SetAccessibilityId("action_bar_up_navigation");
			
			SetLeftButton(leftButton);
		}
		
		private void ApplyModalBehaviour()
		{
			ShowLogo = false;

			UIButton leftButton;
			
			// Same root test as navigation mode: the root calls ModalClosed and then closes the
			// whole modal, while deeper screens pop back.
			if(this.ParentViewController.ChildViewControllers.Length <= 1)
			{
		        leftButton = new UIButton(UIButtonType.Custom);
			
				UIImage image = UIImage.FromBundle(DefaultNavigationCloseButtonImage);
			
				leftButton.Frame = new CGRect (0, 0, image.Size.Width, image.Size.Height);
				leftButton.BackgroundColor = UIColor.Red;
                leftButton.SetImage(image, UIControlState.Normal);
				leftButton.BackgroundColor = UIColor.Clear;
				leftButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
				leftButton.TouchUpInside += (object a,EventArgs b) =>
				{
					ModalClosed();
					GaltatiaAppDelegate.Instance().CloseModalViewController(false);
				};
			}
			else
			{
				leftButton = new UIButton(UIButtonType.Custom);
				UIImage image = UIImage.FromBundle(DefaultNavigationBackButtonImage);
				leftButton.Frame = new CGRect (0, 0, image.Size.Width, image.Size.Height);
                leftButton.SetImage(image, UIControlState.Normal);
				leftButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_BACK;
				leftButton.BackgroundColor = UIColor.Clear;
                leftButton.TouchUpInside += HandleLeftBarButtonPressed;
			}
		    leftButton.SetAccessibilityId("action_bar_up_navigation");

			if (!HideClose)
			{
				SetLeftButton(leftButton);
			}
		}
	
		public override void ViewDidLoad ()
		{

			base.ViewDidLoad ();
				
			// Only the navigation branch calls AddPanGesture, so modal controllers cannot drag
			// open the side menu.
			if (ModalBehaviour)
				ApplyModalBehaviour ();
			else 
				ApplyNavigationBehaviour ();
		}
		
		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);
			
			if((this.NavigationController != null) && (this.NavigationController.NavigationBar != null))
				this.NavigationController.NavigationBar.SetNeedsLayout();
		}
		
		public virtual void OpenSideMenu()
		{
			if(GaltatiaAppDelegate.Instance().SideMenuContainerViewController != null)
				GaltatiaAppDelegate.Instance().SideMenuContainerViewController.ToggleSideMenu();
		}
		
		/// <summary>
		/// The gesture only receives touches that start in the leftmost tenth of the view and only
		/// while ShouldAllowLHNDrag returns true; e.g. on a 320-wide view only touches with x below
		/// 32 start a drag.
		/// </summary>
		protected void AddPanGesture()
		{
			UIPanGestureRecognizer gesture = new UIPanGestureRecognizer();
			gesture.AddTarget(() => HandleDrag(gesture));
			gesture.ShouldReceiveTouch += (UIGestureRecognizer r,UITouch t) =>
			{
				return ShouldAllowLHNDrag() && t.LocationInView(this.View).X < this.View.Frame.Width / 10;
			};
			this.View.AddGestureRecognizer(gesture);
		}

		/// <summary>
		/// Does nothing without a side menu container. Began records the start translation and
		/// starts the pan, and Ended passes the final translation. Any other active state, such as
		/// Changed, moves the menu to the current offset; Cancelled, Possible and Failed are
		/// ignored.
		/// </summary>
		protected virtual void HandleDrag (UIPanGestureRecognizer recognizer)
		{	
			if (GaltatiaAppDelegate.Instance().SideMenuContainerViewController == null)
				return;

			// Ends editing on every gesture event, so the keyboard is dismissed while the menu is
			// dragged.
			this.View.EndEditing(true);
			
			if (recognizer.State == UIGestureRecognizerState.Began)
			{
				startNavigationDraggingX = recognizer.TranslationInView(this.View).X;
				GaltatiaAppDelegate.Instance().SideMenuContainerViewController.StartLeftNavigationPan(startNavigationDraggingX);
			}
			else if (recognizer.State == UIGestureRecognizerState.Ended)
			{
				GaltatiaAppDelegate.Instance().SideMenuContainerViewController.EndLeftNavigationPan(recognizer.TranslationInView(this.View).X);
			}
			else if (!((recognizer.State == UIGestureRecognizerState.Cancelled) || (recognizer.State == UIGestureRecognizerState.Possible) || (recognizer.State == UIGestureRecognizerState.Failed)))
			{
				GaltatiaAppDelegate.Instance().SideMenuContainerViewController.ShowLeftNavigationForOffset(recognizer.TranslationInView(this.View).X);
			}
		}
		
		/// <summary>
		/// The network error panel is hidden only for modal controllers on iPad.
		/// </summary>
		protected override bool ShouldShowNetworkErrorPanel ()
		{
			if (iOSUtils.IsiPad && ModalBehaviour)
			{
				return false;
			}
			else 
				return true;
		}

		/// <summary>
		/// Override and return false to block the edge pan.
		/// </summary>
		public virtual bool ShouldAllowLHNDrag()
		{
			return true;
		}

		/// <summary>
		/// Hook run just before a root modal controller closes itself through its close button.
		/// </summary>
		public virtual void ModalClosed()
		{
			
		}
		
		/// <summary>
		/// The default back action pops with animation and does nothing outside a navigation
		/// controller.
		/// </summary>
		protected virtual void HandleLeftBarButtonPressed (object sender, EventArgs e)
		{
			if(this.NavigationController != null)
			{
                this.NavigationController.PopViewController(true);
            }
		}
	}
}
