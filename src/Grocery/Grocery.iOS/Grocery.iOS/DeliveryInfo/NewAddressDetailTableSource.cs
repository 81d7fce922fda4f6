/*
 * Drives a new-address form as a table with four sections. The first section is a spacer with only
 * a 10-point header. The address section has five rows and the contact section has three. The last
 * section has no rows, and its header holds the Done button. The constructor builds the four
 * editable cells once and registers them in validateFields, and that order also sets the keyboard
 * toolbar's previous/next sequence. Text-field events report selection, errors and resigning to
 * the delegate, then call ValidateFields. ValidateFields copies cleaned values into the delegate's
 * address detail and enables Done only when every check passes.
 */
using System.Timers;
using System;
using CoreGraphics;
using Foundation;
using System.Collections.Generic;
using System.Linq;
using Grocery.Common;
using Grocery.IOS.UI;
using UIKit;
using Galtatia.iOS.UI;
using Galtatia.Common.Commands;
using Entity = NorleVio.Grocery.Entity;
using NorleVio.Common.Messages;
using NorleVio.Common.Messages.Entity;
using NorleVio.Common.Messages.Message;
using Grocery.Common.Command;
using Galtatia.iOS.Messaging;
using Galtatia.iOS.Net;
using NorleVio.Core.ContextHandling;

namespace Grocery.iOS
{
    public class NewAddressDetailTableSource : UITableViewSource
    {
        /// <summary>
        /// Editable cells in creation order: nickname, mobile, daytime, evening. FindCellForText
        /// and the toolbar navigation both rely on this order.
        /// </summary>
        private List<ValidatedRegistrationCell> validateFields;
        private ValidatedRegistrationCell nickNameCell;
        private ValidatedRegistrationCell mobileNumberCell;
        private ValidatedRegistrationCell daytimeNumberCell;
        private ValidatedRegistrationCell eveningNumberCell;
        private UIView entryDoneHeaderView;
        private UIButton doneButton;

        /// <summary>
        /// Source of the address detail being edited, and the receiver of every selection,
        /// error-panel and resign notification.
        /// </summary>
        private IAddNewAddressDelegate newAddressDelegate;

        /// <summary>
        /// Last field that failed validation when editing ended; its error panel is hidden at the
        /// start of the next editing-end event, so at most one is shown.
        /// </summary>
        private ValidatedTextField previousValidatedText;
        /// <summary>
        /// Field that most recently began editing; it is not reset when editing ends.
        /// </summary>
        private ValidatedTextField selectedText;
        /// <summary>
        /// Width used for every text field and for the Done button.
        /// </summary>
        private nfloat fieldWidth;

        /// <summary>
        /// Section indices; GetHeightForHeader, GetViewForHeader, RowsInSection and GetCell all
        /// switch on these, so they must stay in step.
        /// </summary>
        private const int SpaceSection = 0;
        private const int AddressSection = 1;
        private const int ContactDetailsSection = 2;
        private const int FooterSection = 3;

