/*
 * Feeds the help-and-about table: two sections whose row counts come from the HelpAndSupport and
 * About enums, styled reusable cells, fixed heights and titled headers. Each cell's text and
 * accessibility id are chosen by casting the section and row to those enums, and the version row
 * shows the bundle's short version string in an extra label. Taps are deselected and passed as row
 * and section numbers to the interface given to the constructor; HelpAndAboutViewController passes
 * itself there and opens pages from them.
 */
namespace Grocery.iOS
{
    using System;
    using Foundation;
    using UIKit;
    using CoreGraphics;
    using Galtatia.iOS.UI;
    using Grocery.Resources;
					

    public class HelpAndAboutTableViewSource : UITableViewSource
    {
        private const string CellIdentifier = "HomeAndAboutCell";
        private const string KChevronImagePath = "Galtatia.UI/General/blue_chevron.png";
        private const int VersionLabelTag = 9001;
        /// <summary>
        /// Receives every tap; RowSelected in this class only forwards to it.
        /// </summary>
        private HelpAboutTableViewSourceInterface helpAboutTableViewSourceInterface;

        public HelpAndAboutTableViewSource(HelpAboutTableViewSourceInterface helpAboutTableViewSourceInterface)
        {
            this.helpAboutTableViewSourceInterface = helpAboutTableViewSourceInterface;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 2;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            // Any section other than HelpAndSupport gets the About row count, not only the About
            // section itself.
            if (section == (int)HelpAndAbout.HelpAndSupport)
            {
                return (int)HelpAndSupport.Count;
            }
            else
                return (int)About.Count;
        }


        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
			
            // Styling happens only when a new cell is created; everything after the null check
            // runs on every call, so reused cells are reset.
            UITableViewCell cell = tableView.DequeueReusableCell(CellIdentifier); 
			   
            if (cell == null)
            {
                cell = new UITableViewCell(UITableViewCellStyle.Value1, CellIdentifier);
				
                cell.SelectedBackgroundView = new UIImageView(UIImage.FromBundle("Galtatia.UI/General/subnav_background.png").CreateResizableImage(new UIEdgeInsets(20,20,20,20)));

                UIView backgroundView = new UIView(new CGRect(0,0,320,45));
                backgroundView.BackgroundColor = UIColor.White;
                cell.BackgroundView = backgroundView;
                cell.ContentView.BackgroundColor = UIColor.White;
				
                cell.TextLabel.Font = UIFontExtensions.HelveticaFont(16);
                cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
                cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaTextBlue();
                cell.TextLabel.BackgroundColor = UIColor.Clear;

                UIImageView _chevron = new UIImageView(UIImage.FromBundle(KChevronImagePath));
                _chevron.Frame = new CGRect(290,14,10,16);
                cell.AccessoryView = _chevron;
                cell.AccessoryView.BackgroundColor = UIColor.White;
            }			  
            // A reused cell may have been the version row, which turned off selection, hid the
            // chevron and added a tagged label, so all three changes are undone here.
            cell.TextLabel.Frame = new CGRect(10,15,300,25);
            cell.SelectionStyle = UITableViewCellSelectionStyle.Default;
            cell.AccessoryView.Hidden = false;
            // The version label is found by its tag 9001 and removed; otherwise a reused cell
            // would show an old version number next to another row's text.
            UIView oldVersionLabel = cell.ViewWithTag(VersionLabelTag);
            if (oldVersionLabel != null)
                oldVersionLabel.RemoveFromSuperview();

            #region Help and About Cell For Row At Index Path
            // Section and row are cast to the enums, so the enum values must follow the table's
            // order. A number with no matching case sets no text.
            switch ((HelpAndAbout)indexPath.Section)
            {
			
            case HelpAndAbout.HelpAndSupport:
                switch ((HelpAndSupport)indexPath.Row)
                {
			
                case HelpAndSupport.Help :
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_HELP;
                    cell.SetAccessibilityId("helpitem");
                    break;
			
                case HelpAndSupport.ContactUs:
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_CONTANT_US;
                    cell.SetAccessibilityId("contactus");
                    break;
                case HelpAndSupport.FeedbackOnThisApp:
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_FEEDBACK_ON_THIS_APP;
                    cell.SetAccessibilityId("feedback");
                        break;
                }
                break;
            case HelpAndAbout.About:
                switch ((About)indexPath.Row)
                {
                case About.TermsAndCondition:
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_TERMS_AND_CONDITION;
                    cell.SetAccessibilityId("termscondition");
                    break;
                case About.PrivacyAndCookies:
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_PRIVACY_AND_COOKIES;
                    cell.SetAccessibilityId("privacycook");
                    break;
                case About.Version:
                    cell.SelectionStyle = UITableViewCellSelectionStyle.None;
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_VERSION;

                    UILabel deviceVersion = new UILabel(new CGRect(217,15,95,16));
                    deviceVersion.Tag = VersionLabelTag;
                    deviceVersion.Font = UIFontExtensions.HelveticaNeueFont(16);
                    deviceVersion.TextColor = UIColorExtensions.GaltatiaTextBlue();
                    deviceVersion.TextAlignment = UITextAlignment.Right;
                    // The label shows the Info.plist CFBundleShortVersionString value, the same
                    // string the support email uses as its subject.
                    deviceVersion.Text = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString();
					
                    // The chevron is hidden, and the label is added to the cell itself rather than
                    // to its content view.
                    cell.AccessoryView.Hidden = true;
                    cell.AddSubview(deviceVersion);
                    break;
                }
                break;
            }

            // Sizing to fit after the text is set lets the label take its natural size from the
            // origin set above.
            cell.TextLabel.SizeToFit();
            #endregion

            return cell;
        }

        /// <summary>
        /// Headers are 35 points high and every row is 44, whatever the section or row.
        /// </summary>
        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            return 35;
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return 44;
        }


        /// <summary>
        /// A new header view is built on each call; any section beyond the two gets no header.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            #region Get View for Header
            if (section == (int)HelpAndAbout.HelpAndSupport)
            {
                TableViewHeaderDarkSeparator view  = new TableViewHeaderDarkSeparator(GroceryResources.HELP_AND_ABOUT_HELP_AND_SUPPORT);
                view.Initialise();
                return view;
			   
            }
            else if (section == (int)HelpAndAbout.About)
            {
                TableViewHeaderDarkSeparator view  = new TableViewHeaderDarkSeparator(GroceryResources.HELP_AND_ABOUT_ABOUT);
                view.Initialise();
                return view;
            }
            else
                return null;
            #endregion

        }


        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
		  	// The row is deselected with animation first, so no row stays highlighted while the
		  	// interface pushes a new screen.
		  	tableView.DeselectRow(indexPath, true);
            this.helpAboutTableViewSourceInterface.RowSelected(indexPath.Row, indexPath.Section);
        }
    }
}
