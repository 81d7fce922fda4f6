/*
 * Drives a five-section registration table: a header-only section with the required-field marker,
 * personal details (title, first name, last name), postcode, clubcard number, and a header-only
 * footer with a button. The constructor builds each text-field cell once through SetupField, which
 * adds it to validateFields, and GetCell returns those same instances, so only the title cell is
 * dequeued. The order of validateFields drives the keyboard toolbar's focus movement. Editing
 * events record the focused field. When editing ends they validate it, show an error for invalid
 * non-empty text and keep the failed field so its error panel is hidden on the next edit end.
 */
using NorleVio.Clubcard.Service;
using NorleVio.Grocery.Entity;

using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using Galtatia.Common.Resources;
using UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class ClubcardRegistrationTableSource : UITableViewSource, ITitleDelegate
    {
        private const string KSectionHeaderImagePath = "Galtatia.UI/Registration/registration_header_panel.png";
        private const string KCellBGErrorImagePath = "Galtatia.UI/Registration/registration_panel_error.png";
        private const string KCellBGBottomErrorImagePath = "Galtatia.UI/Registration/registration_bottom_panel_error.png";
        private const string KCellBackgroundImagePath = "Galtatia.UI/Registration/registration_panel.png";
        private const string KLastCellBackgroundImagePath = "Galtatia.UI/Registration/registration_bottom_panel.png";
        private const string KChevronImagePath = "Galtatia.UI/General/blue_chevron.png";
        private const string KAsteriskImagePath = "Galtatia.UI/Registration/asterisk.png";
        private const string KDoneButtonImagePath = "Images/BookASlot/continue_button.png";

        /// <summary>
        /// Section indices 0 to 4 match the count from NumberOfSections. Sections 0 and 4 have no
        /// rows and show only their header views.
        /// </summary>
        private const int RequiredFieldSection = 0;

        private const int PersonalDetailsSection = 1;

        private const int PostcodeDetailSection = 2;

        private const int ClubcardNumberSection = 3;

        private const int FooterSection = 4;

        /// <summary>
        /// Holds the cells in the order SetupField was called: first name, last name, postcode,
        /// clubcard. The toolbar callbacks move focus by position in this list.
        /// </summary>
        private List<ValidatedRegistrationCell> validateFields;
        private ValidatedRegistrationCell firstNameCell;
        private ValidatedRegistrationCell lastNameCell;
        private ValidatedRegistrationCell postcodeCell;
        private ValidatedRegistrationCell clubcardCell;
        /// <summary>
        /// The last field that failed validation when editing ended. Its error panel is hidden at
        /// the start of the next edit end.
        /// </summary>
        private ValidatedTextField previousValidatedText;
        /// <summary>
        /// The last field that began editing. It is never cleared, so it may point at a field that
        /// has already lost focus.
        /// </summary>
        private ValidatedTextField selectedText;
        private UIView entryDoneHeaderView;
        private UIView requiredFieldIndicatorHeaderView;
        private UIButton addClubcardButton;

        public ClubcardRegistrationTableSource(IClubcardRegistrationDelegate sourceDelegate)
        {
            this.entryDoneHeaderView = null;
            this.requiredFieldIndicatorHeaderView = null;


            // Both headers are built here once and then reused by GetViewForHeader on every call.
            this.SetUpEntryDoneHeader();
            this.SetupRequiredFieldHeader();

            // Must exist before any SetupField call, since SetupField appends each new cell to it.
            this.validateFields = new List<ValidatedRegistrationCell>();

            // first name
            ValidatedTextField text = new ValidatedTextField();
            text.MaxLength = 20;
            firstNameCell = this.SetupField(text, KCellBackgroundImagePath);
            text.Placeholder = "First name";

            // last name
            text = new ValidatedTextField();
            text.MaxLength = 20;
            lastNameCell = this.SetupField(text, KCellBackgroundImagePath);
            text.Placeholder = CommonResources.Registration_Lastname_Placeholder;
            // Replaces the background that SetupField set with the bottom-panel image. The error
            // image below likewise overrides the one SetupField assigned, so both lines must come
            // after SetupField.
            lastNameCell.BackgroundView =
                new UIImageView(UIImage.FromBundle(KLastCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20)));
            text.InputFieldErrorImage = KCellBGBottomErrorImagePath;

            // postcode
            text = new ValidatedTextField();
            text.MaxLength = 20;
            postcodeCell = this.SetupField(text, KCellBackgroundImagePath);
            text.Placeholder = "Postcode";
            postcodeCell.BackgroundView =
                new UIImageView(
                    UIImage.FromBundle(KLastCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20)));
            text.InputFieldErrorImage = KCellBGBottomErrorImagePath;

            // clubcard
            text = new ValidatedTextField();
            text.MaxLength = 20;
            clubcardCell = this.SetupField(text, KCellBackgroundImagePath);
            text.Placeholder = "Clubcard";
            clubcardCell.BackgroundView =
                new UIImageView(
                    UIImage.FromBundle(KLastCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20)));
            text.InputFieldErrorImage = KCellBGBottomErrorImagePath;
            text.ShouldReturn += tf =>
            {
                text.ResignFirstResponder();
                return true;
            };
        }

        private void SetUpEntryDoneHeader()
        {
            // The zero-size frame still works because GetHeightForHeader gives the footer header
            // 60 points, and the button's 9,0,290,40 frame draws inside that.
            this.entryDoneHeaderView = new UIView(new CGRect(0, 0, 0, 0));
            this.entryDoneHeaderView.BackgroundColor = UIColor.Clear;

            var addClubCardButton = new UIButton(UIButtonType.Custom);
            addClubCardButton.Frame = new CGRect(9, 0, 290, 40);
            addClubCardButton.SetImage(UIImage.FromBundle(KDoneButtonImagePath), UIControlState.Normal);
            addClubCardButton.TouchUpInside += this.AddClubcard;

            this.entryDoneHeaderView.AddSubview(addClubCardButton);
            addClubcardButton = addClubCardButton;
            this.addClubcardButton.Enabled = false;
        }

        /// <summary>
        /// Tapping the footer button only dismisses the keyboard of the field that last began
        /// editing. Nothing else happens here.
        /// </summary>
        private void AddClubcard(object sender, EventArgs e)
        {
            if (this.selectedText != null)
            {
                this.selectedText.ResignFirstResponder();
            }
        }

        private void SetupRequiredFieldHeader()
        {
            this.requiredFieldIndicatorHeaderView = new UIView(new CGRect(0, 0, 0, 0));
            this.requiredFieldIndicatorHeaderView.BackgroundColor = UIColor.Clear;

            var asteriskImage = new UIImageView(UIImage.FromBundle(KAsteriskImagePath));
            // The asterisk and the label sit side by side at x 205 and x 225, within the 20-point
            // header height set by GetHeightForHeader.
            asteriskImage.Frame = new CGRect(205, 10, 9, 8);
            this.requiredFieldIndicatorHeaderView.AddSubview(asteriskImage);

            var requiredFieldLabel = new UILabel(new CGRect(225, 5, 100, 20));
            requiredFieldLabel.Text = CommonResources.Registration_Requiredfield_Label;

            requiredFieldLabel.TextColor = UIColorExtensions.ErrorRed();
            requiredFieldLabel.Font = UIFontExtensions.HelveticaNeueFont(11);
            requiredFieldLabel.BackgroundColor = UIColor.Clear;
            this.requiredFieldIndicatorHeaderView.AddSubview(requiredFieldLabel);
        }

        private ValidatedRegistrationCell SetupField(ValidatedTextField textField, string backgroundImagePath)
        {
            var cell = new ValidatedRegistrationCell();

            // Insets of 20 on every side keep the image's corners fixed while the middle stretches
            // to the cell's size.
            cell.BackgroundView =
                new UIImageView(
                    UIImage.FromBundle(backgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20)));

            textField.InputFieldImage = null;
            cell.Init(textField);
            cell.ClipsToBounds = false;
            textField.Frame = new CGRect(9, 1, 290, 38);

            textField.setup();
            textField.ShowPanel = false;
            textField.InputFieldErrorImage = KCellBGErrorImagePath;
            // Attaching the edit handlers here means every field built by this method takes part
            // in validation and selectedText tracking.
            textField.EditingDidEnd += this.HandleEditingDidEnd;
            textField.EditingDidBegin += this.HandleEditingDidBegin;
            // This runs before the cell is added to validateFields. That works because the toolbar
            // callbacks look up the cell's index only when tapped.
            this.AttachKeyboardToolbar(cell);

            // Inflate with negative sizes shrinks every side. For example, 9,1,290,38 becomes
            // 16,7,276,26.
            var shrinkCRect = textField.Frame;
            shrinkCRect.Inflate(new CGSize(-7, -6));
            textField.Frame = shrinkCRect;

            textField.ReturnKeyType = UIReturnKeyType.Done;
            textField.ShouldReturn += tf =>
            {
                textField.ResignFirstResponder();
                return true;
            };

            this.validateFields.Add(cell);
            return cell;
        }

        /// <summary>
        /// Example: leaving an empty invalid field stores it in previousValidatedText without
        /// showing an error. Leaving it with bad text also calls ShowError. A valid field calls
        /// hideError.
        /// </summary>
        public void HandleEditingDidEnd(object sender, EventArgs e)
        {
            if (this.previousValidatedText != null)
            {
                this.previousValidatedText.hideErrorPanel();
                this.previousValidatedText = null;
            }

            // Only ValidatedTextField instances are wired to this handler, in SetupField.
            var field = sender as ValidatedTextField;

            if (!field.ValidateField())
            {
                this.previousValidatedText = field;

                if (!string.IsNullOrEmpty(field.Text))
                {
                    field.ShowError();
                }
            }
            else
            {
                field.hideError();
            }

            this.ValidateFields();
        }

        private void HandleEditingDidBegin(object sender, EventArgs e)
        {
            this.selectedText = sender as ValidatedTextField;
        }

        /// <summary>
        /// The parameter is a cell despite its name. The first callback moves focus to the previous
        /// cell in validateFields, or resigns at index 0 (first name). The second moves focus to
        /// the next cell, or resigns at the last one (clubcard).
        /// </summary>
        public void AttachKeyboardToolbar(ValidatedRegistrationCell textField)
        {
            KeyboardToolbarView.AttachToolbar(textField.TextField, (sender, e) =>
            {
                var index = this.validateFields.IndexOf(textField);
                if (index > 0)
                {
                    var next = this.validateFields[index - 1];
                    next.TextField.BecomeFirstResponder();
                }
                else
                {
                    textField.TextField.ResignFirstResponder();
                }

            }, (sender, e) =>
            {
                var index = this.validateFields.IndexOf(textField);
                // If the cell were not in the list, IndexOf returns -1, and this branch focuses
                // the first field.
                if (index + 1 < this.validateFields.Count)
                {
                    var next = this.validateFields[index + 1];
                    next.TextField.BecomeFirstResponder();
                }
                else
                {
                    textField.TextField.ResignFirstResponder();
                    this.GracefullResign();
                }
            });
        }

        public void GracefullResign()
        {
           
        }

        /// <summary>
        /// Searches validateFields linearly using Equals and returns null when no cell holds the
        /// given field.
        /// </summary>
        private ValidatedRegistrationCell FindCellForText(ValidatedTextField selectedText)
        {
            foreach (var cell in this.validateFields)
            {
                if (cell.TextField.Equals(selectedText))
                {
                    return cell;
                }
            }
            return null;
        }

        public void ValidateFields()
        {
        }

        /// <summary>
        /// Sections 0 and 4 have no rows, so they never reach here. Any other unmatched case
        /// returns null.
        /// </summary>
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var section = indexPath.Section;
            var row = indexPath.Row;

            switch (section)
            {
                case PersonalDetailsSection:
                    return this.CreatePersonalDetailsSection(indexPath.Row, tableView);

                case PostcodeDetailSection:
                    // Returns the same instance every time, so typed text stays on the field when
                    // the row scrolls away and back.
                    return this.postcodeCell;

                case ClubcardNumberSection:
                    return this.clubcardCell;
            }
            return null;
        }

        private UITableViewCell CreatePersonalDetailsSection(int row, UITableView tableView)
        {
            switch (row)
            {
                case 0:
                    // title
                var cell = tableView.DequeueReusableCell("TitleShowCell") as TitleShowCell;
                if (cell == null)
                    {
                        cell = (TitleShowCell)UIViewExtensions.LoadViewFromNib("TitleShowCell", tableView);
                        cell.BackgroundView = new UIImageView(
                            UIImage.FromBundle(KCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20)));
                        cell.SelectionStyle = UITableViewCellSelectionStyle.None;
                        cell.InitialiseCellWithDelegate(this);

                    }

                    // The label is read from the shared user record on each call, showing "Title"
                    // until TitleInfo is set.
                    TextValueEntity titleText = GaltatiaAppDelegate.Instance().registerUser.TitleInfo;
                    if (titleText == null)
                    {
                        cell.UpdateCell("Title");
                    }
                    else
                    {
                        cell.UpdateCell(titleText.Text);
                    }
                    return cell;
                case 1:
                    return this.firstNameCell;
                case 2:
                    return this.lastNameCell;
            }

            return null;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 5;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // Personal details has three rows: title, first name and last name. The header-only
            // sections 0 and 4 get zero.
            if (section == PersonalDetailsSection)
            {
                return 3;
            }
            if (section == PostcodeDetailSection)
            {
                return 1;
            }

            if (section == ClubcardNumberSection)
            {
                return 1;
            }
            return 0;
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            // Heights of 20 and 60 give room for the asterisk header and the footer button. The
            // postcode and clubcard sections get no header.
            if (section == RequiredFieldSection)
            {
                return 20;
            }
            if (section == PersonalDetailsSection)
            {
                return 33;
            }
            if (section == FooterSection)
            {
                return 60;
            }
            return 0;
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            // The literal 1 is PersonalDetailsSection. Its rows are 39 points, one more than the
            // 38-point text field frame set in SetupField, while all other rows are 44.
            if (indexPath.Section == 1)
            {
                return 39;
            }
            return 44;
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            if (section == RequiredFieldSection)
            {
              return this.requiredFieldIndicatorHeaderView;
            }
            if (section == FooterSection)
            {
                return this.entryDoneHeaderView;
            }

            // This header is built anew on each call, unlike the two cached header views.
            if (section == PersonalDetailsSection)
            {
                var headerBackgroundView = new UIView(new CGRect(0, 0, 320, 33));
                headerBackgroundView.BackgroundColor = UIColor.Clear;

                var imageView = new UIImageView(UIImage.FromBundle(KSectionHeaderImagePath));
                imageView.Frame = new CGRect(9, 0, 290, 33);

                var label = new UILabel(new CGRect(20, 8, 280, 16));
                label.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
                if (section == PersonalDetailsSection)
                {
                    label.Text = "Personal Detail";
                }
                label.TextColor = UIColor.White;
                label.BackgroundColor = UIColor.Clear;

                headerBackgroundView.AddSubview(imageView);
                headerBackgroundView.AddSubview(label);

                return headerBackgroundView;
            }

            // Sections with zero header height still get a zero-size view rather than null.
            var view = new UIView(new CGRect(0, 0, 0, 0));
            return view;
        }

        /// <summary>
        /// Dismisses the keyboard of the last field that began editing, as the footer button does.
        /// </summary>
        public void ShowTitleList()
        {
            if (this.selectedText != null)
            {
                this.selectedText.ResignFirstResponder();
            }
        }
    }

}
