/*
 * Lets the user add a Clubcard by number and postcode, or change or remove a saved one, on one
 * form built partly from nib outlets and partly in code. A non-null registration delegate passed
 * to the constructor puts the screen into edit mode, which hides the add and join controls, shows
 * Save and Remove, and prefills both fields from the stored card. Typing, scanning and focus
 * changes all call CanContinue, which enables the buttons from field validation. Add and Save run
 * a local check-digit test, then start a points-provider update. Its updated or error events save
 * the card and navigate, and the handlers are attached before the update and detached after either
 * outcome.
 */
using System;
using System.Collections.Generic;

using CoreGraphics;
using Foundation;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using UIKit;
using Galtatia.iOS.Utils;
using Grocery.Common;
using NorleVio.Core;
using NorleVio.Core.ActionVOs;
using NorleVio.IOS.Core;


namespace Grocery.iOS
{
    /// <summary>
    /// Exposed to the Objective-C runtime under this name; implements the scan delegate so
    /// ScanClubcardViewController can return a scanned number through BarcodeScanned.
    /// </summary>
    [Register ("ClubcardRegistrationViewController")]
    public class ClubcardRegistrationViewController : GroceryViewController,ScanBarcodeViewController.IDelegate
    {
        /// <summary>
        /// Field that has focus; set when editing begins and cleared by HideKeyboard, which only
        /// resigns focus when this is non-null.
        /// </summary>
        private ValidatedTextField currentField = null;
        /// <summary>
        /// Filled by SetupFormField in call order, postcode first and then the clubcard number; the
        /// keyboard toolbar moves between fields in this order.
        /// </summary>
        private List<ValidatedTextField> validateFields = null;

        /// <summary>
        /// Taken from groceryController in RegisterClubcard; stays null until the first add or save
        /// attempt passes the check-digit test.
        /// </summary>
        private ClubcardPointProvider clubcardPointProvider;
        /// <summary>
        /// Records whether the three provider handlers are subscribed, so a second subscribe or
        /// unsubscribe in the same direction is skipped.
        /// </summary>
        private bool clubcardPointProviderEventHandlersAdded = false;

        /// <summary>
        /// Chooses the titles, layout offsets, visible buttons, analytics page name and where to go
        /// after a successful save.
        /// </summary>
        bool isInEditMode = false;
        IClubcardRegistrationDelegate clubcardRegistrationDelegate = null;

        private UIButton addClubcardButton;
        private UIButton saveButton;
        private UIButton removeClubcardButton;
        /// <summary>
        /// Set by any text change or scan; Save stays disabled until this is true, even when both
        /// fields are valid.
        /// </summary>
        bool textFieldGotEdited = false;
        /// <summary>
        /// Limits the field setup and frame shifts in ViewDidLayoutSubviews to one run, because
        /// layout passes can repeat.
        /// </summary>
        bool formFieldsSetup = false;

        /// <summary>
        /// Passed to analytics when a card is saved, telling a scanned number from a typed one.
        /// </summary>
        bool clubcardScanned = false;
        private GaltatiaFullScreenProgressView busy;

        ClubcardAppView cardAppView;