        public NewAddressDetailTableSource(IAddNewAddressDelegate newAddressDelegate, nfloat fieldWidth)
        {
            entryDoneHeaderView = null;
            // fieldWidth must be stored before SetUpEntryDoneHeader runs, because the Done
            // button's frame is sized from it.
            this.fieldWidth = fieldWidth;            
            this.newAddressDelegate = newAddressDelegate;
            SetUpEntryDoneHeader();            

            // The list must exist before the SetupField calls below, since each one appends its
            // cell.
            validateFields = new List<ValidatedRegistrationCell>();

            ValidatedTextField text;

            //NICKNAME
            text = new ValidatedTextField();
            text.MaxLength = 20;
            // SetupField registers cells in call order, so the order of these calls fixes both
            // validateFields and toolbar navigation.
            nickNameCell = SetupField(text);
            text.Placeholder = Grocery.Resources.GroceryResources.Add_New_Address_Nickname;

            //PHONE NUMBERS
            text = new MobilePhoneNumberValidatedTextField();
            // The mobile number is optional, so an empty value passes validation.
            text.CanBeEmpty = true; 
            text.AutocorrectionType = UITextAutocorrectionType.No;
            mobileNumberCell = SetupField(text);
            text.Placeholder = Galtatia.Common.Resources.CommonResources.Registration_Mobilenumber_Placeholder;
            text.DefaultErrorMessage = Galtatia.Common.Resources.CommonResources.Registration_ErrorMobileNumber_Message;
            
            text = new PhoneNumberValidatedTextField();
            daytimeNumberCell = SetupField(text);
            text.AutocorrectionType = UITextAutocorrectionType.No;
			text.Placeholder = Galtatia.Common.Resources.CommonResources.Registration_Daynumber_Placeholder;            
			text.DefaultErrorMessage = Galtatia.Common.Resources.CommonResources.Registration_ErrorDayTime_Message;
           
            text = new PhoneNumberValidatedTextField();
            eveningNumberCell = SetupField(text);
            text.AutocorrectionType = UITextAutocorrectionType.No;
			text.Placeholder = Galtatia.Common.Resources.CommonResources.Registration_Eveningnumber_Placeholder;            
			text.DefaultErrorMessage = Galtatia.Common.Resources.CommonResources.Registration_ErrorEvening_Message;
  
            // The lambda captures the variable text, which at this point holds the evening field;
            // this handler is added alongside the Return handler SetupField already attached.
            text.ShouldReturn += tf =>
            {
                text.ResignFirstResponder();
                newAddressDelegate.ResignGracefully();
                return true;
            };
        }

        private void SetUpEntryDoneHeader()
        {
            // Zero-size frame; the visible height comes from GetHeightForHeader, which gives the
            // footer section 50.
            entryDoneHeaderView = new UIView(new CGRect(0, 0, 0, 0));
            entryDoneHeaderView.BackgroundColor = UIColor.Clear;

            // The size passed here is replaced by the frame set next, which uses the same 15-point
            // left inset as the text fields and a height of 33.
            var doneButton = GaltatiaButtonExtensions.GaltatiaBlueButton(Grocery.Resources.GroceryResources.Add_New_Address_Done, new CGSize(290, 40));
            doneButton.Frame = new CGRect(15, 0, fieldWidth, 33);            
            doneButton.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
            doneButton.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Normal);
            doneButton.TouchUpInside += new EventHandler(AddNewAddress);            
            entryDoneHeaderView.AddSubview(doneButton);
            this.doneButton = doneButton;
            this.doneButton.SetAccessibilityId("done_btn");
            // Done starts disabled; only ValidateFields enables it, once every required value is
            // valid.
            this.doneButton.Enabled = false;
        }


        /// <summary>
        /// Dismisses the keyboard of the last-focused field, if any field has been focused, then
        /// asks the delegate to submit the address.
        /// </summary>
        private void AddNewAddress(object sender, EventArgs e)
        {
            // Resign text fields
            if (selectedText != null)
            {
                selectedText.ResignFirstResponder();
                newAddressDelegate.ResignGracefully();
            }
            newAddressDelegate.SendAddNewAddress();
        }

        /// <summary>
        /// Wraps a field in a new cell and sizes it at x 15, width fieldWidth, height 38. It wires
        /// the begin, end and change editing events, adds the toolbar except on iPad, makes Return
        /// resign the keyboard, and appends the cell to validateFields.
        /// </summary>
        private ValidatedRegistrationCell SetupField(ValidatedTextField textField)
        {            
            var cell = new ValidatedRegistrationCell();
            cell.Init(textField);
            textField.Frame = new CGRect(15, 0, fieldWidth, 38);
            textField.setup();
            textField.ShowPanel = false;            
            textField.EditingDidEnd += HandleEditingDidEnd;
            textField.EditingDidBegin += HandleEditingDidBegin;
            textField.EditingChanged += TextFieldDidChangeEditing;
			// The previous/next keyboard toolbar is attached only on non-iPad devices.
			if (!Galtatia.iOS.Utils.iOSUtils.IsiPad)
			{
				AttachKeyboardToolbar(cell);
			}

            textField.ReturnKeyType = UIReturnKeyType.Done;
            textField.AutocorrectionType = UITextAutocorrectionType.No;
            textField.ShouldReturn += tf =>
            {
                textField.ResignFirstResponder();
                newAddressDelegate.ResignGracefully();
                return true;
            };
            validateFields.Add(cell);
            return cell;
        }

