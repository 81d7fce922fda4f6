/*
 * Sets up the abstract app delegate: Initialise first runs the base IOSDelegate setup and creates
 * a RegisterUser, then builds a full-screen window whose root is a container view controller.
 * Subclasses can replace that container. Once built, the container takes every navigation and
 * modal request the delegate forwards, and its navigation controllers are exposed here. Subclasses
 * supply the main view controller and may override the user manager and side menu source, which
 * return null here. Other code reaches the delegate through the static Instance().
 */
using System;
using UIKit;
using NorleVio.IOS.Core;
using Galtatia.iOS.UI;
using Galtatia.Common;
using Galtatia.Common.Entities;
using Settings;
using Foundation;
using Galtatia.Common.Resources;
using NorleVio.Core.Logger;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public abstract class GaltatiaAppDelegate : IOSDelegate
	{
		/// <summary>
		/// Created in InitialiseCCube, so it stays null until Initialise has run.
		/// </summary>
		public RegisterUser registerUser;
		
		protected UIWindow window;

		protected GaltatiaContainerViewController containerViewController;

		public abstract UIViewController MainViewController();

		public GaltatiaAppDelegate ()
		{
		}

		public GaltatiaContainerViewController ContainerViewController
		{
			get
			{
				return containerViewController;
			}
		}

		public GaltatiaSideMenuContainerViewController SideMenuContainerViewController
		{
			get
			{
				// Null when the container built by CreateContainerViewController is not the
				// side-menu subtype.
				return containerViewController as GaltatiaSideMenuContainerViewController;
			}
		}

		public RegisterUser RegisterUser {
			get {
				return registerUser;
			}
		}
		
		protected override void Initialise(LogTypes logTypes, LogLevels logLevels, NorleVio.Core.SystemProfile.SystemProfileInfo profileInfo)
		{			
			// Core setup runs before the window and container are built, and the trace is written
			// only after both have finished.
			InitialiseCCube(logTypes, logLevels, profileInfo);
			InitialiseUI ();
			NorleVio.Core.Common.CoreContext.CoreContextManager.Logger.LogTrace("GaltatiaAppDelegate::Initialise", "Initialise");
		}
		
		protected void InitialiseCCube(LogTypes logTypes, LogLevels logLevels, NorleVio.Core.SystemProfile.SystemProfileInfo profileInfo)
		{
			base.Initialise(logTypes, logLevels, profileInfo);
			registerUser = new RegisterUser ();
		}

		protected void InitialiseUI()
		{
			window = new UIWindow (UIScreen.MainScreen.Bounds);
			
			// Subclasses override CreateContainerViewController to supply another container, and
			// SetRootViewController to attach a different root.
			containerViewController = CreateContainerViewController ();
			
			SetRootViewController ();
		}

		protected virtual void SetRootViewController()
		{
			window.RootViewController = containerViewController;
		}

		protected virtual GaltatiaContainerViewController CreateContainerViewController()
		{
			return new GaltatiaContainerViewController ();
		}

		protected override void ShowViewController(IOSViewController viewController)
		{
		}

		public virtual IUserManager UserManager()
		{
			return null;
		}

		public virtual UITableViewSource SideMenuSource()
		{
			return null;
		}

		public void ShowError(string title, string message)
		{
			string okButtonTitle = CommonResources.OK;

			UIAlertView alert = new UIAlertView(title, message, null, okButtonTitle, (string[])null);
			alert.Show();
		}

		public static GaltatiaAppDelegate Instance()
		{
			// Returns null when the application's delegate is not a GaltatiaAppDelegate.
			return UIApplication.SharedApplication.Delegate as GaltatiaAppDelegate;
		}

		public virtual void SelectViewController(UIViewController vc)
		{
			containerViewController.SelectViewController (vc);
		}

		public virtual void ShowModalViewController(UIViewController vc, bool animated=true,bool iPhoneAppiniPad=false)
		{
			// Forwards to the four-argument overload with CGSize.Empty as the popover size.
			ShowModalViewController (vc, animated, CGSize.Empty, iPhoneAppiniPad);
		}

		public virtual void ShowModalViewController(UIViewController vc, bool animated, CGSize popoverSize,bool iPhoneAppiniPad = false)
		{
			containerViewController.ShowModalViewController (vc, animated, popoverSize,iPhoneAppiniPad);
		}

		public virtual void CloseModalViewController(bool iPhoneAppiniPad=false) 
		{
			containerViewController.CloseModalViewController (iPhoneAppiniPad);
		}

		public UINavigationController NavController {
			get { return containerViewController.NavController; }
		}


		public UINavigationController ModalNavController {
			get { return containerViewController.ModalNavController; }
		}
        #region Properties

        public override UIWindow Window {
            // Exported as the Objective-C window property so UIKit reads the window created in
            // InitialiseUI; it is null before that.
            [Export ("window")]
            get { return window; }
        }
        #endregion
	}
}