        /// <summary>
        /// The mode is fixed here: no delegate gives add mode, any delegate gives edit mode. On
        /// iPad the popover is 422 by 395 points when adding and 423 by 242 when editing, where
        /// fewer controls are shown.
        /// </summary>
        public ClubcardRegistrationViewController(IClubcardRegistrationDelegate clubcardDelegate=null) : base ("ClubcardRegistrationViewController", null)
        {
            this.clubcardRegistrationDelegate = clubcardDelegate;
            if (clubcardRegistrationDelegate == null) {
                isInEditMode = false;
            } else {
                isInEditMode = true;
            }
            if (iOSUtils.IsiPad) {
                var popoverSize = new CGSize (422, 395);
                if (isInEditMode) {
                     popoverSize = new CGSize (423, 242);
                }
                SetPreferedPopoverSize (popoverSize);
            }
        }
        public override void ViewDidLoad ()
        {   
            base.ViewDidLoad ();
  
            this.View.SetAccessibilityId("clubcard_home_accessibility_id");
            if (isInEditMode == true) {
                Title = Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_CHANGE_BUTTON_TITLE;
            } else {
                Title = Grocery.Resources.GroceryResources.LHN_Add_your_Clubcard;

                // Only add mode loads the app banner from its nib and places it at the top of the
                // scroll panel; in edit mode cardAppView stays null, so later code checks the mode
                // before using it.
                cardAppView = (ClubcardAppView)UIViewExtensions.LoadViewFromNib ("ClubcardAppView", this.View);
               cardAppView.Frame = new CGRect (15, 18, cardAppView.Frame.Width, 60);
                this.scrollPanel.AddSubview (cardAppView);
                cardAppView.Initialise ();
            }
            View.BackgroundColor = UIColor.White;

        
            // Must exist before ViewDidLayoutSubviews, whose SetupFormField calls add to it.
            validateFields = new List<ValidatedTextField> ();

            dontHaveClubcardLabel.Text = Grocery.Resources.GroceryResources.Dont_have_clubcard_text;
            dontHaveClubcardLabel.Font = UIFontExtensions.HelveticaNeueFont (14f);
            dontHaveClubcardLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
            clubcardTextField.CanBeEmpty = true;

            joinClubcardButton.SetTitle (Grocery.Resources.GroceryResources.Join_Clubcard_Buttontitle, UIControlState.Normal);
            joinClubcardButton.Font = UIFontExtensions.HelveticaNeueFont (14);
            joinClubcardButton.SetTitleColor (UIColorExtensions.GaltatiaTextBlue (), UIControlState.Normal);
            	
            joinClubcardButton.TouchUpInside += HandleClubcardJoinTouchUpInside;
          
           
            //Set field keyboard
            clubcardTextField.AutocapitalizationType = UITextAutocapitalizationType.AllCharacters;
            clubcardTextField.AutocorrectionType = UITextAutocorrectionType.No;
            postcodeTextField.AutocapitalizationType = UITextAutocapitalizationType.AllCharacters;
            postcodeTextField.AutocorrectionType = UITextAutocorrectionType.No;
            // The number pad limits typed input, but pasted or scanned text can still hold other
            // characters, which the check-digit test rejects.
            clubcardTextField.KeyboardType = UIKeyboardType.NumberPad;

            // These handlers only mark the form as edited; SetupFormField later adds separate
            // validation handlers to the same event.
            clubcardTextField.EditingChanged += TextFieldDidChangeEditing;
            postcodeTextField.EditingChanged += TextFieldDidChangeEditing;

            //Add Clubcard Button
            var button = GaltatiaButtonExtensions.GaltatiaBlueButton (Grocery.Resources.GroceryResources.Add_Clubcard_Buttontitle, new CGSize (290, 40));
            // Placed 40 points below the number field and disabled until CanContinue finds both
            // fields valid.
            button.Frame = new CGRect (15, clubcardTextField.Frame.Bottom + 40, 295, 40);
            scrollPanel.AddSubview(button);

            this.addClubcardButton = button;
            this.addClubcardButton.Enabled = false;
            this.addClubcardButton.TouchUpInside += RegisterClubcard;

            // The scan button is disabled on devices without an available camera.
            cameraButton.Enabled = DeviceUtility.IsCameraAvailable ();
            cameraButton.TouchUpInside += ScanClubcard;
            cameraButton.Font = UIFontExtensions.HelveticaNeueFont (16);
            cameraButton.SetTitleColor (UIColor.Gray, UIControlState.Normal);

            //Remove Clubcard Button
            var removeButton = GaltatiaButtonExtensions.GaltatiaGreyButton (Grocery.Resources.GroceryResources.Remove_Card_Buttontitle, new CGSize (140, 30));
            // Remove and Save share one row at y 151; ViewDidLayoutSubviews later resizes both to
            // half the field width.
            removeButton.Frame = new CGRect (15, 151, 140, 30);
            scrollPanel.AddSubview(removeButton);

            this.removeClubcardButton = removeButton;
            this.removeClubcardButton.TouchUpInside += RemoveClubcard;

            //Save Button
            var sButton = GaltatiaButtonExtensions.GaltatiaBlueButton (Grocery.Resources.GroceryResources.Save_Buttontitle, new CGSize (140, 30));
            sButton.Frame = new CGRect (167, 151,140, 30);
            sButton.SetTitleColor (UIColorExtensions.TextWhiteColor (), UIControlState.Normal);
            scrollPanel.AddSubview(sButton);

            this.saveButton = sButton;
            this.saveButton.Enabled = false;
            this.saveButton.TouchUpInside += SaveClubcard;
           


            // Must follow the button creation above, because it sets their visibility and, in edit
            // mode, fills both fields from the stored card.
            SetUpEditModeConfiguration ();

            this.busy = new GaltatiaFullScreenProgressView ();
            busy.HideProgress ();



            // On the phone the existing left button only dismisses the keyboard; on iPad the
            // navigation button is rebuilt as back or close and the frames get iPad offsets.
            if (!iOSUtils.IsiPad)
            {
                this.leftButton.TouchUpInside += HandleLeftMenuPressed;
                scrollPanel.AlwaysBounceVertical = true;
            }
            else
            {
                SetupModalNavButton();
                SetupiPadLayout();
            }
           
            // Runs last so that every button it tags already exists.
            AddAccessibilityIDs ();
        }