        /// <summary>
        /// Only fields registered through SetupField are found, so selectedText and the delegate's
        /// selection change only for those fields.
        /// </summary>
        void HandleEditingDidBegin(object sender, EventArgs e)
        {
            // find the cell that holds the sender and mark it selected
            var domainField = FindCellForText(sender as ValidatedTextField);

            if (domainField != null)
            {
                selectedText = sender as ValidatedTextField;
                newAddressDelegate.ItemSelected(domainField);
            }
        }

        /// <summary>
        /// Linear search comparing each cell's field with Equals; returns null when no registered
        /// cell holds the given field.
        /// </summary>
        ValidatedRegistrationCell FindCellForText(ValidatedTextField selectedText)
        {
            foreach (ValidatedRegistrationCell domainField in validateFields)
            {
                if (domainField.TextField.Equals(selectedText))
                {
                    return domainField;
                }
            }
            return null;
        }


        /// <summary>
        /// Hides any earlier error first, then validates the field that just lost focus and finally
        /// recomputes the Done button state.
        /// </summary>
        void HandleEditingDidEnd(object sender, EventArgs e)
        {
            if (previousValidatedText != null)
            {
                previousValidatedText.hideErrorPanel();
                previousValidatedText = null;

                newAddressDelegate.HideErrorPanel();
            }

            var field = sender as ValidatedTextField;
            // The sender is always a ValidatedTextField here, because this handler is attached
            // only in SetupField.
            if (!field.ValidateField())
            {
                previousValidatedText = field;
                // An empty field that fails validation is remembered but shows no error; only a
                // non-empty failing value shows the error and asks the delegate for the panel of
                // its cell.
                if (!string.IsNullOrEmpty(field.Text))
                {
                    field.ShowError();
                    newAddressDelegate.ShowErrorPanel(FindCellForText(field));
                }
            }
            else
            {
                field.hideError();
            }

            ValidateFields();
        }

        /// <summary>
        /// Both toolbar handlers look up the cell's index at click time. For example, previous from
        /// mobile (index 1) focuses nickname (index 0), and previous from nickname resigns. Next
        /// from evening (index 3) checks 3 + 1 &lt; 4, which is false, so it resigns instead of
        /// moving.
        /// </summary>
        public void AttachKeyboardToolbar(ValidatedRegistrationCell textField)
        {
            // attach input accessory to the current text field
            KeyboardToolbarView.AttachToolbar(textField.TextField,
                                                (sender, e) =>
                                                {
                                                    // previous button clicked
                                                    var currentFieldIndex = validateFields.IndexOf(textField);
                                                    if (currentFieldIndex > 0)
                                                    {
                                                        var previousField = validateFields[currentFieldIndex - 1];
                                                        previousField.TextField.BecomeFirstResponder();
                                                        newAddressDelegate.ItemSelected(previousField);
                                                    }
                                                    else
                                                    {
                                                        newAddressDelegate.ResignGracefully();
                                                        textField.TextField.ResignFirstResponder();
                                                    }

                                                }, (sender, e) =>
                                                {
                                                    // next button clicked
                                                    // resign keyboard on the last field
                                                    var currentFieldIndex = validateFields.IndexOf(textField);
                                                    if (currentFieldIndex + 1 < validateFields.Count)
                                                    {
                                                        var nextField = validateFields[currentFieldIndex + 1];
                                                        nextField.TextField.BecomeFirstResponder();
                                                        newAddressDelegate.ItemSelected(nextField);
                                                    }
                                                    else
                                                    {
                                                        newAddressDelegate.ResignGracefully();
                                                        textField.TextField.ResignFirstResponder();
                                                    }
                                                });

        }

