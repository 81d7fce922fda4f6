using System;
using CoreGraphics;
using Foundation;
using UIKit;
using NorleVio.Core.ActionVOs;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Base of every screen: a view controller made from its nib, which may be opened with the response of the
	/// command that led to it, and which keeps the buttons and views of its navigation bar.
	/// </summary>
	public class IOSViewController : UIViewController
	{
		#region Constants

		/// <summary>
		/// The same paths appear among GaltatiaBaseViewController's default images.
		/// </summary>
		const string NavigationBackButtonImage = "Galtatia.UI/TitleBar/header_btn_back.png";
		const string NavigationCloseButtonImage = "Galtatia.UI/TitleBar/navbar_button_x.png";

		#endregion

		#region Members

		/// <summary>
		/// Null when the screen was made with the nib-only constructor.
		/// </summary>
		protected ActionResponse actionResponse;

		private UIButton closeNavigationButton;
		private UIButton defaultModalCloseButton;
		private UIButton backButton;
		private UIButton leftNavigationButton;

		#endregion

		#region Constructors

		public IOSViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public IOSViewController(ActionResponse response, string nibName, NSBundle bundle) : base(nibName, bundle)
		{
			actionResponse = response;
		}

		#endregion

		#region Navigation bar buttons and views

		/// <summary>
		/// The button on the left of the navigation bar: the one the screen sets, else the one its navigation behaviour
		/// put there (the menu or back button).
		/// </summary>
		public UIButton leftButton
		{
			get
			{
				// A button the screen has set wins. Otherwise the first bar item whose custom view
				// is a UIButton is returned, or null if there is none.
				if (leftNavigationButton == null && NavigationItem.LeftBarButtonItems != null)
				{
					foreach (UIBarButtonItem item in NavigationItem.LeftBarButtonItems)
					{
						if (item.CustomView is UIButton)
						{
							return (UIButton)item.CustomView;
						}
					}
				}
				return leftNavigationButton;
			}
			set { leftNavigationButton = value; }
		}

		/// <summary>
		/// The menu (or back) button the screen puts on the left of the navigation bar.
		/// </summary>
		public UIButton btnMenu { get; set; }

		/// <summary>
		/// The view of the left of the navigation bar that the grocery navigation bar gives the screen (its menu or back button).
		/// </summary>
		public UIView navBarLeftButton { get; set; }

		/// <summary>
		/// The basket bar the grocery navigation bar shows for the screen.
		/// </summary>
		public UIView basketBarView { get; set; }

		/// <summary>
		/// The button that closes the screen when it is shown modally; made on first use.
		/// </summary>
		public UIButton closeNavButton
		{
			get
			{
				if (closeNavigationButton == null)
				{
					// This is made apart from DefaultModalCloseButton, so both can sit in
					// different bars at once; a view has only one superview.
					closeNavigationButton = CreateCloseButton();
				}
				return closeNavigationButton;
			}
			set
			{
				closeNavigationButton = value;
			}
		}

		/// <summary>
		/// The close button of a screen shown modally; made on first use.
		/// </summary>
		public UIButton DefaultModalCloseButton
		{
			get
			{
				if (defaultModalCloseButton == null)
				{
					defaultModalCloseButton = CreateCloseButton();
				}
				return defaultModalCloseButton;
			}
			set
			{
				defaultModalCloseButton = value;
			}
		}

		/// <summary>
		/// The back button: pops the screen off its navigation controller; made on first use.
		/// </summary>
		public UIButton leftBarBackButton
		{
			get
			{
				if (backButton == null)
				{
					backButton = CreateNavigationButton(NavigationBackButtonImage);
					backButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_BACK;
					// The handler is attached only when the button is made, so reading the
					// property again never stacks handlers.
					backButton.TouchUpInside += HandleBackButtonPressed;
				}
				return backButton;
			}
		}

		private UIButton CreateCloseButton()
		{
			UIButton button = CreateNavigationButton(NavigationCloseButtonImage);
			button.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
			button.TouchUpInside += HandleCloseButtonPressed;
			return button;
		}

		private UIButton CreateNavigationButton(string imageName)
		{
			UIImage image = UIImage.FromBundle(imageName);
			UIButton button = new UIButton(UIButtonType.Custom);
			button.SetImage(image, UIControlState.Normal);
			// The image must exist in the bundle, because the button is sized from it.
			button.Frame = new CGRect(0, 0, image.Size.Width, image.Size.Height);
			button.BackgroundColor = UIColor.Clear;
			return button;
		}

		private void HandleBackButtonPressed(object sender, EventArgs e)
		{
			// Does nothing when the screen is not inside a navigation controller.
			if (NavigationController != null)
			{
				NavigationController.PopViewController(true);
			}
		}

		private void HandleCloseButtonPressed(object sender, EventArgs e)
		{
			// Every close button closes without animation.
			GaltatiaAppDelegate.Instance().CloseModalViewController(false);
		}

		#endregion

		#region Nibs

		/// <summary>
		/// Loads the view of the nib, its first object.
		/// </summary>
		protected UIView LoadViewFromNib(string nibName, UIView parent)
		{
			return UIViewExtensions.LoadViewFromNib(nibName, parent);
		}

		#endregion
	}
}
