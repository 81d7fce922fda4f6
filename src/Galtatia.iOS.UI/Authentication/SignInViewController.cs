/*
 * Signs the user in from a modal screen. The email and password fields are checked locally and the
 * network is checked; then a provider from UserIdentityManager's SigninActions is updated, and its
 * update or error event lands in SigninUpdated or SigninError. While a request is out, the fields
 * and buttons are disabled and the container's canDismissModal is cleared, so tapping the iPad
 * mask cannot close the screen; SigninComplete undoes both. The signedIn flag is set only on
 * success and lets ModalClosed report a cancelled sign-in.
 */
using System;
using Foundation;
using UIKit;
using NorleVio.Core.ActionVOs;
using NorleVio.IOS.Core.External;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The sign-in screen, shown modally (LoginUIManager.ShowLogin): email and password, Sign in, Register, and the
	/// modal's close button to cancel. Sign in runs through UserIdentityManager's SigninActions.
	/// </summary>
	[Register("SignInViewController")]
	public class SignInViewController : GaltatiaModalViewController
	{
		#region Members

		private SigninProvider signinProvider;
		/// <summary>
		/// It stays false until a success event, so closing the screen after a failure is reported
		/// as a cancel.
		/// </summary>
		private bool signedIn = false;

		#endregion

		#region Constructor

		public SignInViewController() : base("SignInViewController", null)
		{
			SetPreferedPopoverSize(new CoreGraphics.CGSize(442, 288));
			signinProvider = UserIdentityManager.Instance().SigninActions.CreateProvider() as SigninProvider;
			signinProvider.ProviderUpdateError += new ProviderUpdateHandler(this.SigninError);
			signinProvider.ProviderUpdated += new ProviderUpdateHandler(this.SigninUpdated);
		}

		#endregion

		#region View lifecycle

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			UserIdentityManager.Instance().SigninTracking.SigninOpened();

			Title = CommonResources.Signin_Title;
			View.BackgroundColor = UIColor.White;

			setupFormField(emailAddress, CommonResources.Email_Placeholder);
			setupFormField(password, CommonResources.Password_Placeholder);

			// Return on the email field moves to the password field, and return on the password
			// field submits the same way the button does.
			emailAddress.ShouldReturn += (UITextField tf) => {
				password.BecomeFirstResponder();
				return true;
			};
			password.ShouldReturn += (UITextField tf) => {
				SignIn(null, null);
				return true;
			};

			signInButton.SetTitle(CommonResources.Signin_Title, UIControlState.Normal);
			signInButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19f);
			signInButton.TouchUpInside += SignIn;

			registerButton.SetTitle(CommonResources.Registration_Title, UIControlState.Normal);
			registerButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
			registerButton.Font = UIFontExtensions.HelveticaNeueFont(16f);
			registerButton.TouchUpInside += ShowRegistration;
			registerButton.Hidden = UserIdentityManager.Instance().UserIdentityOptions.HideRegister;

			AddAccessibilityIDs();
		}

		private void AddAccessibilityIDs()
		{
			emailAddress.SetAccessibilityId("email_address");
			password.SetAccessibilityId("password");
			signInButton.SetAccessibilityId("signin_button");
			registerButton.SetAccessibilityId("register_button");
		}

		private void setupFormField(ValidatedTextField textField, string hint)
		{
			textField.ReturnKeyType = UIReturnKeyType.Done;
			textField.setup();
			textField.Placeholder = hint;
		}

		#endregion

		#region Sign in

		private void SignIn(object sender, EventArgs e)
		{
			// The short-circuit stops at the first bad field, so when the email fails, the
			// password is not checked and shows no error.
			if (!ValidateField(emailAddress) || !ValidateField(password))
			{
				return;
			}

			// Reachability is checked before anything changes; when offline, an alert is shown and
			// the controls stay enabled.
			if (Reachability.ReachabilityForInternet(true).IsReachable)
			{
				HideKeyboard();

				UserIdentityManager.Instance().SigninTracking.SigninAttempt();

				// The field texts are read at tap time, and the same email is later passed on in
				// SigninResponseData.
				signinProvider.SetParams(emailAddress.Text, password.Text);
				signinProvider.Update(true);

				GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = false;
				// Disabling the controls as well keeps a second Sign in from being sent while one
				// request is outstanding.
				EnableControlls(false);
			}
			else
			{
				var alert = new UIAlertView(CommonResources.Signin_Title, "No Network", null, "OK", null);
				alert.SetAccessibilityId("alertdialog");
				alert.Show();
			}
		}

		/// <summary>
		/// Refuses an empty or invalid field, showing the field's own error under it.
		/// </summary>
		private bool ValidateField(ValidatedTextField textField)
		{
			// hideError clears any error left from an earlier failed try.
			if (textField.ValidateField())
			{
				textField.hideError();
				return true;
			}
			textField.ShowTemporaryError();
			return false;
		}

		private void HideKeyboard()
		{
			emailAddress.ResignFirstResponder();
			password.ResignFirstResponder();
		}

		public void EnableControlls(bool enable)
		{
			signInButton.UserInteractionEnabled = enable;
			registerButton.UserInteractionEnabled = enable;
			emailAddress.Enabled = enable;
			password.Enabled = enable;
		}

		private void SigninComplete()
		{
			GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = true;
			EnableControlls(true);
		}

		private void SigninUpdated(ActionResponse response)
		{
			SigninComplete();
			// signedIn is set before the modal may be closed below, so ModalClosed does not report
			// a cancel after a success.
			signedIn = true;

			UserIdentityManager.Instance().SigninTracking.SigninSuccess();
			UserIdentityManager.Instance().SigninActions.ActionSuccess(response, new SigninResponseData { EmailAddress = emailAddress.Text });

			// Without the auto-close option, the screen stays open after a successful sign-in.
			if (UserIdentityManager.Instance().UserIdentityOptions.AutoCloseOnLogin)
			{
				GaltatiaAppDelegate.Instance().CloseModalViewController(false);
			}
		}

		private void SigninError(ActionResponse response)
		{
			SigninComplete();

			UserIdentityManager.Instance().SigninTracking.SigninFailed(response.ResponseVO.StatusCode, response.ResponseVO.StatusInfo);

			// When ActionError returns true, SignIn runs again with the current field values,
			// repeating the validation and the network check.
			if (UserIdentityManager.Instance().SigninActions.ActionError(response))
			{
				SignIn(null, null);
			}
		}

		#endregion

		#region Register

		private void ShowRegistration(object sender, EventArgs e)
		{
			UserIdentityManager.Instance().SigninTracking.Register();
			// The registration flow is started through the user manager instead of being pushed
			// from this screen.
			GaltatiaAppDelegate.Instance().UserManager().ShowRegistration();
		}

		#endregion

		#region Modal behaviour

		public override void ModalClosed()
		{
			// Closing by the close button or the mask before a success is tracked as a cancelled
			// sign-in.
			if (!signedIn)
			{
				UserIdentityManager.Instance().SigninTracking.SignInCancelled();
			}
		}

		protected override bool ShouldShowNetworkErrorPanel()
		{
			return UserIdentityManager.Instance().UserIdentityOptions.ShowErrorPanel;
		}

		#endregion

		#region Outlets

		[Outlet]
		EmailValidatedTextField emailAddress { get; set; }

		[Outlet]
		PasswordValidatedTextField password { get; set; }

		[Outlet]
		UIButton registerButton { get; set; }

		[Outlet]
		UIButton signInButton { get; set; }

		#endregion
	}
}
