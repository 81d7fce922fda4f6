using System;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The window's root: holds the app's navigation controller, whose root is the selected screen, and shows one
	/// modal screen at a time in a navigation controller of its own (a form sheet over a mask on the iPad).
	/// </summary>
	public class GaltatiaContainerViewController : UIViewController
	{
		#region Members

		protected UINavigationController navController;
		protected UINavigationController modalNavController;
		protected UIViewController modalViewController;
		protected UIView popoverMask;

		/// <summary>
		/// Whether tapping outside the modal screen (on the iPad's mask) closes it; a screen clears it while it must stay.
		/// </summary>
		public bool canDismissModal = true;

		#endregion

		#region Constructor

		public GaltatiaContainerViewController()
		{
			navController = new UINavigationController();
		}

		#endregion

		#region Properties

		public UINavigationController NavController
		{
			get { return navController; }
		}

		public UINavigationController ModalNavController
		{
			get { return modalNavController; }
		}

		#endregion

		#region View lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			AddChildViewController(navController);
			navController.View.Frame = View.Bounds;
			View.AddSubview(navController.View);
			navController.DidMoveToParentViewController(this);

			if (iOSUtils.IsiPad)
			{
				popoverMask = new UIView(View.Bounds);
				popoverMask.BackgroundColor = UIColorExtensions.OverlayShadowColour();
				popoverMask.Alpha = 0;
				popoverMask.Hidden = true;
				popoverMask.AddGestureRecognizer(new UITapGestureRecognizer(HandlePopoverMaskTapped));
				View.AddSubview(popoverMask);
			}
		}

		public override bool ShouldAutorotate()
		{
			UIViewController topViewController = TopViewController();
			return topViewController != null ? topViewController.ShouldAutorotate() : base.ShouldAutorotate();
		}

		public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations()
		{
			UIViewController topViewController = TopViewController();
			return topViewController != null ? topViewController.GetSupportedInterfaceOrientations() : base.GetSupportedInterfaceOrientations();
		}

		/// <summary>
		/// The screen the user sees: the top of the modal navigation controller when one is shown, else of the app's.
		/// </summary>
		protected virtual UIViewController TopViewController()
		{
			if (modalNavController != null)
			{
				return modalNavController.TopViewController;
			}
			return navController.TopViewController;
		}

		#endregion

		#region Selecting screens

		/// <summary>
		/// Shows the screen: goes back to it when it is already in the navigation stack, else makes it the stack's root.
		/// </summary>
		public void SelectViewController(UIViewController vc)
		{
			if (Array.IndexOf(navController.ViewControllers, vc) >= 0)
			{
				if (navController.TopViewController != vc)
				{
					navController.PopToViewController(vc, true);
				}
			}
			else
			{
				navController.SetViewControllers(new UIViewController[] { vc }, false);
			}
		}

		#endregion

		#region Modal screens

		/// <summary>
		/// Shows the screen modally, as the root of a navigation controller of its own; on the iPad as a form sheet of
		/// popoverSize over the mask, unless it is the iPhone app shown on an iPad (iPhoneAppiniPad).
		/// </summary>
		public virtual void ShowModalViewController(UIViewController vc, bool animated, CGSize popoverSize, bool iPhoneAppiniPad = false)
		{
			if (modalNavController != null)
			{
				CloseModalViewController(false);
			}

			modalViewController = vc;
			modalNavController = new UINavigationController(vc);

			if (iOSUtils.IsiPad && !iPhoneAppiniPad)
			{
				modalNavController.ModalPresentationStyle = UIModalPresentationStyle.FormSheet;
				if (popoverSize != CGSize.Empty)
				{
					modalNavController.PreferredContentSize = popoverSize;
				}
				ShowPopoverMask(true);
			}

			PresentViewController(modalNavController, animated, null);
		}

		/// <summary>
		/// Closes the modal screen, then tells it (ModalClosed) when it is a GaltatiaModalViewController.
		/// </summary>
		public void CloseModalViewController(bool animated)
		{
			if (modalNavController == null)
			{
				return;
			}

			UIViewController closedViewController = modalViewController;

			DismissViewController(animated, null);
			ShowPopoverMask(false);

			modalNavController = null;
			modalViewController = null;
			canDismissModal = true;

			GaltatiaModalViewController closedModal = closedViewController as GaltatiaModalViewController;
			if (closedModal != null)
			{
				closedModal.ModalClosed();
			}
		}

		private void ShowPopoverMask(bool show)
		{
			if (popoverMask != null)
			{
				View.BringSubviewToFront(popoverMask);
				popoverMask.Hidden = !show;
				popoverMask.Alpha = show ? 1 : 0;
			}
		}

		private void HandlePopoverMaskTapped()
		{
			if (canDismissModal)
			{
				CloseModalViewController(true);
			}
		}

		#endregion
	}
}