        /// <summary>
        /// Address rows: 0 is the address picker, 1 is the city, 2 is the property-type picker, 3
        /// is the postcode and 4 is the nickname cell. A new read-only cell is built on every call,
        /// so each one shows the delegate's current detail; the nickname cell is the single shared
        /// instance.
        /// </summary>
        private UITableViewCell CreateAddressSection(int row, UITableView tableView)
        {
            switch (row)
            {
                case 0:
                    {
                        var selectAddressCell = new ReadOnlyField("chooseAddressCell", tableView.Frame.Width);
                        selectAddressCell.Selectable = true;
                        var selectedHouseName = newAddressDelegate.GetNewAddressDetail().SelectedHouseName;
                        // With no house selected yet, the row shows a prompt instead of a name.
                        if (selectedHouseName == null)
                        {
                            selectAddressCell.titleLabel.Text = Grocery.Resources.GroceryResources.Add_New_Address_Please_select_address;
                        }
                        else
                        {
                            selectAddressCell.titleLabel.Text = selectedHouseName.Text;
                        }
                        selectAddressCell.SetAccessibilityId("select_address");
                        return selectAddressCell;
                    }
                case 1:
                    var cityCell = new ReadOnlyField("cityTypeCell", tableView.Frame.Width);
                    cityCell.titleLabel.Text = newAddressDelegate.GetNewAddressDetail().TownCity;
                    cityCell.SetAccessibilityId("cityCell");
                    return cityCell;
                case 2:
                    {
                        var selectPropertyTypeCell = new ReadOnlyField("propertyTypeCell", tableView.Frame.Width);
                        // Rows 0 and 2 are the only selectable rows, matching the two rows
                        // RowSelected acts on.
                        selectPropertyTypeCell.Selectable = true;
                        var selectedPropertyType = newAddressDelegate.GetNewAddressDetail().SelectedPropertyType;
                        if (selectedPropertyType == null)
                        {
                            selectPropertyTypeCell.titleLabel.Text = Grocery.Resources.GroceryResources.Add_New_Address_Please_select_property_type;
                        }
                        else
                        {
                            selectPropertyTypeCell.titleLabel.Text = selectedPropertyType.Text;
                        }
                        selectPropertyTypeCell.SetAccessibilityId("select_property_type");
                        return selectPropertyTypeCell;
                    }
                case 3:
                    var postCodeCell = new ReadOnlyField("postCodeCell", tableView.Frame.Width);
                    postCodeCell.titleLabel.Text = newAddressDelegate.GetNewAddressDetail().Postcode;
                    postCodeCell.SetAccessibilityId("postCodeCell");
                    return postCodeCell;
                case 4:
                    nickNameCell.SetAccessibilityId("address_nick_name");
                    return nickNameCell;


            }
            // Reached only for rows outside 0 to 4, which RowsInSection never produces for this
            // section.
            return null;
        }

        /// <summary>
        /// Returns the same cell instances on every call, so typed text survives table reloads.
        /// </summary>
        private UITableViewCell CreateContactDetailsSection(int row, UITableView tableView)
        {
            switch (row)
            {
                case 0:
                    mobileNumberCell.SetAccessibilityId("mobile_text");
                    return mobileNumberCell;
                case 1:
                    daytimeNumberCell.SetAccessibilityId("day_time_number_text");
                    return daytimeNumberCell;
                case 2:
                    eveningNumberCell.SetAccessibilityId("evening_number_text");
                    return eveningNumberCell;

            }
            return null;
        }

        /// <summary>
        /// Only the address and contact sections have rows, so the null default is not requested by
        /// the table.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            var sectionOfTableView = indexPath.Section;
            var rowOfTableView = indexPath.Row;

