/*
 * Runs the first registration screen, where the user enters an email address, enters it again,
 * gives a postcode and either a clubcard number or ticks the box for having no clubcard. Fields
 * are checked as the user types and when editing ends, and Next is enabled only while every
 * required field is valid and both emails match exactly. Tapping Next sends the email, postcode
 * and clubcard to a registration-check provider and locks the form. The provider's success or
 * error event unlocks the form again. On success the results go into the app delegate's shared
 * RegisterUser and the step 2 screen is pushed. One-time layout setup runs in the first
 * ViewDidLayoutSubviews, and keyboard observers are used only on phone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using MonoTouch.Dialog;
using MonoTouch.Dialog.Utilities;
using Foundation;
using UIKit;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdRequestVOs;
using NorleVio.Grocery.Entity;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Logger;
using NorleVio.IOS.Core;
using NorleVio.IOS.Core.External;
using Galtatia.Common;
using Galtatia.Common.Managers;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI.Common;
using Galtatia.Common.Providers;
using Galtatia.Common.Entities;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name so the nib can bind its
	/// outlets and actions.
	/// </summary>
	[Register ("RegistrationViewController")]
	public class RegistrationViewController : GaltatiaModalViewController, ScanBarcodeViewController.IDelegate
	{
		/// <summary>
		/// Built in code rather than from the nib, and also serves as the flag that the one-time
		/// setup in ViewDidLayoutSubviews has already run.
		/// </summary>
		private UIButton nextButton;
		/// <summary>
		/// Filled in setupFormField call order (email, confirm, postcode, clubcard), and the
		/// keyboard toolbar's previous and next buttons move through fields by these indices.
		/// </summary>
		private List<ValidatedTextField> validateFields;
		/// <summary>
		/// Set when a field begins editing and cleared by HideKeyboard.
		/// </summary>
		private ValidatedTextField currentField;
		private GaltatiaActivityView busy;
		/// <summary>
		/// Observer tokens added in ViewDidAppear and removed in ViewDidDisappear, on phone only.
		/// </summary>
		private NSObject keyboardClose, keyboardOpen;

		private RegistrationCheckProvider registrationCheckProvider;
	
		public RegistrationViewController () : base ("RegistrationViewController", null)
		{
			SetPreferedPopoverSize(new CoreGraphics.CGSize(442,447)); 
			// The factory result must really be a RegistrationCheckProvider, otherwise the as cast
			// yields null and the subscriptions below throw.
			registrationCheckProvider = UserIdentityManager.Instance().RegistrationCheckActions.CreateProvider() as RegistrationCheckProvider;
			// Both handlers call CheckComplete first, so the form is unlocked whichever way the
			// check ends.
			registrationCheckProvider.ProviderUpdateError += new ProviderUpdateHandler(this.RegistrationCheckError);
			registrationCheckProvider.ProviderUpdated += new ProviderUpdateHandler(this.RegistrationCheckUpdated);
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
		
			UserIdentityManager.Instance ().RegistrationTracking.RegistrationOpened (1);
			
			Title = CommonResources.Registration_Title;
			
			View.BackgroundColor = UIColor.White;
			validateFields = new List<ValidatedTextField>();
			
			// Normal shows the empty box and Selected shows the tick, and ClubcardCheckAction
			// flips Selected.
			noClubcardButton.SetImage(UIImage.FromBundle("Galtatia.UI/Registration/registration_tick_box_empty.png"), UIControlState.Normal);
			noClubcardButton.SetImage(UIImage.FromBundle("Galtatia.UI/Registration/registration_tick_box.png"), UIControlState.Selected);
			noClubcardButton.SetTitle(CommonResources.Registration_NoCCButton_Title, UIControlState.Normal);
			noClubcardButton.Font = UIFontExtensions.HelveticaNeueFont (14f);
			
			clubcard.CanBeEmpty = true;
			clubcard.KeyboardType =  UIKeyboardType.NumberPad;
			
			detailsHeader.Font = UIFontExtensions.HelveticaBoldFont (16f);
			detailsHeader.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			detailsHeader.Text = CommonResources.Registration_Your_Details_Section;
			
			clubcardHeader.Font = UIFontExtensions.HelveticaBoldFont (16f);
			clubcardHeader.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			clubcardHeader.Text = CommonResources.Registration_Your_Clubcard_Section;
			
			// ClubcardCheckAction applies this camera check again whenever the tick box is
			// toggled.
			cameraButton.Enabled = DeviceUtility.IsCameraAvailable ();
			cameraButton.TouchUpInside += ScanClubcard;
			cameraButton.Font = UIFontExtensions.HelveticaNeueFont(16f);
			cameraButton.SetTitleColor(UIColor.Gray, UIControlState.Normal);

			// With a clubcard already provided the opt-out box is hidden, and the toolbar then
			// skips the clubcard field after postcode.
			if (UserIdentityManager.Instance ().UserIdentityOptions.ClubcardProvided)
			{
				noClubcardButton.Hidden = true;
			}

			AddAccessibilityIDs();
		
			// Fills the fields from config settings, and both email fields get the same value so
			// they start out matching.
			emailAddress.Text = ConfigManager.Instance().GetCustomSettingString("TestEmail");
			confirmEmail.Text = ConfigManager.Instance().GetCustomSettingString("TestEmail");
			postcode.Text = ConfigManager.Instance().GetCustomSettingString("TestPostcode");

			customerServicesButton.TouchUpInside += CustomerServicesButtonPressed;
			customerServicesButton.SetTitleColor (UIColorExtensions.GaltatiaTextBlue(),UIControlState.Normal);
			customerServicesButton.Hidden = UserIdentityManager.Instance().UserIdentityOptions.HideCustomerServicesButton;	
			customerServicesButton.SetTitle(CommonResources.CustomerServicesButtonTitle,UIControlState.Normal);
		}

		public void CustomerServicesButtonPressed(object sender, EventArgs e)
		{
			UserIdentityManager.Instance().RegistrationTracking.TrackCustomerServicesClick();
			CustomerServicesViewController customerServices = new CustomerServicesViewController();
			NavigationController.PushViewController(customerServices, true);
		}

		private void AddAccessibilityIDs()
		{
			emailAddress.SetAccessibilityId ("email_address");
			confirmEmail.SetAccessibilityId ("confirm_email");
			postcode.SetAccessibilityId ("postcode");
			cameraButton.SetAccessibilityId ("scan_clubcard_button");
			clubcard.SetAccessibilityId ("clubcard_number");
			noClubcardButton.SetAccessibilityId ("clubcard_tick_icon");
		}

		/// <summary>
		/// Setup waits for layout because it reads outlet frames: Next takes emailAddress's size
		/// and sits 43 points below the tick box. This method runs many times, so the null check
		/// keeps buttons and handlers from being added twice.
		/// </summary>
		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();

			if (nextButton == null)
			{
				setupFormField (emailAddress, CommonResources.Email_Placeholder);
				setupFormField (confirmEmail, CommonResources.Registration_ConfirmEmail_Placeholder);
				setupFormField (postcode, CommonResources.Registration_Postcode_Placeholder);
				setupFormField (clubcard, CommonResources.Registration_CCNumber_Placeholder);
						
				nextButton = GaltatiaButtonExtensions.GaltatiaBlueButton (CommonResources.Next, emailAddress.Frame.Size);
				nextButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19f);
				nextButton.Frame = new CoreGraphics.CGRect (15, noClubcardButton.Frame.Y + 43, nextButton.Frame.Width, nextButton.Frame.Height);
				scrollPanel.AddSubview (nextButton);
				nextButton.TouchUpInside += RegisterUser;
				nextButton.SetAccessibilityId ("next_button");

				// Starts disabled, and CanContinue below enables it if the prefilled values
				// already pass validation.
				nextButton.Enabled = false;
				// Extends scrolling 30 points below Next, e.g. a button at Y 300 with height 44
				// gives a content height of 374.
				scrollPanel.ContentSize = new CoreGraphics.CGSize (scrollPanel.ContentSize.Width, nextButton.Frame.Y + nextButton.Frame.Height + 30);
				
				busy = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
				// Centres the spinner vertically, 30 points in from the right edge of the button.
				busy.Center = new CoreGraphics.CGPoint (nextButton.Frame.Width - 30, nextButton.Frame.Height / 2);
				busy.Hidden = true;
				nextButton.AddSubview (busy);

				CanContinue ();

				// Moves the customer services button to 5 points below Next.
				var buttonFrame = customerServicesButton.Frame;
				buttonFrame.Y = nextButton.Frame.Bottom + 5;
				customerServicesButton.Frame = buttonFrame;	
			}
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			if (!iOSUtils.IsiPad)
			{
				// On hide the keyboard inset is cleared and the panel scrolls to the top. On show
				// a fixed 240-point bottom inset lets lower fields scroll above the keyboard, and
				// HandleEditingDidBegin uses the same 240.
				keyboardClose = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.WillHideNotification, (a) => {
					 scrollPanel.ContentInset = new UIEdgeInsets (0, 0, 0, 0);
					 scrollPanel.SetContentOffset (new CoreGraphics.CGPoint (0, 0), true);
				});
			
				keyboardOpen = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.DidShowNotification, (a) => {
					scrollPanel.ContentInset = new UIEdgeInsets (0, 0, 240, 0);
				});
			}
		}

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);

			if (!iOSUtils.IsiPad)
			{
				// Pushing the scan or step 2 screen also triggers this, and the observers are
				// added again when the screen reappears.
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardClose);
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardOpen);
			}
		}
		
		/// <summary>
		/// Also called with null arguments by RegistrationCheckError when a retry is wanted, so
		/// reachability is checked again on each attempt.
		/// </summary>
		private void RegisterUser (object sender, EventArgs e)
		{
			if (NorleVio.IOS.Core.External.Reachability.ReachabilityForInternet(true).IsReachable) 
			{
				// An empty clubcard is sent when the opt-out box is ticked.
				string clubcardNumberToCheck = string.Empty;

				if (!noClubcardButton.Selected)
				{
					clubcardNumberToCheck = clubcard.Text;
				}
				HideKeyboard();

				UserIdentityManager.Instance().RegistrationTracking.RegistrationAttempt(1);

				registrationCheckProvider.SetParams (emailAddress.Text, postcode.Text, clubcardNumberToCheck);
				registrationCheckProvider.Update (true);

				busy.StartAnimating ();
				// Blocks dismissing the modal while the check is running, and CheckComplete allows
				// it again.
				GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = false;
				nextButton.SetTitle (CommonResources.Registration_LoadingMessage, UIControlState.Normal);
				EnableControlls (false);
				// The clubcard field is not covered by EnableControlls, and CheckComplete enables
				// it again only when the opt-out box is not ticked.
				if (!UserIdentityManager.Instance ().UserIdentityOptions.ClubcardProvided) clubcard.Enabled = false;
			} 
			else
			{
				var alert = new UIAlertView(CommonResources.Registration_Title,"No Network",null,"OK",null);
				alert.SetAccessibilityId("alertdialog");
				alert.Show ();
			}
		}

		/// <summary>
		/// Next is locked through UserInteractionEnabled, so its validation-driven Enabled state
		/// stays as it was.
		/// </summary>
		public void EnableControlls(bool enable)
		{
			nextButton.UserInteractionEnabled = enable;
			emailAddress.Enabled = enable;
			confirmEmail.Enabled = enable;
			postcode.Enabled = enable;
			cameraButton.Enabled = enable;
		}
		
		/// <summary>
		/// Undoes the busy state set by RegisterUser.
		/// </summary>
		private void CheckComplete()
		{
			GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = true;
			nextButton.SetTitle (CommonResources.Next, UIControlState.Normal);
			busy.StopAnimating ();
			if (!UserIdentityManager.Instance().UserIdentityOptions.ClubcardProvided)
			{
				if (!noClubcardButton.Selected)
					clubcard.Enabled = true;
			}
			EnableControlls(true);
		}

		private void RegistrationCheckUpdated(ActionResponse response)
		{
			CheckComplete();

			UserIdentityManager.Instance().RegistrationTracking.RegistrationSuccess(1);
			
			// The response must be a RegisterCmdResponse, or the ToString call on the next line
			// throws.
			var registerResponse = response.ResponseVO as RegisterCmdResponse;
			
			CoreContextManager.Logger.LogMessage(LogTypes.WS, LogLevels.INFO, string.Format("registerResponse + {0} ", registerResponse.ToString ()));

			// The app delegate's RegisterUser carries the data to step 2. Street and title choices
			// are cleared so earlier selections on this shared object don't carry over.
			var registerUser = GaltatiaAppDelegate.Instance ().RegisterUser;
			registerUser.Email = emailAddress.Text;
			// Empty when the opt-out box is ticked, because ticking it clears the field.
			registerUser.Clubcard = clubcard.Text;
			registerUser.Postcode = postcode.Text;
			registerUser.Town = registerResponse.Registration.TownCity;	
			registerUser.StreetInfo = null;
			registerUser.TitleInfo = null;
			
			// Copies the server lists into new lists.
			registerUser.TitleList = new List<TextValueEntity> ( registerResponse.Registration.TitleList );
			registerUser.HouseList = new List<TextValueEntity> ( registerResponse.Registration.HouseNameList );
			
			var registrationView = new RegistrationStep2ViewController ();			
			NavigationController.PushViewController (registrationView, true);
		}

		private void RegistrationCheckError(ActionResponse response)
		{
			CheckComplete();
	
			UserIdentityManager.Instance().RegistrationTracking.RegistrationFailed(1, response.ResponseVO.StatusCode, response.ResponseVO.StatusInfo);

			// A true result from ActionError starts a fresh attempt with the current field values.
			if(UserIdentityManager.Instance().RegistrationCheckActions.ActionError (response))
			{
				RegisterUser(null,null);
			}
		}

		/// <summary>
		/// Each call appends to validateFields, so the order of calls sets the toolbar navigation
		/// order.
		/// </summary>
		protected void setupFormField (ValidatedTextField textField, string hint)
		{
			textField.ReturnKeyType = UIReturnKeyType.Done;
			textField.ShouldReturn += (UITextField tf) => {
				GracefullResign();
				textField.ResignFirstResponder ();
				return true;
			};
			textField.setup ();
			textField.Placeholder = hint;
			validateFields.Add (textField);
			
			textField.EditingDidEnd += HandleEditingDidEnd;
			textField.EditingDidBegin += HandleEditingDidBegin;
			textField.EditingChanged += HandleEditingChanged;

			if(!iOSUtils.IsiPad) AttachKeyboardToolbar (textField);
		}
		
		/// <summary>
		/// Only clears an error while the user types. Errors are shown in HandleEditingDidEnd.
		/// </summary>
		private void HandleEditingChanged (object sender, EventArgs e)
		{
			ValidatedTextField vtf = sender as ValidatedTextField;
			
			if (vtf.ValidateField () && vtf.HasError)
			{
				vtf.hideError ();
			}
			
			CanContinue ();
		}
		
		/// <summary>
		/// Scrolls the field to 50 points below the top, but no further than the content end. For
		/// example, a view 600 high gives 360 on phone; with content 500 high and the field at Y
		/// 250 the offset is 200, and 500 − 200 = 300 &lt; 360, so the offset becomes 140.
		/// </summary>
		private void HandleEditingDidBegin (object sender, EventArgs e)
		{
			currentField = sender as ValidatedTextField;
			var tf = sender as UITextField;
			
			var disXend = View.Frame.Height - 240;
			if (iOSUtils.IsiPad)  disXend = View.Frame.Height;
			
			var offset = new CoreGraphics.CGPoint (0, tf.Frame.Y - 50);

			if (scrollPanel.ContentSize.Height - offset.Y < disXend)
				offset.Y = scrollPanel.ContentSize.Height - disXend;
			
			scrollPanel.SetContentOffset (offset,true);
			// Shows a stored error again when the user returns to the field.
			if (currentField.HasError)
			{
				currentField.ShowError ();
			}
		}
		
		/// <summary>
		/// Does nothing when no field is focused.
		/// </summary>
		public void HideKeyboard ()
		{
			if (currentField != null)
			{
				currentField.ResignFirstResponder ();
				currentField = null;
				GracefullResign ();
			}
		}

		/// <summary>
		/// Scrolls back to the top only when the panel is not already there.
		/// </summary>
		public void GracefullResign()
		{
			var contentOffset = scrollPanel.ContentOffset;
			if (scrollPanel.ContentOffset.Y != 0)
			{
				contentOffset.Y = 0;
				scrollPanel.SetContentOffset (contentOffset, true);
			}
		}
		
		public void AttachKeyboardToolbar (ValidatedTextField textField)
		{
			// The previous button on the first field (email) closes the keyboard instead of
			// moving.
			KeyboardToolbarView.AttachToolbar (textField, (sender, e) => {
				int index = validateFields.IndexOf(textField);
				if (index > 0)
				{
					var tf = validateFields[index - 1] as ValidatedTextField;
					tf.BecomeFirstResponder();
				}
				else
				{
					GracefullResign ();
					textField.ResignFirstResponder();	
				}
			}, (sender, e) => {
				int index = validateFields.IndexOf(textField);
				if (index + 1 < validateFields.Count)
				{
				// After postcode (index 2) the clubcard field is skipped when the opt-out box is
				// ticked or hidden. Both conditions are evaluated, which gives the same result as
				// ||.
				if (index == 2 && (noClubcardButton.Selected | noClubcardButton.Hidden))
				{
					GracefullResign ();
					textField.ResignFirstResponder();	
				}
				else
				{
					ValidatedTextField nextField = validateFields[index + 1];
					nextField.BecomeFirstResponder();				
				} 
				}
				else
				{
					GracefullResign ();
					textField.ResignFirstResponder ();	
				}
			});
		}

		/// <summary>
		/// An invalid non-empty field without an error gets a temporary error and a tracking call
		/// with its class name. The early return then skips the email match check and CanContinue.
		/// An empty or valid field has its error cleared.
		/// </summary>
		private void HandleEditingDidEnd (object sender, EventArgs e)
		{
			GracefullResign ();
			
			ValidatedTextField vtf = sender as ValidatedTextField;
			
			if (!vtf.ValidateField () && vtf.Text.Length > 0)
			{
				if (!vtf.HasError)
				{	
					
					vtf.ShowTemporaryError ("");		
					UserIdentityManager.Instance().RegistrationTracking.InvalidField (sender.GetType().Name);
					return;
				}
				else
				{
					vtf.hideErrorPanel(); 
				}
			}
			else
				vtf.hideError ();
			
			// Editing either email field checks the match again, and a mismatch is flagged only
			// once the confirm field is not empty.
			if (sender.Equals (confirmEmail) || sender.Equals (emailAddress))
			{	
				confirmEmail.hideError ();
				if (!String.Equals(emailAddress.Text, confirmEmail.Text) && !String.IsNullOrEmpty(confirmEmail.Text))
				{
					confirmEmail.ShowTemporaryError(CommonResources.Registration_MismatchEmail_Error);	
				}
			}

			CanContinue();

		}
		
		protected void CanContinue ()
		{
			nextButton.Enabled = ValidateFields ();		
		}

		/// <summary>
		/// Checks email, confirm and postcode in turn, then the clubcard only when the opt-out box
		/// is not ticked, and finally requires an exact, case-sensitive email match. A hidden but
		/// unticked box still needs a valid clubcard.
		/// </summary>
		protected bool ValidateFields ()
		{			
			if (!emailAddress.ValidateField ())
			{
				return false;
			}
			else if (!confirmEmail.ValidateField ())
			{
				return false;
			}
			else if (!postcode.ValidateField ())
			{
				return false;
			}
			else
			{
				if (!noClubcardButton.Selected)
				{
					if (!clubcard.ValidateField ())
					{
						return false;
					}
				}

				if (!String.Equals (emailAddress.Text,confirmEmail.Text))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Bound to the nib's tick box by selector. Toggling it clears the clubcard and enables the
		/// clubcard field and camera button only when the box is unticked.
		/// </summary>
		[Action ("ClubcardCheckAction:")]
		private void ClubcardCheckAction (NSObject sender)
		{
			HideKeyboard ();

			noClubcardButton.Selected = !noClubcardButton.Selected;
			clubcard.Text = String.Empty;
			clubcard.Enabled =!noClubcardButton.Selected;
			cameraButton.Enabled = !noClubcardButton.Selected && DeviceUtility.IsCameraAvailable();
			clubcard.hideError ();
			CanContinue ();
		}
		
		/// <summary>
		/// Passes this controller as the scanner's delegate, and BarcodeScanned then receives the
		/// result.
		/// </summary>
		public void ScanClubcard (object obj, EventArgs args)
		{
			UserIdentityManager.Instance().RegistrationTracking.TrackScanClubCardClick();
			ScanClubcardViewController scanClub = new ScanClubcardViewController (this);
			NavigationController.PushViewController (scanClub, true);
		}
	
		/// <summary>
		/// Fills in the scanned number, returns to this screen and re-evaluates Next.
		/// </summary>
		public void BarcodeScanned (string clubcard)
		{
			UserIdentityManager.Instance().RegistrationTracking.ClubcardScanned(clubcard);
			this.clubcard.Text = clubcard;
			NavigationController.PopViewController (true);
			CanContinue ();
		}
		
		/// <summary>
		/// Runs when the modal is closed, and records the registration as cancelled.
		/// </summary>
		public override void ModalClosed ()
		{
			UserIdentityManager.Instance().RegistrationTracking.RegistrationCancelled();
		}

		/// <summary>
		/// Whether the network error panel appears depends on the identity options.
		/// </summary>
		protected override bool ShouldShowNetworkErrorPanel ()
		{
			return UserIdentityManager.Instance().UserIdentityOptions.ShowErrorPanel;
		}

		/// <summary>
		/// The outlets below are connected from the nib when the view loads.
		/// </summary>
		[Outlet]
		UIButton cameraButton { get; set; }

		[Outlet]
		UIView cameraLine { get; set; }

		[Outlet]
		ClubcardValidatedTextField clubcard { get; set; }

		[Outlet]
		UILabel clubcardHeader { get; set; }

		[Outlet]
		EmailValidatedTextField confirmEmail { get; set; }

		[Outlet]
		UIButton customerServicesButton { get; set; }

		[Outlet]
		UILabel detailsHeader { get; set; }

		[Outlet]
		EmailValidatedTextField emailAddress { get; set; }

		[Outlet]
		UIButton noClubcardButton { get; set; }

		[Outlet]
		PostcodeValidatedTextField postcode { get; set; }

		[Outlet]
		UIScrollView scrollPanel { get; set; }

		[Outlet]
		UILabel title { get; set; }

		/// <summary>
		/// Disposes each outlet's native wrapper and sets it to null, so any later access to these
		/// properties returns null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cameraButton != null) {
				cameraButton.Dispose ();
				cameraButton = null;
			}

			if (cameraLine != null) {
				cameraLine.Dispose ();
				cameraLine = null;
			}

			if (clubcard != null) {
				clubcard.Dispose ();
				clubcard = null;
			}

			if (clubcardHeader != null) {
				clubcardHeader.Dispose ();
				clubcardHeader = null;
			}

			if (confirmEmail != null) {
				confirmEmail.Dispose ();
				confirmEmail = null;
			}

			if (detailsHeader != null) {
				detailsHeader.Dispose ();
				detailsHeader = null;
			}

			if (emailAddress != null) {
				emailAddress.Dispose ();
				emailAddress = null;
			}

			if (noClubcardButton != null) {
				noClubcardButton.Dispose ();
				noClubcardButton = null;
			}

			if (postcode != null) {
				postcode.Dispose ();
				postcode = null;
			}

			if (scrollPanel != null) {
				scrollPanel.Dispose ();
				scrollPanel = null;
			}

			if (title != null) {
				title.Dispose ();
				title = null;
			}

			if (customerServicesButton != null) {
				customerServicesButton.Dispose ();
				customerServicesButton = null;
			}
		}
	}
}
