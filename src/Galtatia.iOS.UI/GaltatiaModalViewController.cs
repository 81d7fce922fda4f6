using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Base of the screens shown modally (GaltatiaAppDelegate.ShowModalViewController): no logo, a close button on
	/// the left of the navigation bar when the screen is the modal's first, a back button when it was pushed on it.
	/// </summary>
	public class GaltatiaModalViewController : GaltatiaBaseViewController
	{
		#region Members

		private UIButton modalCloseButton;

		#endregion

		#region Constructor

		public GaltatiaModalViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
			ShowLogo = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The button that closes the modal screen (through the container, which then calls ModalClosed).
		/// </summary>
		protected UIButton closeButton
		{
			get
			{
				if (modalCloseButton == null)
				{
					UIImage image = UIImage.FromBundle(DefaultNavigationCloseButtonImage);
					modalCloseButton = new UIButton(UIButtonType.Custom);
					modalCloseButton.SetImage(image, UIControlState.Normal);
					modalCloseButton.Frame = new CGRect(0, 0, image.Size.Width, image.Size.Height);
					modalCloseButton.BackgroundColor = UIColor.Clear;
					modalCloseButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
					modalCloseButton.TouchUpInside += HandleCloseButtonPressed;
				}
				return modalCloseButton;
			}
		}

		#endregion

		#region View lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			if (NavigationController != null && NavigationController.ViewControllers.Length > 1 && NavigationController.ViewControllers[0] != this)
			{
				SetLeftButton(leftBarBackButton);
			}
			else
			{
				SetLeftButton(closeButton);
			}
		}

		#endregion

		#region Modal behaviour

		/// <summary>
		/// Whether the side menu may be dragged open over the screen: not over a modal screen.
		/// </summary>
		public virtual bool ShouldAllowLHNDrag()
		{
			return false;
		}

		/// <summary>
		/// Called when the modal screen has been closed.
		/// </summary>
		public virtual void ModalClosed()
		{
		}

		private void HandleCloseButtonPressed(object sender, EventArgs e)
		{
			GaltatiaAppDelegate.Instance().CloseModalViewController(false);
		}

		#endregion
	}
}