        public override void ViewDidLayoutSubviews ()
        {
			base.ViewDidLayoutSubviews ();
			// The body runs once. In edit mode the two fields move up 102 points, and the divider
			// and camera button are re-anchored to the number field's new position.
			if (formFieldsSetup == false) {
				if (isInEditMode == true) {
					postcodeTextField.Frame = new CGRect (postcodeTextField.Frame.X, postcodeTextField.Frame.Y - 102, postcodeTextField.Frame.Width, postcodeTextField.Frame.Height);
					clubcardTextField.Frame = new CGRect (clubcardTextField.Frame.X, clubcardTextField.Frame.Y - 102, clubcardTextField.Frame.Width, clubcardTextField.Frame.Height);
					scanDivider.Frame = new CGRect (scanDivider.Frame.X, clubcardTextField.Frame.Y + 5, scanDivider.Frame.Width, scanDivider.Frame.Height);
					cameraButton.Frame = new CGRect (cameraButton.Frame.X, clubcardTextField.Frame.Y + 10, cameraButton.Frame.Width, cameraButton.Frame.Height);
				}
				// Call order matters: postcode goes into validateFields first, so it is the
				// previous field for the number field in the keyboard toolbar.
				SetupFormField (postcodeTextField, Galtatia.Common.Resources.CommonResources.Registration_Postcode_Placeholder);
				SetupFormField (clubcardTextField, Galtatia.Common.Resources.CommonResources.Registration_CCNumber_Placeholder);
				formFieldsSetup = true;

				// For a 290-point-wide number field, Remove and Save each get 290 / 2 − 5 = 140
				// points, and Save starts at Remove's X + 140 + 10, leaving a 10-point gap.
				addClubcardButton.Frame = new CGRect (addClubcardButton.Frame.X, addClubcardButton.Frame.Y, postcodeTextField.Frame.Width, addClubcardButton.Frame.Height);
				removeClubcardButton.Frame = new CGRect (removeClubcardButton.Frame.X, removeClubcardButton.Frame.Y, clubcardTextField.Frame.Width / 2 - 5, removeClubcardButton.Frame.Height);
				saveButton.Frame = new CGRect (removeClubcardButton.Frame.X + removeClubcardButton.Frame.Width + 10, saveButton.Frame.Y, clubcardTextField.Frame.Width / 2 - 5, saveButton.Frame.Height);
			}
        }