            switch (sectionOfTableView)
            {
                case AddressSection:
                    return CreateAddressSection(indexPath.Row, tableView);
                case ContactDetailsSection:
                    return CreateContactDetailsSection(indexPath.Row, tableView);
                default:
                    return null;
            }
        }

        /// <summary>
        /// These counts must match the cases in CreateAddressSection (5) and
        /// CreateContactDetailsSection (3).
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            if (section == AddressSection)
                return 5;
            if (section == ContactDetailsSection)
                return 3;
            return 0;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 4;
        }

        /// <summary>
        /// Rows in the two content sections are 57 points high; the other sections have no rows.
        /// </summary>
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == AddressSection || indexPath.Section == ContactDetailsSection)
                return 57;
            return 0;
        }

        /// <summary>
        /// Spacer header 10 points, section titles 33, and any other section, here the footer
        /// holding Done, gets 50.
        /// </summary>
        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            if (section == SpaceSection)
            {

                return 10;
            }
            else if (section == AddressSection || section == ContactDetailsSection)
            {
                return 33;
            }

            else return 50;
        }

        /// <summary>
        /// The footer returns the prebuilt view holding the Done button, the spacer gets no view,
        /// and the address and contact sections get a titled label.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            if (FooterSection == section)
            {
                return entryDoneHeaderView;
            }

            if (section == SpaceSection)
            {
                return null;

            }
            else
            {
                // Header width is fixed at 320 rather than taken from the table.
                UIView view = new UIView(new CGRect(0, 0, 320, 33));
                UILabel lbl = new UILabel(new CGRect(15, 9, 280, 16));
                lbl.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
                if (section == AddressSection)
                {
                    lbl.Text = Grocery.Resources.GroceryResources.Add_New_Address_AddressDetailsHeader;
                }
                else if (section == ContactDetailsSection)
                {
                    lbl.Text = Grocery.Resources.GroceryResources.Add_New_Address_ContactDetailsHeader;
                }
                lbl.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                lbl.BackgroundColor = UIColor.Clear;
                view.AddSubview(lbl);
                return view;
            }
        }

        /// <summary>
        /// Any tap in the address section first dismisses the keyboard. Only rows 0 and 2 then open
        /// a chooser, matching the two selectable cells.
        /// </summary>
        public override void RowSelected(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            if (indexPath.Section == AddressSection)
            {
                if (selectedText != null)
                {
                    selectedText.ResignFirstResponder();
                    newAddressDelegate.ResignGracefully();
                }

                if (indexPath.Row == 0)
                {
                    newAddressDelegate.ShowChooseAddressList();
                }
                else if (indexPath.Row == 2)
                {
                    newAddressDelegate.ShowChoosePropertyTypeList();
                }
            }
        }

        /// <summary>
        /// Done is enabled only if a house and a property type are chosen and all four fields
        /// validate; the &amp;&amp; chain stops at the first failure. On success the nickname and
        /// the numbers are written back with spaces removed, so "07700 900 123" becomes
        /// "07700900123". On failure nothing is written, so the detail keeps any earlier values.
        /// </summary>
        public void ValidateFields()
        {
            var newAddress = newAddressDelegate.GetNewAddressDetail();

            if (newAddress.SelectedHouseName != null
               && newAddress.SelectedPropertyType != null
               && nickNameCell.TextField.ValidateField()
               && mobileNumberCell.TextField.ValidateField() // not mandatory
               && daytimeNumberCell.TextField.ValidateField()
               && eveningNumberCell.TextField.ValidateField())
            {
                newAddress.Nickname = nickNameCell.TextField.Text;
                // Only the mobile text is null-checked before the replace.
                if (mobileNumberCell.TextField.Text != null)
                {
                    newAddress.MobileNumber = mobileNumberCell.TextField.Text.Replace(" ", string.Empty); // remove spaces
                }
                newAddress.DayTimeNumber = daytimeNumberCell.TextField.Text.Replace(" ", string.Empty); // remove spaces
                newAddress.EveningNumber = eveningNumberCell.TextField.Text.Replace(" ", string.Empty); // remove spaces

                this.doneButton.Enabled = true;
            }
            else
            {
                this.doneButton.Enabled = false;
            }
        }

        /// <summary>
        /// Runs on every edit, so the Done button tracks the input as the user types.
        /// </summary>
        public void TextFieldDidChangeEditing(object sender, EventArgs e)
        {
            ValidateFields();
        }
    }
}
