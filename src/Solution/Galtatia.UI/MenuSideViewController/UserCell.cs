/*
 * Shows one of two panels at the top of the side menu, chosen by the user manager: signed out
 * shows sign-in and register buttons, signed in shows a greeting with the customer name and a
 * sign-out button. InitCell must be called first, because it stores the manager, builds the
 * sign-in and sign-out buttons in code and wires all three buttons to the manager. UpdateCell then
 * reapplies the resource titles, resizes the buttons and picks which panel is visible.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("UserCell")]
	public class UserCell : UITableViewCell
	{
		/// <summary>
		/// MenuTableViewController reads this fixed 44-point height when it lays the cell out.
		/// </summary>
		public static int CellHeight = 44;
		
		private IUserManager _userManager;

		private UIButton signoutButton;
		private UIButton signinButton;

		public UserCell ()
		{
		}

		public UserCell (nint handle) : base (handle)
		{
		}

		/// <summary>
		/// Inits the user cell.
		/// </summary>
		/// <param name='userManager'>
		/// User manager.
		/// </param>
		public void InitCell (IUserManager userManager)
		{
			this.ContentView.UserInteractionEnabled = false;
			this.SelectionStyle = UITableViewCellSelectionStyle.None;
			this._userManager = userManager;

            registerButton.SetTitle(CommonResources.Registration_Title, UIControlState.Normal);
			backgroundView.BackgroundColor = UIColorExtensions.GaltatiaBlue ();
			
			customerName.Font = UIFontExtensions.HelveticaBoldFont(16);
			// The bold name label stays hidden; the name is shown through customerWelcome's
			// attributed text instead.
			customerName.Hidden = true;

			customerWelcome.Font = UIFontExtensions.HelveticaNeueFont (16);
			
			registerButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
			registerButton.TitleLabel.TextColor = UIColor.White;
			
			// Half of loggedOutView's width minus 10, left edge at x = 10, centred vertically. A
			// 300-wide view gives a 140-wide button centred at x = 80.
			signinButton = GaltatiaButtonExtensions.GaltatiaBlueButton (CommonResources.Signin_Title, new CGSize ((float)loggedOutView.Frame.Width / 2 - 10, 30));
			signinButton.Center = new CGPoint (10 + (float)signinButton.Frame.Width / 2, (float)loggedOutView.Frame.Height / 2);
			signinButton.Font = UIFontExtensions.HelveticaNeueMediumFont (14);
			this.loggedOutView.AddSubview (signinButton);

            signoutButton = GaltatiaButtonExtensions.GaltatiaBlueButton(CommonResources.LHN_Sign_out, new CGSize(75, 30));
			// The centre is placed so the button's right edge sits 15 points in from
			// loggedInView's right edge.
			signoutButton.Center = new CGPoint ((float)loggedInView.Frame.Width - (float)signoutButton.Frame.Width / 2 - 15, (float)loggedInView.Frame.Height / 2);
			this.loggedInView.AddSubview (signoutButton);

			registerButton.SetAccessibilityId("register");
			signinButton.SetAccessibilityId("sign_in");
			signoutButton.SetAccessibilityId("sign_out");

            registerButton.TouchUpInside += (object sender, EventArgs e) =>
            {
                _userManager.ShowRegistration();
            };
			
			signinButton.TouchUpInside += ((object sender, EventArgs e) => {
				_userManager.ShowLogin();
			});
			
			signoutButton.TouchUpInside += ((object sender, EventArgs e) => {
				_userManager.Logout();
			});
		}

		/// <summary>
		/// Updates the cell.
		/// </summary>
		public void UpdateCell ()
		{
            // Titles are set again on every update, so the current resource strings are shown each
            // time.
            registerButton.SetTitle(CommonResources.Registration_Title, UIControlState.Normal);
            signinButton.SetTitle(CommonResources.Signin_Title, UIControlState.Normal);
			signoutButton.SetTitle (CommonResources.LHN_Sign_out, UIControlState.Normal);
			
			NSString text = new NSString (CommonResources.LHN_Sign_out);
			UIStringAttributes myStringAttributes;
		    var stringAttributes = new UIStringAttributes();
			stringAttributes.Font = signoutButton.Font;
			myStringAttributes = stringAttributes;
			
			// Measures the sign-out text in the button's own font; the button becomes that width
			// plus 10 and is re-centred with the same 15-point right margin.
			var size = text.GetSizeUsingAttributes(myStringAttributes);
			
			signoutButton.Frame = new CGRect (signoutButton.Frame.X, signoutButton.Frame.Y, size.Width + 10, signoutButton.Frame.Height);
			signoutButton.Center = new CGPoint ((float)loggedInView.Frame.Width - (float)signoutButton.Frame.Width / 2 - 15, (float)loggedInView.Frame.Height / 2);
			// Only the sign-in button's width is recomputed from loggedOutView; its X stays the
			// same, so its left edge does not move.
			signinButton.Frame = new CGRect (signinButton.Frame.X, signinButton.Frame.Y, (float)loggedOutView.Frame.Width / 2 - 10, signinButton.Frame.Height);
            
			if (_userManager.LoggedIn ()) {
				loggedOutView.Hidden = true;
				loggedInView.Hidden = false;

				customerName.Text = _userManager.CustomerName ();

				// Builds the greeting in two runs: the hello text and a space in the regular font,
				// then the customer name in bold, both white.
				var greeting = new NSMutableAttributedString(CommonResources.LHN_Saltation_Hello + " ", UIFontExtensions.HelveticaNeueFont(16),UIColor.White);

				var name = new NSMutableAttributedString(
					_userManager.CustomerName(),
					UIFontExtensions.HelveticaBoldFont(16),UIColor.White);

				greeting.Append(name);

				customerWelcome.AttributedText = greeting;

				// The welcome label stretches to where the sign-out button starts. A label at x =
				// 15 with the button at x = 200 gets a width of 185.
				customerWelcome.Frame = new CGRect (customerWelcome.Frame.X, customerWelcome.Frame.Y, signoutButton.Frame.X - customerWelcome.Frame.X, customerWelcome.Frame.Height);
			} else {
				loggedOutView.Hidden = false;
				loggedInView.Hidden = true;
			}
		}

		[Outlet]
		UIView backgroundView { get; set; }

		[Outlet]
		UILabel customerName { get; set; }

		[Outlet]
		UILabel customerWelcome { get; set; }

		[Outlet]
		UIView loggedInView { get; set; }

		[Outlet]
		UIView loggedOutView { get; set; }

		[Outlet]
		UIButton registerButton { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			if (backgroundView != null) {
				backgroundView.Dispose ();
				backgroundView = null;
			}

			if (customerName != null) {
				customerName.Dispose ();
				customerName = null;
			}
			
			if (customerWelcome != null) {
				customerWelcome.Dispose ();
				customerWelcome = null;
			}

			if (loggedInView != null) {
				loggedInView.Dispose ();
				loggedInView = null;
			}

			if (loggedOutView != null) {
				loggedOutView.Dispose ();
				loggedOutView = null;
			}

			if (registerButton != null) {
				registerButton.Dispose ();
				registerButton = null;
			}
		}
	}
}