        void SetupiPadLayout ()
        {         
            // Each offset is relative to the current frame, so it assumes the nib layout and the
            // single call from ViewDidLoad.
            addClubcardButton.Frame = new CGRect (addClubcardButton.Frame.X + 5, addClubcardButton.Frame.Y - 20, addClubcardButton.Frame.Width, addClubcardButton.Frame.Height);
            addClubcardButton.Font = UIFontExtensions.HelveticaNeueBoldFont (18f);
            clubcardLinkView.Frame = new CGRect (clubcardLinkView.Frame.X + 5, clubcardLinkView.Frame.Y - 28, clubcardLinkView.Frame.Width, clubcardLinkView.Frame.Height);
            // cardAppView exists only outside edit mode.
            if (isInEditMode == false) {
                cardAppView.Frame = new CGRect (20, 31, 382, 60);
            }
            joinClubcardButton.Frame = new CGRect (joinClubcardButton.Frame.X, joinClubcardButton.Frame.Y - 9, joinClubcardButton.Frame.Width, joinClubcardButton.Frame.Height);
            externalAppLinkImageView.Frame = new CGRect (externalAppLinkImageView.Frame.X - 15, joinClubcardButton.Frame.Y + 6, externalAppLinkImageView.Frame.Width, externalAppLinkImageView.Frame.Height);
            
            if (isInEditMode == true) {
                postcodeTextField.Frame = new CGRect (postcodeTextField.Frame.X+5, postcodeTextField.Frame.Y+1, postcodeTextField.Frame.Width-10, postcodeTextField.Frame.Height);
                clubcardTextField.Frame = new CGRect (clubcardTextField.Frame.X+5, clubcardTextField.Frame.Y+1, clubcardTextField.Frame.Width-10, clubcardTextField.Frame.Height);
                // The divider and camera button follow the number field's adjusted Y, so they stay
                // level with it.
                scanDivider.Frame = new CGRect (scanDivider.Frame.X+4, clubcardTextField.Frame.Y + 5, scanDivider.Frame.Width, scanDivider.Frame.Height);
                cameraButton.Frame = new CGRect (cameraButton.Frame.X, clubcardTextField.Frame.Y + 10, cameraButton.Frame.Width, cameraButton.Frame.Height);
                removeClubcardButton.Frame = new CGRect (removeClubcardButton.Frame.X+5, removeClubcardButton.Frame.Y - 23, removeClubcardButton.Frame.Width+2, removeClubcardButton.Frame.Height+10);
                removeClubcardButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19f);
                
                saveButton.Frame = new CGRect (saveButton.Frame.X+1, saveButton.Frame.Y - 23, saveButton.Frame.Width+2, saveButton.Frame.Height+10);
                saveButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19f);
            } else {
                postcodeTextField.Frame = new CGRect (postcodeTextField.Frame.X+5, postcodeTextField.Frame.Y+5, postcodeTextField.Frame.Width-10, postcodeTextField.Frame.Height);
                clubcardTextField.Frame = new CGRect (clubcardTextField.Frame.X+5, clubcardTextField.Frame.Y+5, clubcardTextField.Frame.Width-10, clubcardTextField.Frame.Height);
                scanDivider.Frame = new CGRect (scanDivider.Frame.X+4, clubcardTextField.Frame.Y + 5, scanDivider.Frame.Width, scanDivider.Frame.Height);
                cameraButton.Frame = new CGRect (cameraButton.Frame.X, clubcardTextField.Frame.Y + 10, cameraButton.Frame.Width, cameraButton.Frame.Height);
            }        
        }

        /// <summary>
        /// The amend bar is never shown on this screen.
        /// </summary>
        public override bool ShouldShowAmendBar ()
        {
            return false;
        }

        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear (animated);
           
            // The analytics page name depends on the mode.
            if (isInEditMode) {
                GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Edit Clubcard");
            } else {
                 GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Add Clubcard");
            }
        }


        /// <summary>
        /// Scrolls the panel back to the top with animation when editing ends; does nothing when
        /// the offset is already 0.
        /// </summary>
        public void GracefullResign ()
        {
            //animate - closingdown
            var newPosition = scrollPanel.ContentOffset;

            if (scrollPanel.ContentOffset.Y != 0) {
                newPosition.Y = 0f;
                scrollPanel.SetContentOffset (newPosition, true);
            }

        }

    
        /// <summary>
        /// The Done key resets the scroll and drops focus. The field is then registered in
        /// validateFields and gets validation handlers; the keyboard toolbar is added only on the
        /// phone.
        /// </summary>
        protected void SetupFormField (ValidatedTextField textField, string hint)
        {
            textField.ReturnKeyType = UIReturnKeyType.Done;
            textField.ShouldReturn += tf =>
            { 
                GracefullResign();
                textField.ResignFirstResponder ();
                return true;
            };

            textField.setup ();
            textField.Placeholder = hint;
            validateFields.Add (textField);

            //Add handlers to deal with ending editing
            textField.EditingDidEnd += HandleEditingDidEnd;
            textField.EditingChanged += HandleEditingChanged;
            textField.EditingDidBegin += HandleEditingDidBegin;
            if (!iOSUtils.IsiPad) AttachKeyboardToolbar (textField);
        }

        public void AttachKeyboardToolbar (ValidatedTextField textField)
        {
            // The first toolbar action moves focus to the earlier field in validateFields and the
            // second to the later one; at either end the keyboard is dismissed. From the number
            // field (index 1), the first action focuses postcode (index 0), and the second
            // dismisses because index 2 is past the end.
            KeyboardToolbarView.AttachToolbar (textField, (sender, e) => {
                int index = validateFields.IndexOf (textField);
                if (index > 0) {
                    var nextField = validateFields [index - 1];
                    nextField.BecomeFirstResponder ();
                } else {
                    GracefullResign ();
                    textField.ResignFirstResponder ();
                }
            }, (sender, e) => {
                int index = validateFields.IndexOf (textField);
                if (index + 1 < validateFields.Count) {
                    var nextField = validateFields [index + 1];
                    nextField.BecomeFirstResponder ();
                } else {
                    GracefullResign ();
                    textField.ResignFirstResponder ();
                }
            });
        }

        private void HandleEditingDidEnd (object sender, EventArgs e)
        {     
            //reset the scroll
            GracefullResign ();
           
            var vf = sender as ValidatedTextField;

            // An error shows only when the field is invalid and holds text; an empty invalid field
            // has its error hidden, so leaving a field blank is not flagged here.
            if (!vf.ValidateField () && vf.Text.Length > 0) {
                vf.ShowError ();

            } else {
                vf.hideError ();
            }

            CanContinue ();
        }

        private void HandleEditingChanged (object sender, EventArgs e)
        {
            var vf = sender as ValidatedTextField;
            
            // While the user types, errors are only cleared once the text becomes valid, never
            // shown; showing waits for editing to end.
            if (vf.ValidateField () && vf.HasError) {
                vf.hideError ();
            }

            CanContinue ();
        }

        /// <summary>
        /// Add and Remove follow validation alone, while Save also needs textFieldGotEdited. A
        /// valid card prefilled in edit mode therefore leaves Save disabled until the user types or
        /// scans. When both fields are valid, the number field's error panel is hidden as well.
        /// </summary>
        protected void CanContinue ()
        {
            addClubcardButton.Enabled = ValidateFields ();
            if (addClubcardButton.Enabled) {
                clubcardTextField.hideErrorPanel ();
                clubcardTextField.hideError ();
            }
            saveButton.Enabled = ValidateFields ();
            removeClubcardButton.Enabled = ValidateFields ();

            if (saveButton.Enabled == true && textFieldGotEdited) {
                saveButton.Enabled = true; 
            } else {
                saveButton.Enabled = false;
            }

        }

        private void HandleEditingDidBegin (object sender, EventArgs e)
        {
            currentField = sender as ValidatedTextField;
            // The focused field is scrolled to 30 points above its own Y. The one exception is
            // edit mode on iPad or on devices reported as phone-5 sized, where the margin is 22
            // points.
            var scrollPoint = new CGPoint (0, (sender as UITextField).Frame.Y - 30);

            if (!iOSUtils.UserInterfaceIsPhone5 && !iOSUtils.IsiPad){
                scrollPoint = new CGPoint (0, (sender as UITextField).Frame.Y - 30);
            }
            else {
                scrollPoint = new CGPoint (0, (sender as UITextField).Frame.Y - 30);

                if (isInEditMode) {
                    scrollPoint = new CGPoint (0, (sender as UITextField).Frame.Y - 22);
                }
            }
            //allow scrolling in IOS7
            scrollPanel.SetContentOffset(scrollPoint, true);


            // Content height is set whenever a field gains focus: 420 on iPad in add mode, 250 on
            // iPad in edit mode, and 620 on the phone.
            if (iOSUtils.IsiPad) {
                var contentSize = new CGSize (scrollPanel.ContentSize.Width, 420);
                if (isInEditMode) {
                    contentSize = new CGSize (scrollPanel.ContentSize.Width, 250);
                }
                scrollPanel.ContentSize = contentSize;
            } else {
				scrollPanel.ContentSize = new CGSize (scrollPanel.ContentSize.Width, 620);
            }
        }

        /// <summary>
        /// Both fields must pass; the postcode is checked first and a failure there stops the
        /// check.
        /// </summary>
        protected bool ValidateFields ()
        {

            if (!postcodeTextField.ValidateField ())
                return false;
    
            if (!clubcardTextField.ValidateField ())
                return false;
    
            return true;
        }

        #region Operations

        /// <summary>
        /// Shared by Add and Save. A failed local check-digit test shows an alert and nothing is
        /// sent. Otherwise the provider is set up with the postcode and number, and handlers are
        /// attached before any update starts, so no event is missed. If the provider is already
        /// updating, only progress is shown and the running update's events are awaited; otherwise
        /// a forced update starts.
        /// </summary>
        private void RegisterClubcard (object sender, EventArgs e)
        {
            HideKeyboard ();

            var ccText = clubcardTextField.Text;

			if (!IsValidCheckForDigit(ccText)) {
                var alert = new UIAlertView(Grocery.Resources.GroceryResources.ADDCLUBCARD, Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_ERROR_MESSAGE, null, Grocery.Resources.GroceryResources.OK, null);
                alert.Show();
            } else {
                groceryController.InitialiseClubcardPointsProvider(postcodeTextField.Text, ccText);               
                clubcardPointProvider = groceryController.ClubcardPointsProvider ();
                AddClubcardPointProviderEventHandlers (true);

                if (clubcardPointProvider.State () == ProviderState.Updating) {
                    ProvideUpdating ();
                } else {
                    clubcardPointProvider.Update (true);
                }
            }
        }

        /// <summary>
        /// Returns false for empty or all-zero text, for any non-digit (Convert.ToInt32 throws and
        /// the catch returns false) and for a last digit that does not match. Every digit except
        /// the last is weighted from the left, 2 at even indexes and 1 at odd ones, and the digit
        /// sums of the products are added up. The expected check digit is 10 minus total mod 10,
        /// with 10 becoming 0.
        /// </summary>
        private bool IsValidCheckForDigit(string ccText) {
            var truncTest = ccText.Replace("0", "");

			// Removing zeros first rejects text made only of zeros: "0000" becomes empty and fails
			// here.
			if(string.IsNullOrEmpty(truncTest)){
				return false;
			}
            int total = 0; 
            int luhnDigit = 0;
            int count = 0;

            string doubleDigit = "";
            try
            {
                // Worked example for "18": only index 0 is weighted, so 1×2 = 2 and the total is
                // 2. The expected digit is 10 − 2 = 8, which matches the last digit, so the number
                // passes. A product such as 7×2 = 14 adds 1 + 4 = 5.
                for(int i=0;i<ccText.Length-1;i++)
                {                    
                    var d = Convert.ToInt32(doubleDigit + ccText[i]);

                    if((i%2) == 0)
                        luhnDigit=2;
                    else 
                        luhnDigit=1;
                    
                    int temp = d * luhnDigit;
                    int temp2 = ( temp / 10 ) + (temp % 10);
                    total = total + temp2;
                }

                
                int x = (10 - (total % 10));

                if(x== 10)
                    x = 0;

                // The final character of the text is parsed and compared with the computed check
                // digit.
                int result = Convert.ToInt32(ccText.Substring(ccText.Trim().Length-1));
                if(result == x){
                    count++;
                    return true;
                }else{
                    return false;
                }

            }catch(Exception){
				return false;
            }
        }

        private void RemoveClubcard (object sender, EventArgs e)
        {
            // NO is the cancel button at index 0 and YES is at index 1.
            UIAlertView alert = new UIAlertView (string.Empty, Grocery.Resources.GroceryResources.AVOCADO_CLUBCARD_REMOVE_CARD_MESSAGE, null, Grocery.Resources.GroceryResources.NO, new string[] { Grocery.Resources.GroceryResources.YES });
            alert.Clicked += RemoveConfirmation;
            alert.Show ();
        }


        private void RemoveConfirmation (object sender, UIButtonEventArgs e)
        {
            // Only YES continues: removal is tracked, the stored card is cleared, and a new
            // add-mode instance with no delegate is passed to the app delegate's pop-to
            // navigation.
            if(e.ButtonIndex==1){

                GroceryIOC.Resolve<IAnalyticsController> ().TrackRemoveClubCard ();
                groceryController.Clubcard ().ClearClubcardData ();
                AppDelegate.Instance ().PopToViewControllerInNavgiationController (NavigationController, new ClubcardRegistrationViewController());

            }
        }

        /// <summary>
        /// Save reuses the Add path; the modes differ only after a successful update, where edit
        /// mode pops instead of replacing the stack.
        /// </summary>
        private void SaveClubcard (object sender, EventArgs e)
        {
             RegisterClubcard (sender, e);
        }




        private void HandleClubcardJoinTouchUpInside (object sender, EventArgs e)
        {
            // Warns the user that they are leaving the app; OK is index 1 and Cancel is index 0.
            UIAlertView alert = new UIAlertView ("", Grocery.Resources.GroceryResources.LHN_Alert_Message_leaving_the_App, null, Grocery.Resources.GroceryResources.Cancel, new string[] { Grocery.Resources.GroceryResources.OK });
            alert.Show ();
            alert.Clicked += LoadWebView;
        }
        private void LoadWebView (object sender, UIButtonEventArgs e)
        {
            
            // Only OK dismisses the keyboard and opens the join page through the system URL
            // handler.
            if (e.ButtonIndex == 1) {
                HideKeyboard ();

                UIApplication.SharedApplication.OpenUrl (new NSUrl ("https://m.retailer.example/mt/secure.retailer.example/clubcard/myaccount/join/home.aspx&un_jtt_redirect"));
               
            }
        }
  

        public void ScanClubcard(object obj, EventArgs args){
            
            // Ends editing so the keyboard closes before the scanner is pushed; the scanner
            // reports back through BarcodeScanned on this controller.
            View.EndEditing (true);

           
            var scanBarcodeController = new ScanClubcardViewController (this);
            NavigationController.PushViewController (scanBarcodeController, true);

        }

        #endregion

        /// <summary>
        /// CanContinue runs even when no field had focus, so every call refreshes the button
        /// states.
        /// </summary>
        public void HideKeyboard ()
        {
            if (currentField != null) {
                currentField.ResignFirstResponder ();
                currentField = null;
                GracefullResign ();
            }
            CanContinue ();
        }
        /// <summary>
        /// Does nothing when the provider is null or already in the requested state, which keeps
        /// the three subscriptions paired and prevents double subscription.
        /// </summary>
        private void AddClubcardPointProviderEventHandlers (bool addEventHandlers)
        {
            if (clubcardPointProvider != null && clubcardPointProviderEventHandlersAdded != addEventHandlers) {
                if (addEventHandlers) {
                    clubcardPointProvider.ProviderUpdating += this.ProvideUpdating;
                    clubcardPointProvider.ProviderUpdated += this.ProvideUpdated;
                    clubcardPointProvider.ProviderUpdateError += this.ProvideUpdateError;  
                } else {
                    clubcardPointProvider.ProviderUpdating -= this.ProvideUpdating;
                    clubcardPointProvider.ProviderUpdated -= this.ProvideUpdated;
                    clubcardPointProvider.ProviderUpdateError -= this.ProvideUpdateError;
                }
                clubcardPointProviderEventHandlersAdded = addEventHandlers;
            }
        }

        /// <summary>
        /// Used as an event handler and also called directly when the provider is already updating.
        /// </summary>
        private void ProvideUpdating ()
        {
            AppDelegate.Instance ().ShowProgress (true, string.Empty, string.Empty);
        }

        private void ProvideUpdated (ActionResponse response)
        {
            AppDelegate.Instance ().ShowProgress (false, string.Empty, string.Empty);
            // Only status 0 saves the card and leaves; any other status just hides progress and
            // keeps the form. In both cases the handlers are detached, so the next attempt
            // subscribes again.
            if (response.ResponseVO.StatusCode == 0) {                    
                ShowClubCardAfterSavingDetails (clubcardPointProvider.Entity ().ClubcardPoints, clubcardPointProvider.Entity ().Value);
            } 

            AddClubcardPointProviderEventHandlers (false);
        }

        /// <summary>
        /// Stores the postcode, number, points, value and customer name, which stays empty unless
        /// the user is signed in. Add mode replaces the whole navigation stack with the card view,
        /// so Back cannot return to this form; edit mode pops to the previous screen.
        /// </summary>
        private void ShowClubCardAfterSavingDetails (int clubcardPoint, float value)
        {
            AppDelegate.Instance ().ShowProgress (false, string.Empty, string.Empty);
            GroceryIOC.Resolve<IAnalyticsController> ().TrackAddClubCard (clubcardScanned);
            string customerName = String.Empty;
            if (groceryController.SignedIn ()) {
                customerName = groceryController.CustomerName ();
            }         
            groceryController.Clubcard ().SaveClubcardData (postcodeTextField.Text, clubcardTextField.Text, clubcardPoint, value, customerName);

            if (!isInEditMode) {
                NavigationController.SetViewControllers (new UIViewController[]{new ClubcardViewController (isInEditMode)}, true);
            } else {
                NavigationController.PopViewController (true);
            }
           
        }

        private void ProvideUpdateError (ActionResponse response)
        {
            AppDelegate.Instance ().ShowProgress (false, string.Empty, string.Empty);
         
            var statusCode = response.ResponseVO.StatusCode;

            // Status 2275 gets an alert with edit and continue buttons, answered in
            // HandleAlertPopUp; every other error gets a plain OK alert.
            if (statusCode == 2275) {
               	AppDelegate.Instance ().ShowErrorAlert (response, ApiErrorContext.ClubcardPoints, ApplicationContext.AddClubcard, Grocery.Resources.GroceryResources.CLUBCARD_REGISTRATION_ALERT_EDIT_BUTTONTITLE, new string[] { Grocery.Resources.GroceryResources.CLUBCARD_REGISTRATION_ALERT_CONTINUE_BUTTONTITLE }, HandleAlertPopUp);
            } else {
                AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ClubcardPoints, ApplicationContext.AddClubcard);
            }

            AddClubcardPointProviderEventHandlers (false);
        }

        private void HandleAlertPopUp (object sender, UIButtonEventArgs e)
        {
            // Continue (index 1) saves the card anyway with 0 points and 0 value; the edit button
            // (index 0) leaves the form open for correction.
            if (e.ButtonIndex == 1) {
                ShowClubCardAfterSavingDetails (0, 0);
                return;
            }
        }

        #region ScanBarcodeViewController.IDelegate implementation

        /// <summary>
        /// The text is set in code, which does not raise EditingChanged, so the flags are set and
        /// CanContinue is called here; clubcardScanned is later reported to analytics.
        /// </summary>
        public void BarcodeScanned(string clubcard)
        {
            
            clubcardScanned = true;
            clubcardTextField.Text = clubcard;
            NavigationController.PopViewController (true);

            textFieldGotEdited = true;
            CanContinue ();
        }

		#endregion 

        void HandleLeftMenuPressed (object sender, EventArgs e)
        {
           
            HideKeyboard ();
        }

        void SetUpEditModeConfiguration ()
        {
            if (isInEditMode == false) {
                addClubcardButton.Hidden = false;
                saveButton.Hidden = true;
                removeClubcardButton.Hidden = true;
                dontHaveClubcardLabel.Hidden = false;
                joinClubcardButton.Hidden = false;
                externalAppLinkImageView.Hidden = false;

            } else {
                addClubcardButton.Hidden = true;
                saveButton.Hidden = false;
                removeClubcardButton.Hidden = false;
                externalAppLinkImageView.Hidden = true;
                dontHaveClubcardLabel.Hidden = true;
                joinClubcardButton.Hidden = true;

                // Edit mode prefills both fields from the stored card; Save stays disabled until
                // something changes.
                postcodeTextField.Text = groceryController.Clubcard ().ClubcardPostcode;
                clubcardTextField.Text = groceryController.Clubcard ().ClubcardNumber;
            }
        }

        /// <summary>
        /// Accepts every character change unaltered.
        /// </summary>
        public bool HandleShouldChangeCharacters (UITextField textField, NSRange range, string replacementString)
        {
            return true;
        }

        /// <summary>
        /// Marks the form as edited, which CanContinue combines with validation to enable Save.
        /// </summary>
        public void TextFieldDidChangeEditing (object sender, EventArgs e)
        {
            textFieldGotEdited = true;
            CanContinue ();
        }

        void SetupModalNavButton ()
        {
            // When the parent has more than one child controller, there is a screen to go back to
            // and the button pops after ending editing; otherwise a close button dismisses the
            // modal.
            if (!(this.ParentViewController.ChildViewControllers.Length > 1)) { //If there's nowhere to go BACK to, close modal instead
                leftButton = new UIButton (UIButtonType.Custom);
                UIImage closeButtonImage = UIImage.FromBundle (DefaultNavigationCloseButtonImage);
                leftButton.Frame = new CGRect (0, 0, closeButtonImage.Size.Width, closeButtonImage.Size.Height);
                leftButton.BackgroundColor = UIColor.Red;
                leftButton.SetImage (closeButtonImage, UIControlState.Normal);
               
                leftButton.BackgroundColor = UIColor.Clear;
                leftButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
                leftButton.TouchUpInside += (sender, e) => GaltatiaAppDelegate.Instance ().CloseModalViewController ();
            } else {                
                var backButtonImage = UIImage.FromBundle (DefaultNavigationBackButtonImage);
                leftButton = new UIButton (UIButtonType.Custom);
                leftButton.Frame = new CGRect (0, 0, backButtonImage.Size.Width, backButtonImage.Size.Height); //Back button's size doesn't fill up all the available height

                leftButton.SetImage (backButtonImage, UIControlState.Normal);
                leftButton.AccessibilityLabel = Grocery.Resources.GroceryResources.Goback;
                leftButton.BackgroundColor = UIColor.Clear;

                leftButton.TouchUpInside += (sender, e) => {
                    this.View.EndEditing (true);
                    this.NavigationController.PopViewController (true);
                };
            }

            SetLeftButton (leftButton);
        }

        #region Clean up code

        /// <summary>
        /// When disposing, the provider handlers are removed so the provider's events no longer
        /// reach this controller.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing) {
                AddClubcardPointProviderEventHandlers (false);
            }

            base.Dispose (disposing);
        }

        #endregion

        /// <summary>
        /// Accessibility identifiers let automated UI checks find each control.
        /// </summary>
        void AddAccessibilityIDs ()
        {
            addClubcardButton.SetAccessibilityId ("add_clubcard_btn");
            clubcardTextField.SetAccessibilityId ("clubcard_number");
            cameraButton.SetAccessibilityId ("camera_btn");
            postcodeTextField.SetAccessibilityId ("postcode");
            joinClubcardButton.SetAccessibilityId ("clubcard_link");
            removeClubcardButton.SetAccessibilityId ("remove_card_btn");
            saveButton.SetAccessibilityId ("save_card_btn");
        }

        [Outlet]
        UIImageView bgImageView { get; set; }

        [Outlet]
        UIButton cameraButton { get; set; }

        [Outlet]
        UIView clubcardLinkView { get; set; }

        [Outlet]
        ClubcardValidatedTextField clubcardTextField { get; set; }

        [Outlet]
        UILabel dontHaveClubcardLabel { get; set; }

        [Outlet]
        UIImageView externalAppLinkImageView { get; set; }

        [Outlet]
        UIButton joinClubcardButton { get; set; }

        [Outlet]
        PostcodeValidatedTextField postcodeTextField { get; set; }

        [Outlet]
        UIView scanDivider { get; set; }

        [Outlet]
        UIScrollView scrollPanel { get; set; }

        /// <summary>
        /// Disposes each designer outlet and sets it to null; the null checks make a repeated call
        /// do nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (cameraButton != null) {
                cameraButton.Dispose ();
                cameraButton = null;
            }

            if (clubcardLinkView != null) {
                clubcardLinkView.Dispose ();
                clubcardLinkView = null;
            }

            if (clubcardTextField != null) {
                clubcardTextField.Dispose ();
                clubcardTextField = null;
            }

            if (dontHaveClubcardLabel != null) {
                dontHaveClubcardLabel.Dispose ();
                dontHaveClubcardLabel = null;
            }

            if (externalAppLinkImageView != null) {
                externalAppLinkImageView.Dispose ();
                externalAppLinkImageView = null;
            }

            if (joinClubcardButton != null) {
                joinClubcardButton.Dispose ();
                joinClubcardButton = null;
            }

            if (postcodeTextField != null) {
                postcodeTextField.Dispose ();
                postcodeTextField = null;
            }

            if (scanDivider != null) {
                scanDivider.Dispose ();
                scanDivider = null;
            }

            if (scrollPanel != null) {
                scrollPanel.Dispose ();
                scrollPanel = null;
            }

            if (bgImageView != null) {
                bgImageView.Dispose ();
                bgImageView = null;
            }
        }
    }
}
