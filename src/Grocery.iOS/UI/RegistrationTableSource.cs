/*
 * Runs the registration form table as six sections. Section 0 is a pagination header and section 5
 * holds the accept-terms checkbox, the register button and the customer-services link; both are
 * supplied only as section header views with no rows. Sections 1–4 hold the form rows. The
 * editable text-field cells are built once in the constructor, kept in fields and in
 * validateFields, and returned directly by GetCell, while the other rows are dequeued or created
 * on demand. Each edit, blur or checkbox toggle calls ValidateFields, which copies valid input
 * into the shared registerUser and enables the register button only when the form passes.
 * RegisterProfile then checks the password confirmation and connectivity before handing off to the
 * delegate, and RegistrationComplete undoes the busy state it sets.
 */
using System;
using System.Collections.Generic;
using Galtatia.Common.Managers;
using Galtatia.Common.Entities;
using UIKit;
using Foundation;
using CoreGraphics;
using Galtatia.Common.Resources;
using NorleVio.IOS.Core.External;

using NorleVio.Grocery.Entity;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// Implements the terms and title delegate interfaces so that the nib-loaded TitleShowCell and
    /// TermsAndConditionCell, initialised with this instance, call back into the Show* methods
    /// below.
    /// </summary>
    public class RegistrationTableSource : UITableViewSource, ITermsAndConditionsDelegate, ITitleDelegate
    {
		/// <summary>
		/// Bundle image paths. The two tick-box images are bound to the Normal and Selected states
		/// of acceptTCButton, so toggling Selected swaps the picture.
		/// </summary>
		const string KChevronImagePath = "Galtatia.UI/General/blue_chevron.png";
		const string KUncheckedImagePath = "Galtatia.UI/Registration/registration_tick_box_empty.png";
		const string KCheckedImagePath = "Galtatia.UI/Registration/registration_tick_box.png";
		
        #region Members

        /// <summary>
        /// Header view of the footer section, holding the checkbox, the register button and the
        /// customer-services button. Its UserInteractionEnabled flag, set by EnableControlls, also
        /// acts as the "form is editable" test in RowSelected and the Show* methods.
        /// </summary>
        private UIView termsHeaderView;
		/// <summary>
		/// Header view of section 0, filled once by SetupPipsHeader.
		/// </summary>
		private UIView pipsHeaderView;

        private IRegisterDelegate interfaceRegisterDelegate;
        private UIButton registerButton;
        private UILabel addressLabel;
        private UIButton customerServicesButton;

        /// <summary>
        /// Filled by SetupField in creation order (first, last, nick, mobile, daytime, evening,
        /// password, confirm). That order drives keyboard-toolbar previous/next navigation and the
        /// search in FindCellForText.
        /// </summary>
        private List<ValidatedRegistrationCell> validateFields;

        private ValidatedRegistrationCell firstNameCell;
        private ValidatedRegistrationCell lastNameCell;
        private ValidatedRegistrationCell nickNameCell;
        private ValidatedRegistrationCell mobileNumberCell;
        private ValidatedRegistrationCell daytimeNumberCell;
        private ValidatedRegistrationCell eveningNumberCell;
        private ValidatedRegistrationCell passwordCell;
        private ValidatedRegistrationCell confirmPasswordCell;
		
        /// <summary>
        /// The last field that failed validation when editing ended; its error panel is hidden at
        /// the start of the next EditingDidEnd.
        /// </summary>
        private ValidatedTextField previousValidatedText;
        /// <summary>
        /// The field that most recently began editing; GracefullResign resigns it.
        /// </summary>
        private ValidatedTextField selectedText;
		
        private GaltatiaActivityView busy;
        private UIButton acceptTCButton;

        /// <summary>
        /// Section indices. RowsInSection, GetCell, GetHeightForRow and the header methods all
        /// switch on these. Sections 0 and 5 have no rows and appear only through GetViewForHeader.
        /// </summary>
        const int HeaderSection = 0;
        const int PersonalDetailsSection = 1;
        const int AddressSection = 2;
        const int ContactDetailsSection = 3;
        const int PasswordSection = 4;
        const int FooterSection = 5;

        /// <summary>
        /// Width supplied by the caller and used for every field frame, background image, the
        /// register button and the pips position.
        /// </summary>
        private nfloat fieldWidth;

        #endregion

        #region Ctors

        /// <summary>
        /// Builds all header content and every text-field cell up front, so the cells exist before
        /// the table requests them and ValidateFields can read them at any time.
        /// </summary>
        public RegistrationTableSource(IRegisterDelegate registerInterfaceDelegate, nfloat fieldWidth)
        {
            termsHeaderView = null;
			pipsHeaderView = null;
			
            this.fieldWidth = fieldWidth;
            interfaceRegisterDelegate = registerInterfaceDelegate;

            #region Headers & Footer
			
			// Zero-size frames; the table sizes these views from GetHeightForHeader.
			termsHeaderView = new UIView(new CGRect(0, 0, 0, 0));
			termsHeaderView.BackgroundColor = UIColor.Clear;

            pipsHeaderView = new UIView(new CGRect(0, 0, 0, 0));
			pipsHeaderView.AutosizesSubviews = false;
			SetupPipsHeader();

            acceptTCButton = new UIButton(UIButtonType.Custom);
            acceptTCButton.Frame = new CGRect(17, 0, 240, 30);
            acceptTCButton.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
            acceptTCButton.SetTitleColor(UIColorExtensions.GaltatiaDarkGrey(), UIControlState.Normal);
            acceptTCButton.SetTitle(CommonResources.Registration_AcceptTC, UIControlState.Normal);
            acceptTCButton.SetImage(UIImage.FromBundle(KUncheckedImagePath), UIControlState.Normal);
            acceptTCButton.SetImage(UIImage.FromBundle(KCheckedImagePath), UIControlState.Selected);
            // Shifts the checkbox content 18 points left, and the title inset adds 2 points
            // between the tick image and the text.
            acceptTCButton.ContentEdgeInsets = new UIEdgeInsets(0, -18f, 0, 0);
            acceptTCButton.Tag = 0;
            acceptTCButton.SetAccessibilityId("acceptcondition");
			acceptTCButton.TitleEdgeInsets = new UIEdgeInsets(0, 2, 0, 0);
            acceptTCButton.TouchUpInside += CheckOrUnCheck;
            termsHeaderView.AddSubview(acceptTCButton);
            
			// The register button starts disabled below; only ValidateFields enables it once the
			// whole form passes.
			registerButton = GaltatiaButtonExtensions.GaltatiaBlueButton(CommonResources.Registration_Title, 
			                                                                                 new CGSize(fieldWidth, 46));
            registerButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19.0f);
            registerButton.Frame = new CGRect(15, 47, fieldWidth, 40);
            registerButton.SetAccessibilityId("reg_btn");
            
			termsHeaderView.AddSubview(registerButton);
            registerButton.TouchUpInside += RegisterProfile;
            registerButton.Enabled = false;
            busy = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            // Frame height is already 40 from the line above, so the spinner sits at y 20 and 30
            // points from the right edge. For example, fieldWidth 290 puts it at x 260.
            busy.Center = new CGPoint(registerButton.Frame.Width - 30, registerButton.Frame.Height/2);
            busy.Hidden = true;
            registerButton.AddSubview(busy);
            customerServicesButton = new UIButton(UIButtonType.Custom);
            customerServicesButton.SetTitle(CommonResources.CustomerServicesButtonTitle, UIControlState.Normal);
            customerServicesButton.TitleLabel.TextAlignment = UITextAlignment.Left;
            customerServicesButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            // Placed under the register button at 47 + 40 + 5 = 92. GetHeightForHeader gives the
            // footer 120 points when this button is shown and 81 when this same option hides it.
            customerServicesButton.Frame = new CGRect(registerButton.Frame.X, registerButton.Frame.Bottom+5, fieldWidth, 30);
            customerServicesButton.Font = UIFontExtensions.HelveticaNeueRegularFont(14.0f);
            customerServicesButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
            customerServicesButton.SetAccessibilityId("customerServicesButton");
            customerServicesButton.TouchUpInside += CustomerServicesButtonPressed;
            termsHeaderView.AddSubview(customerServicesButton);
            customerServicesButton.Hidden = UserIdentityManager.Instance().UserIdentityOptions.HideCustomerServicesButton;
			
            #endregion
		
            #region Setup Fields
            // SetupField appends to this list, so the order of the SetupField calls below fixes
            // the navigation order.
            validateFields = new List<ValidatedRegistrationCell>();

            ValidatedTextField text = new ValidatedTextField();
            text.MaxLength = 20;
            text.AutocorrectionType = UITextAutocorrectionType.No;

            // Placeholder and text are set after SetupField; they still apply because the cell
            // wraps this same field object.
            firstNameCell = SetupField(text);
            firstNameCell.SetAccessibilityId("first_name");

            text.Placeholder = CommonResources.Registration_Firstname_Placeholder;
            // Each field is prefilled from a custom config setting, one setting per field.
            firstNameCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestFirstName");
			
			addressLabel = new UILabel(new CGRect(27, 0, 240, 37));
			addressLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			addressLabel.Font = UIFontExtensions.HelveticaNeueFont(16.0f);
			addressLabel.BackgroundColor = UIColor.Clear;
			addressLabel.UserInteractionEnabled = false;
			
            text = new ValidatedTextField();
            text.MaxLength = 20;
			lastNameCell = SetupField(text);
            lastNameCell.SetAccessibilityId("last_name");
            text.AutocorrectionType = UITextAutocorrectionType.No;
            text.Placeholder = CommonResources.Registration_Lastname_Placeholder;
            lastNameCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestLastName");

            text = new ValidatedTextField();
            text.MaxLength = 20;
            text.AutocorrectionType = UITextAutocorrectionType.No;
            
			nickNameCell = SetupField(text);
            nickNameCell.SetAccessibilityId("nick_name");
            text.Placeholder = CommonResources.Registration_Nickname_Placeholder;
            nickNameCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestAddressNickName");
			
			// The mobile number may be left empty. ValidateFields therefore null-checks its text
			// before stripping spaces.
			text = new MobilePhoneNumberValidatedTextField();
			text.CanBeEmpty = true;
            mobileNumberCell = SetupField(text);
            mobileNumberCell.SetAccessibilityId("mobile_number");
            text.AutocorrectionType = UITextAutocorrectionType.No;
            text.Placeholder = CommonResources.Registration_Mobilenumber_Placeholder;
            text.DefaultErrorMessage = CommonResources.Registration_ErrorMobileNumber_Message;
            mobileNumberCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestMobileNumber");
			
            text = new PhoneNumberValidatedTextField();
            daytimeNumberCell = SetupField(text);
            daytimeNumberCell.SetAccessibilityId("daytime_number");
            text.AutocorrectionType = UITextAutocorrectionType.No;
            text.Placeholder = CommonResources.Registration_Daynumber_Placeholder;
            text.DefaultErrorMessage = CommonResources.Registration_ErrorDayTime_Message;
            daytimeNumberCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestDaytimeNumber");
			
            text = new PhoneNumberValidatedTextField();
            eveningNumberCell = SetupField(text);
            eveningNumberCell.SetAccessibilityId("evening_number");
            text.AutocorrectionType = UITextAutocorrectionType.No;
            text.Placeholder = CommonResources.Registration_Eveningnumber_Placeholder;
            text.DefaultErrorMessage = CommonResources.Registration_ErrorEvening_Message;
            eveningNumberCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestEveningNumber");
			
            text = new PasswordValidatedTextField();
            passwordCell = SetupField(text);
            passwordCell.SetAccessibilityId("password");
            text.AutocorrectionType = UITextAutocorrectionType.No;
            text.Placeholder = CommonResources.Password_Placeholder;
            text.DefaultErrorMessage = CommonResources.Registration_ErrorPasswordLength_Message;      
            passwordCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestPassword");
            
			text = new PasswordValidatedTextField();
            confirmPasswordCell = SetupField(text);
            confirmPasswordCell.SetAccessibilityId("confirmpassword");
            text.AutocorrectionType = UITextAutocorrectionType.No;
            text.Placeholder = CommonResources.Registration_ConfirmPassword_Placeholder;           
			text.DefaultErrorMessage = CommonResources.Registration_ErrorPasswordLength_Message;
            // Prefilled from the same setting as the password field, so the two start out
            // matching.
            confirmPasswordCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestPassword");
			
            // This handler is added alongside the ShouldReturn handler SetupField already attached
            // to this field; both resign the field and call the delegate's GracefullResign.
            text.ShouldReturn += delegate(UITextField tf) 
			{
				text.ResignFirstResponder();
				registerInterfaceDelegate.GracefullResign();
				return true;
			};
			
            #endregion

        }
		
		/// <summary>
		/// Forwards the footer link tap to the delegate.
		/// </summary>
		public void CustomerServicesButtonPressed(object sender, EventArgs e)
		{
			interfaceRegisterDelegate.ShowCustomerServices();
		}
		
		/// <summary>
		/// Puts the unselected and selected dots in a 30x10 container, with the selected dot at x
		/// 20, and centres it at fieldWidth/2 + 15 horizontally and y 21. With fieldWidth 290 the
		/// centre is x 160. It needs pipsHeaderView to exist first, which the constructor ensures.
		/// </summary>
		public void SetupPipsHeader()
		{
			UIImageView unselected = new UIImageView(UIImage.FromBundle("Galtatia.UI/Registration/registration_pagination_off.png"));
			
			UIImageView selected = new UIImageView(UIImage.FromBundle("Galtatia.UI/Registration/registration_pagination_on.png"));

			UIView subView = new UIView(new CGRect(0, 0, 30, 10));
			
			selected.Frame = new CGRect(20, 0, 10, 10);
			subView.Center = new CGPoint(fieldWidth/2 + 15, 21);
			subView.AddSubview(unselected);
			subView.AddSubview(selected);
			
			pipsHeaderView.AddSubview(subView);
		}

        #endregion

        /// <summary>
        /// Wraps a text field in a registration cell 38 points high at x 15 and hooks begin, change
        /// and end editing to the handlers below. It adds the keyboard toolbar on non-iPad devices,
        /// makes Done resign the keyboard, and appends the cell to validateFields.
        /// </summary>
        private ValidatedRegistrationCell SetupField(ValidatedTextField textField)
        {
            ValidatedRegistrationCell cell = new ValidatedRegistrationCell();
            textField.Frame = new CGRect(15, 0, fieldWidth, 38);
            cell.Init(textField);
            textField.setup();
            textField.ShowPanel = false;
            textField.EditingDidEnd += HandleEditingDidEnd;
            textField.EditingDidBegin += HandleEditingDidBegin;
            textField.EditingChanged += HandleEditingChanged;
			
            // The toolbar lambdas look up the cell's index when tapped, so attaching them before
            // the cell is added to validateFields still works.
            if (!iOSUtils.IsiPad)
                AttachKeyboardToolbar(cell);

            textField.ReturnKeyType = UIReturnKeyType.Done;

			textField.ShouldReturn += delegate(UITextField tf) 
			{
				textField.ResignFirstResponder();
				interfaceRegisterDelegate.GracefullResign();
				return true;
			};

            validateFields.Add(cell);
            return cell;
        }

        /// <summary>
        /// Records the field for GracefullResign, re-shows the error panel if the field still
        /// carries an error, and tells the delegate which cell is active. ItemSelected is skipped
        /// when the field is not a registered cell.
        /// </summary>
        void HandleEditingDidBegin(object sender, EventArgs e)
        {
            ValidatedTextField text = sender as ValidatedTextField;
            selectedText = text;
            ValidatedRegistrationCell cell = FindCellForText(text);
            if (text.HasError)
                interfaceRegisterDelegate.ShowErrorPanel(cell, false);
            if(cell != null)
                interfaceRegisterDelegate.ItemSelected(cell, true);
        }

        /// <summary>
        /// Clears a shown error as soon as the text becomes valid. A field that becomes invalid
        /// while typing is not flagged until editing ends. The button state is then recomputed.
        /// </summary>
        void HandleEditingChanged(object sender, EventArgs e)
        {
            ValidatedTextField text = sender as ValidatedTextField;
            if (text.ValidateField() && text.HasError)
            {
                text.hideError();
                interfaceRegisterDelegate.HideErrorPanel();
            }

            ValidateFields();
        }

        /// <summary>
        /// Linear search by reference through validateFields; returns null for a field that was not
        /// created through SetupField.
        /// </summary>
        private ValidatedRegistrationCell FindCellForText(ValidatedTextField selectedText)
        {
            foreach (ValidatedRegistrationCell cell in validateFields)
            {
                if (cell.TextField.Equals(selectedText))
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Validates the field that just lost focus, shows its error if needed, and recomputes the
        /// register button.
        /// </summary>
        void HandleEditingDidEnd(object sender, EventArgs e)
        {
            // Hides the panel left by the previous failed field first, so this path never leaves
            // two panels open.
            if (previousValidatedText != null)
            {
                previousValidatedText.hideErrorPanel();
                previousValidatedText = null;
                interfaceRegisterDelegate.HideErrorPanel();
            }
            
            ValidatedTextField text = sender as ValidatedTextField;
            if (!text.ValidateField())
            {
                previousValidatedText = text;

                // An empty invalid field is remembered but not flagged, so passing over a blank
                // field shows no error. The register button still stays disabled through
                // ValidateFields.
                if (!String.IsNullOrEmpty(text.Text))
                {
                    if (!text.HasError)
                    {
                        text.ShowError();
                        interfaceRegisterDelegate.ShowErrorPanel(FindCellForText(text), true);
                    }
                }
            }
            else
                text.hideError();
            ValidateFields();
        }

        /// <summary>
        /// Handles the register tap: password-confirmation check, then reachability check, then
        /// busy state and handoff to the delegate's StartRegistration.
        /// </summary>
        public void RegisterProfile(object sender, EventArgs e)
        {
            // Ending the current edit raises EditingDidEnd, whose handler re-runs ValidateFields
            // and so refreshes registerUser.Password from the password field before the
            // comparison.
            GracefullResign();

            // registerUser.Password is only written by ValidateFields. The confirm field is not
            // part of that check, so it is compared as raw text here.
            if (GaltatiaAppDelegate.Instance().registerUser.Password == confirmPasswordCell.TextField.Text)
            {
                if(Reachability.ReachabilityForInternet(true).IsReachable == true)
                {
                    // Blocks dismissing the modal while the request is in flight;
                    // RegistrationComplete sets it back to true.
                    GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = false;
                    busy.StartAnimating();
                    registerButton.SetTitle(CommonResources.Registration_LoadingMessage, UIControlState.Normal);
                    EnableControlls(false);
                    interfaceRegisterDelegate.StartRegistration();
                }
                else
                {
                    UIAlertView alert = new UIAlertView(CommonResources.Registration_Title, "No Network", null, "OK", null);
                    alert.SetAccessibilityId("alertdialog");
                    alert.Show();
                }
            }
            else
            {
                UIAlertView alert = new UIAlertView (CommonResources.Registration_ConfirmPassword_Error_Title, CommonResources.Registration_ConfirmPassword_Error_Message, null, CommonResources.OK, null);
                alert.Show ();
            }
        }
        /// <summary>
        /// Sets every text field and the whole footer view to the given state. Because the footer's
        /// interaction flag gates RowSelected and the Show* methods, disabling it also blocks the
        /// address chooser, title list and terms links.
        /// </summary>
        public void EnableControlls(bool enable)
        {
            registerButton.UserInteractionEnabled = true;
            foreach (ValidatedRegistrationCell cell in validateFields)
            {
                cell.TextField.Enabled = enable;
            }
            termsHeaderView.UserInteractionEnabled = enable;
            registerButton.SetTitle(CommonResources.Registration_Title, UIControlState.Normal);
        }

        /// <summary>
        /// Reverses the busy state set by RegisterProfile: modal dismissal is allowed again, the
        /// spinner stops and the controls are re-enabled.
        /// </summary>
        public void RegistrationComplete()
        {
            GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = true;
            busy.StopAnimating();
            registerButton.SetTitle(CommonResources.Registration_LoadingMessage, UIControlState.Normal);
            EnableControlls(true);
        }

        /// <summary>
        /// Rows 0–2 of the personal details section, matching the count of 3 in RowsInSection; any
        /// other row yields null.
        /// </summary>
        private UITableViewCell CreatePersonalDetailsSection (int row, UITableView tableView)
        {
            switch (row)
            {
                case 0 :

                    // The title cell comes from a nib. Selection style and delegate are set only
                    // when a fresh one is loaded, because a dequeued cell already has them.
                    TitleShowCell cell = tableView.DequeueReusableCell("TitleShowCell") as TitleShowCell;
                    if (cell == null)
                    {
                        cell = (TitleShowCell)UIViewExtensions.LoadViewFromNib("TitleShowCell", tableView);
                        cell.SelectionStyle = UITableViewCellSelectionStyle.None;
                        cell.InitialiseCellWithDelegate(this);
                    }

                    // The label is refreshed on every request, so a title chosen elsewhere shows
                    // once the row is reloaded.
                    TextValueEntity titleInfo = GaltatiaAppDelegate.Instance().registerUser.TitleInfo;
                    if (titleInfo == null)
                        cell.UpdateCell("Select title");
                    else
                        cell.UpdateCell(titleInfo.Text);

                    return cell;

                case 1 :
                     return firstNameCell;

                case 2 :
                    return lastNameCell;

            }

            return null;
        }

        /// <summary>
        /// Rows 0–2 of the address section: nickname field, address chooser and the read-only
        /// postcode/town line.
        /// </summary>
        private UITableViewCell CreateAddressSection (int row, UITableView tableView)
        {
            
            switch (row)
            {
                case 0:         
                    return nickNameCell;
				
                case 1:
                    // addressLabel is a single instance created in the constructor and added to
                    // the first address cell created. Its text is reassigned on every call below,
                    // so the chooser row always shows the current StreetInfo.
                    UITableViewCell addressCell = tableView.DequeueReusableCell("chooseAddressCell");
                    if(addressCell == null){
                        addressCell = new UITableViewCell(UITableViewCellStyle.Default,"chooseAddressCell");
                        addressCell.BackgroundColor = UIColor.Clear;
						
                        UIImageView selectBackgroundbutton = new UIImageView(new CGRect(15, 0, fieldWidth, 38)); 
						
						var bgImage = UIImage.FromBundle("Galtatia.UI/General/general_selectpanel.png");
						// Cap insets cover half the image width on each side, with top 0 and
						// bottom equal to the full height.
						selectBackgroundbutton.Image = bgImage.CreateResizableImage(new UIEdgeInsets(0, bgImage.Size.Width/2, bgImage.Size.Height, bgImage.Size.Width/2));
						
                        addressCell.AddSubview(selectBackgroundbutton);
                        addressCell.SelectionStyle = UITableViewCellSelectionStyle.None;
                        addressCell.AddSubview(addressLabel);
						 
                        UIImageView arrowImageView = new UIImageView(UIImage.FromBundle(KChevronImagePath));
                        // Right-aligns the chevron to the field: x = fieldWidth − image width + 5.
                        // For example, width 290 with a 10-point image gives x 285.
                        arrowImageView.Frame = new CGRect(fieldWidth - arrowImageView.Image.Size.Width + 5, 
                                                              10, 
                                                              arrowImageView.Image.Size.Width,
                                                              arrowImageView.Image.Size.Height);
                        addressCell.SetAccessibilityId("useraddresssuggestion");
                        addressCell.AddSubview(arrowImageView);
                    }

                    TextValueEntity streetManagerStreetInfo = GaltatiaAppDelegate.Instance().registerUser.StreetInfo;
                    if (streetManagerStreetInfo == null)
                        addressLabel.Text = CommonResources.Registration_ChooseAddress;
                    else
                        addressLabel.Text = streetManagerStreetInfo.Text;

                    return addressCell;
					
                case 2:
                    // Only a freshly created city cell gets its label text, from registerUser's
                    // Postcode and Town; a dequeued cell keeps whatever text it was created with.
                    UITableViewCell cityCell = tableView.DequeueReusableCell("cityCell");
                    if(cityCell == null)
                    {
                        cityCell = new UITableViewCell(UITableViewCellStyle.Subtitle,"cityCell");
                        cityCell.BackgroundColor = UIColor.Clear;
                        UIImageView cityCellBack = new UIImageView(new CGRect(15, 0, fieldWidth, 38)); 
                        cityCellBack.AddFormBackground();
                        cityCell.InsertSubview(cityCellBack, 0);
                        cityCell.SelectionStyle = UITableViewCellSelectionStyle.None;
						
                        UILabel cityLabel = new UILabel(new CGRect(27, 9, 240, 20));
                        cityLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                        cityLabel.Font = UIFontExtensions.HelveticaNeueFont(16.0f);
                        cityLabel.BackgroundColor = UIColor.Clear;
                        cityLabel.Text = GaltatiaAppDelegate.Instance().registerUser.Postcode + ", " + GaltatiaAppDelegate.Instance().registerUser.Town;

                        cityCell.AddSubview(cityLabel);
                    }

                    return cityCell;

            }

            return null;
        }

        /// <summary>
        /// Rows 0–3 of the contact section, matching the count of 4 in RowsInSection. Row 3 is a
        /// read-only email line.
        /// </summary>
        private UITableViewCell CreateContactDetailsSection (int row, UITableView tableView)
        {
            switch (row)
            {
                case 0:
                    return mobileNumberCell;
					
                case 1:
					return daytimeNumberCell;
					
                case 2:
					return eveningNumberCell;
					
                case 3:
                    UITableViewCell emailCell = tableView.DequeueReusableCell("emailCell");
					
                    if(emailCell == null)
                    {
                        emailCell = new UITableViewCell(UITableViewCellStyle.Value1, "emailCell");
						
                        emailCell.BackgroundColor = UIColor.Clear;
						
                        UIImageView editTextBackground = new UIImageView(new CGRect(15, 0, fieldWidth, 38)); 
						
                        editTextBackground.AddFormBackground();
						
                        emailCell.InsertSubview(editTextBackground, 0);
										
                        emailCell.SelectionStyle = UITableViewCellSelectionStyle.None;
						
                        UILabel emailFixedLabel = new UILabel(new CGRect(27, 3, 100, 30));
                        emailFixedLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16.0f);
                        emailFixedLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                        emailFixedLabel.BackgroundColor = UIColor.Clear;
                        emailFixedLabel.Text = CommonResources.Registration_Email;
						
                        emailCell.AddSubview(emailFixedLabel);
						
                        UILabel emailLabel = new UILabel(new CGRect(77, 3, 220, 30));
                        emailLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                        emailLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16.0f);
                        emailLabel.BackgroundColor = UIColor.Clear;
                        emailLabel.TextAlignment = UITextAlignment.Left;
						
                        emailCell.AddSubview(emailLabel);
						
                        // The email text is written only when the cell is created, from
                        // registerUser.Email.
                        emailLabel.Text = GaltatiaAppDelegate.Instance().registerUser.Email;
                    }
                    return emailCell;
            }

            return null;
        }

        /// <summary>
        /// Rows 0–2 of the password section. Row 2 is the nib-based terms cell, which gets this
        /// instance as its delegate and a custom height in GetHeightForRow.
        /// </summary>
        private UITableViewCell CreatePasswordSection (int row, UITableView tableView)
        {
            switch (row)
            {
                case 0 :
                    return passwordCell;

                case 1:
                    return confirmPasswordCell;

                case 2:
                    TermsAndConditionCell cell = tableView.DequeueReusableCell("TermsAndConditionCell") as TermsAndConditionCell;
                    if (cell == null)
                    {
                        cell = (TermsAndConditionCell)UIViewExtensions.LoadViewFromNib("TermsAndConditionCell", tableView);
                        cell.InitialiseCellWithDelegate(this);
                    }
                    return cell;
            }

            return null;
        }

        /// <summary>
        /// Routes each section to its builder. The header and footer sections fall through to null,
        /// but they report zero rows, so the table never asks for them.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {

            int section = indexPath.Section;

            switch(section)
            {
                case PersonalDetailsSection :
                    return CreatePersonalDetailsSection(indexPath.Row, tableView);

                case AddressSection :
                    return CreateAddressSection(indexPath.Row, tableView);

                case ContactDetailsSection :
                    return CreateContactDetailsSection(indexPath.Row, tableView);

                case PasswordSection :
                    return CreatePasswordSection(indexPath.Row, tableView);
            }
            return null;
        }



        /// <summary>
        /// These counts must match the cases handled by the Create*Section methods; a count above
        /// them would make GetCell return null for the extra row.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            if (section == PersonalDetailsSection)
            {
                return 3;
            }
            else if (section == AddressSection)
            {
                return 3;
            }
            else if (section == ContactDetailsSection)
            {
                return 4;
            }
            else if (section == PasswordSection)
            {
                return 3;
            }

            return 0;

        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 6;
        }

        /// <summary>
        /// The terms row takes its own height; otherwise the last row of each form section gets 57
        /// and all other rows 53. Example: the contact section has 4 rows, so row 3 gets 57 and
        /// rows 0–2 get 53. Password row 2 is caught by the first test before the last-row rule.
        /// </summary>
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == PasswordSection && indexPath.Row == 2)
                return TermsAndConditionCell.CellHeight;

            else if (indexPath.Section >= PersonalDetailsSection && indexPath.Section <= PasswordSection && 
                     this.RowsInSection(tableView, indexPath.Section) - 1 == indexPath.Row)
                return 57;
            
            return 53;
        }

        /// <summary>
        /// The footer section is 120 points tall when the customer-services button is visible and
        /// 81 when it is hidden; section 0 is 18 and the form sections 33.
        /// </summary>
        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            switch((int)section)
            {
                case FooterSection:
                    if(UserIdentityManager.Instance().UserIdentityOptions.HideCustomerServicesButton)
                        return 81;
                    else
                        return 120;
				case HeaderSection:
					return 18;
			}

            return 33;
        }

        /// <summary>
        /// Sections 0 and 5 return the same prebuilt views on every call. Each form section gets a
        /// new 320x33 view holding a bold title label.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
			
			
            if (section == FooterSection)
            {
                return termsHeaderView;
            }
			else if (section == HeaderSection)
			{
                return pipsHeaderView;
			}
			// create anything other than header 0;
            UIView view = new UIView(new CGRect(0, 0, 320, 33));

            UILabel label = new UILabel(new CGRect(15, 9 , 280, 16));
            label.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);
            if (section == PersonalDetailsSection)
            {
                label.Text = CommonResources.Registration_PersonalDetailsHeader;
            }
            else if(section == AddressSection)
            {
                label.Text = CommonResources.Registration_AddressDetailsHeader;
            }
            else if(section == ContactDetailsSection)
            {
                label.Text = CommonResources.Registration_ContactDetailsHeader;
            }
            else if(section == PasswordSection)
            {
                label.Text = CommonResources.Registration_PasswordDetailsHeader;
            }

            label.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            label.BackgroundColor = UIColor.Clear;
            view.AddSubview(label);
            return view;
        }

        /// <summary>
        /// Any scroll closes the title picker.
        /// </summary>
        public override void DraggingStarted (UIScrollView scrollView)
        {
            HidesTitleList ();
        }
        #region Toolbar Segment
        /// <summary>
        /// Wires the toolbar's previous and next actions for one cell, moving focus through
        /// validateFields and telling the delegate which cell is now selected.
        /// </summary>
        public void AttachKeyboardToolbar(ValidatedRegistrationCell textField)
        {
            KeyboardToolbarView.AttachToolbar(textField.TextField,
                (e, o) => 
                {
                    // The index is looked up at tap time. On the first field (index 0), "previous"
                    // dismisses the keyboard instead.
                    int index = validateFields.IndexOf(textField);
                    if(index > 0 )
                    {
                        ValidatedRegistrationCell prevItem = validateFields[index-1];
                        prevItem.TextField.BecomeFirstResponder();
                        interfaceRegisterDelegate.ItemSelected(prevItem, true);
                    }
                    else
                    {
                        interfaceRegisterDelegate.GracefullResign();
                        textField.TextField.ResignFirstResponder();
                    }
                },
                (e, o) => 
                { 
                    // On the last field (confirm password), "next" resigns and runs this class's
                    // GracefullResign, which also notifies the delegate.
                    int index = validateFields.IndexOf(textField);
                    if(index + 1 < validateFields.Count)
                    {
                        ValidatedRegistrationCell nextItem = validateFields[index+1];
                        nextItem.TextField.BecomeFirstResponder();
                        interfaceRegisterDelegate.ItemSelected(nextItem, true);
                    }
                    else
                    {
                        textField.TextField.ResignFirstResponder();
                        GracefullResign();
                    }
                });
        }
        #endregion

        #region Cleanup

        /// <summary>
        /// Resigns the field that last began editing, if any, then lets the delegate do its own
        /// resign handling.
        /// </summary>
        public void GracefullResign()
        {
            if(selectedText != null)
                selectedText.ResignFirstResponder();
            
            interfaceRegisterDelegate.GracefullResign();
        }
        #endregion

        /// <summary>
        /// Dismisses the keyboard, flips the checkbox (and with it the tick image) and recomputes
        /// whether registration is allowed.
        /// </summary>
        public void CheckOrUnCheck(object sender, EventArgs e)
        {
            GracefullResign();
            acceptTCButton.Selected = !acceptTCButton.Selected;
            ValidateFields();
        }

        #region Cell Selection
        /// <summary>
        /// Only the address chooser row reacts to taps, and only while the form is editable.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == AddressSection && indexPath.Row == 1 && termsHeaderView.UserInteractionEnabled)
            {
                GracefullResign();
                interfaceRegisterDelegate.ShowChooseAddressScreen();
            }
        }

        /// <summary>
        /// Each Show* method does nothing while controls are disabled, for example during
        /// registration; otherwise it dismisses the keyboard before forwarding to the delegate.
        /// </summary>
        public void ShowTermsAndConditions()
        {
            if(!termsHeaderView.UserInteractionEnabled)
                return;
            GracefullResign();
            this.interfaceRegisterDelegate.ShowTermsAndConditions();
        }

        public void ShowGaltatiaPrivacyPolicy()
        {
            if(!termsHeaderView.UserInteractionEnabled)
                return;
            GracefullResign();
            this.interfaceRegisterDelegate.ShowGaltatiaPrivacyPolicy();
        }

        public void ShowClubCardTermsAndConditions()
        {
            if(!termsHeaderView.UserInteractionEnabled)
                return;
            GracefullResign();
            this.interfaceRegisterDelegate.ShowClubCardTermsAndConditions();
        }

        public void ShowTitleList()
        {
            if(!termsHeaderView.UserInteractionEnabled)
                return;
            GracefullResign();
            // Passes the first-name cell's vertical position, truncated to an int, to the
            // delegate.
            this.interfaceRegisterDelegate.ShowTitleList((int)firstNameCell.Frame.Y);
        }

        /// <summary>
        /// Runs regardless of the editable state; DraggingStarted calls it on every scroll.
        /// </summary>
        public void HidesTitleList()
        {
             this.interfaceRegisterDelegate.HideTitleList();
        }
        #endregion
        /// <summary>
        /// Disables the register button, then re-enables it only when title and street are chosen,
        /// every field except confirm password validates, and terms are accepted. The &amp;&amp;
        /// chain stops at the first failure. When the form passes, the values are also copied into
        /// registerUser, which is the only place its name, phone and password fields are written
        /// here.
        /// </summary>
        public void ValidateFields()
        {
            RegisterUser registeredUser = GaltatiaAppDelegate.Instance().registerUser;
            registerButton.Enabled = false;

            if (registeredUser.TitleInfo != null && 
                registeredUser.StreetInfo != null && 
                firstNameCell.TextField.ValidateField() &&
                lastNameCell.TextField.ValidateField() &&
                nickNameCell.TextField.ValidateField() &&
                mobileNumberCell.TextField.ValidateField() && 
                daytimeNumberCell.TextField.ValidateField() &&
                eveningNumberCell.TextField.ValidateField() &&
                passwordCell.TextField.ValidateField() && 
                acceptTCButton.Selected)
            {
                registeredUser.FirstName = firstNameCell.TextField.Text;
                registeredUser.LastName = lastNameCell.TextField.Text;
                registeredUser.Nickname = nickNameCell.TextField.Text;
                
				// The mobile number is optional, so a null text leaves the stored value unchanged.
				// Spaces are stripped from every phone number, for example "012 345 678" becomes
				// "012345678".
				if(mobileNumberCell.TextField.Text != null)
					registeredUser.MobileNumber = mobileNumberCell.TextField.Text.Replace(" ", "");
				
                registeredUser.DayTimeNumber = daytimeNumberCell.TextField.Text.Replace(" ", "");
                registeredUser.EveningNumber = eveningNumberCell.TextField.Text.Replace(" ", "");
                registeredUser.Password = passwordCell.TextField.Text;
                registerButton.Enabled = true;
            }
        }
    }
}
