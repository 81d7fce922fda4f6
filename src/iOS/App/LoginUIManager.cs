/*
 * Shows the sign-in and registration screens and asks the user to confirm sign-out, through one
 * lazily created shared instance. Each show call builds a new view controller and passes it to the
 * AppDelegate modal presenter, with a fixed sheet size on iPad. Sign-out goes to AppDelegate only
 * after the user confirms. Sign-in state and customer name are read from the resolved
 * IGroceryController on every call, not cached here.
 */
using Foundation;
using UIKit;
using MonoTouch.Dialog;
using Leanplum;
using Galtatia.iOS.UI;
using CoreGraphics;
using Grocery.Resources;
using Grocery.Common;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	public class LoginUIManager : IUserManager
	{
		/// <summary>
		/// Backing field for Instance, created on first access and returned on every later access.
		/// </summary>
		static LoginUIManager loginManager;

		private LoginUIManager()
		{
		}

		public static LoginUIManager Instance
		{
			get
			{
				if (loginManager == null)
					loginManager = new LoginUIManager();
				return loginManager;
			}
		}

		public void ShowLogin(bool animate = true)
		{
			var loginController = new SignInViewController();
			// On iPad the sheet is sized 442 by 288 and uses the caller's animate flag.
			if (iOSUtils.IsiPad)
    			AppDelegate.Instance().ShowModalViewController(loginController, animate, new CGSize(442, 288), false);
			else
				AppDelegate.Instance().ShowModalViewController(loginController, true, false);
		}

		public void ShowRegistration(bool animate = true)
		{
			var regController = new RegistrationViewController();
			if (iOSUtils.IsiPad)
			{
				AppDelegate.Instance().ShowModalViewController(regController, animate, new CGSize(442, 447), false);
			}
			else
				AppDelegate.Instance().ShowModalViewController(regController, true, false);
		}

		public void Logout()
		{
			UIAlertView alert;
			alert = new UIAlertView ();
            alert.Title = string.Empty;
			alert.Message = GroceryResources.LHN_Confirm_sign_out_Message;
			alert.AddButton(GroceryResources.Cancel);
			alert.AddButton(GroceryResources.LHN_Sign_out_Button);

            alert.Clicked += (alertView, b) => {
				// Cancel was added first, so it is index 0 and sign-out is index 1; tapping Cancel
				// only dismisses the alert.
				if (b.ButtonIndex == 1)
                {

                    AppDelegate.Instance().LogOut(true);
				}
			};
			alert.Show ();
		}

		public bool LoggedIn()
		{
			// Resolved on every call, so the result follows the controller's current state.
			return GroceryIOC.Resolve<IGroceryController>().SignedIn();
		}

		public string CustomerName()
		{
			return GroceryIOC.Resolve<IGroceryController>().CustomerName();
		}

		#region IUserManager implementation
		/// <summary>
		/// Parameterless overloads for IUserManager that always animate.
		/// </summary>
		public void ShowLogin()
		{
            this.ShowLogin(true);
        }

		public void ShowRegistration()
		{
            this.ShowRegistration(true);            
		}
		#endregion
    }
}
