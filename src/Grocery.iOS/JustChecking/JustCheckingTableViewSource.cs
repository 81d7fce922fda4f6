/*
 * Drives a table that lists products flagged as unavailable and products that missed a promotion,
 * with an optional surcharge row on top. All counts, items and label sizes come from
 * IJustCheckingTableViewSourceInterface. NumberOfSections caches whether the surcharge shows, and
 * SetSectionValue uses that cached flag to map section numbers to SectionValue, so the other
 * overrides depend on NumberOfSections having run first. GetCell lays out each
 * JustCheckingTableCell with the same offsets that GetHeightForRow uses to size the row, so a
 * change to one needs the matching change in the other. Scrolling and surcharge taps are passed
 * back to the interface.
 */
using System;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.UI;
using NorleVio.Grocery.Entity;
using Grocery.Resources;
using Foundation;
using Grocery.Common;


namespace Grocery.iOS
{
    public class JustCheckingTableViewSource : UITableViewSource
    {
        IJustCheckingTableViewSourceInterface justCheckingTableViewSourceInterface;
        /// <summary>
        /// Set by NumberOfSections and read by SetSectionValue, GetCell and GetHeightForRow. It
        /// stays false until the first NumberOfSections call.
        /// </summary>
        bool shouldShowSurcharge = false;
        /// <summary>
        /// Content offset seen at the previous Scrolled call, sent along with the new offset; it
        /// starts at 0.
        /// </summary>
        nfloat lastOffset = 0.0f;
        /// <summary>
        /// Reloaded from the interface each time the surcharge cell is built.
        /// </summary>
        string surchargeHeaderText = string.Empty;

        public JustCheckingTableViewSource(IJustCheckingTableViewSourceInterface justCheckingTableViewSourceInterface)
        {
            this.justCheckingTableViewSourceInterface = justCheckingTableViewSourceInterface;
        }

        /// <summary>
        /// Returns three sections when the surcharge shows (surcharge, unavailable, missed
        /// promotion) and two without it. It also refreshes shouldShowSurcharge, which changes how
        /// every section number is mapped afterwards.
        /// </summary>
        public override nint NumberOfSections(UITableView tableView)
        {
            shouldShowSurcharge = justCheckingTableViewSourceInterface.ShouldShowSurcharge();
            
            if (shouldShowSurcharge)
            {
                return 3;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// The surcharge section has a single row, and the other two take their counts from the
        /// interface. A section number that SetSectionValue cannot map falls back to ZeroSection
        /// and also gets one row.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            SectionValue sectionValue = this.SetSectionValue((int)section);

            int numRows = 0;

            switch (sectionValue)
            {
                case SectionValue.ZeroSection:
                    numRows = 1;
                    break;
                case SectionValue.Unavailable:
                    numRows = this.justCheckingTableViewSourceInterface.GetUnavailableItemsCount();
                    break;
                case SectionValue.MissedPromotion:
                    numRows = this.justCheckingTableViewSourceInterface.GetPromotionMissedItemCount();
                    break;
            }

            return numRows;
        }

        public override UITableViewCell GetCell(UITableView tableView, Foundation.NSIndexPath indexPath)
        {
            // The surcharge cell is created fresh on every call instead of being dequeued, and its
            // message is reloaded from the interface each time.
            if (shouldShowSurcharge && indexPath.Section == 0)
            {
                SurchargeViewCell surchargeViewCell = SurchargeViewCell.Create();
                surchargeViewCell.Initialize(UIColorExtensions.GaltatiaGreyBackground(), SurchargeButtonTapped);
                surchargeHeaderText = this.justCheckingTableViewSourceInterface.SurchargeHeaderText();
                surchargeViewCell.UpdateSurchargeMessage(surchargeHeaderText);
                return surchargeViewCell;
            }
            else {
                // When the surcharge is off, this branch also handles section 0, which is then the
                // unavailable section.
                SectionValue sectionValue = this.SetSectionValue(indexPath.Section);

                // When both lists are empty, every row gets a plain centred placeholder cell, and
                // only row 4 carries the no-products message.
                int unavailableAndMissedPromCount = this.justCheckingTableViewSourceInterface.GetUnavailableItemsCount();
                unavailableAndMissedPromCount += this.justCheckingTableViewSourceInterface.GetPromotionMissedItemCount();

                if (unavailableAndMissedPromCount == 0)
                {
                    UITableViewCell cell = tableView.DequeueReusableCell("nilCell");
                    if (cell == null)
                    {
                        cell = new UITableViewCell(UITableViewCellStyle.Default, "SuperDepartmentCell");
                    }
                    cell.TextLabel.Text = string.Empty;
                    if (indexPath.Row == 4)
                    {
                        cell.TextLabel.Text = GroceryResources.No_Products_Found_Message;
                    }
                    cell.TextLabel.TextAlignment = UITextAlignment.Center;
                    cell.TextLabel.TextColor = UIColor.FromRGB(122f / 255f, 122f / 255f, 122f / 255f);
                    cell.TextLabel.Font = UIFont.BoldSystemFontOfSize(16);
                    cell.SelectionStyle = UITableViewCellSelectionStyle.None;
                    return cell;
                }

                // The cast assumes a JustCheckingTableCell is registered under this identifier.
                // The initialised flag makes delegate wiring and field setup run once per cell,
                // not on each reuse.
                JustCheckingTableCell jcCell = (JustCheckingTableCell)tableView.DequeueReusableCell(new NSString("JustCheckingTableCell"), indexPath);
                
                if (!jcCell.initialised)
                {
                    jcCell.initialised = true;
                    jcCell.InitialiseCellWithDelegate(this.justCheckingTableViewSourceInterface);
                    jcCell.SetUpFields();
                }

                // These defaults are the ones missed-promotion rows keep: yOffset 125. Unavailable
                // rows switch to 95 with a 300-wide, zero-height label. rows stays 0 unless the
                // section is Unavailable.
                CGSize messageLabelSize = CGSize.Empty;
                int rows = 0;
                float yOffset = 125f;
                String chooseItemSubtitle = String.Empty;
                bool isChooseItemPresent = false;

                switch (sectionValue)
                {
                    case SectionValue.Unavailable:
                        jcCell.UpdateCell(this.justCheckingTableViewSourceInterface.GetUnavailableItemForIndex(indexPath.Row), indexPath, true);
                        yOffset = 95f;
                        messageLabelSize = new CGSize(300, 0);
                        jcCell.SetJustCheckingCellBG("Images/PLP/product_unavailable_panel.png");
                        // A non-empty RestOfShelf makes the row show the choose-item control and
                        // leaves the label height at 0. Otherwise the label takes its measured
                        // size, clamped to at least 35.
                        chooseItemSubtitle = this.justCheckingTableViewSourceInterface.GetUnavailableItemForIndex(indexPath.Row).RestOfShelf;
                        if (!String.IsNullOrEmpty(chooseItemSubtitle))
                        {
                            isChooseItemPresent = true;
                        }
                        else
                        {
                            isChooseItemPresent = false;
                            messageLabelSize = this.justCheckingTableViewSourceInterface.GetLabelSizeForUnavailableItemAtIndex(indexPath.Row);
                            if (messageLabelSize.Height < 35)
                            {
                                messageLabelSize.Height = 35;
                            }
                        }
                        rows = this.justCheckingTableViewSourceInterface.GetUnavailableItemsCount();
                        // The last unavailable row gets 5 extra points, matching GetHeightForRow.
                        if (indexPath.Row == rows - 1)
                        {
                            yOffset += 5.0f;
                        }
                        break;
                    case SectionValue.MissedPromotion:
                        jcCell.UpdateCell(this.justCheckingTableViewSourceInterface.GetPromotionMissedItemForIndex(indexPath.Row), indexPath, false);
                        messageLabelSize = this.justCheckingTableViewSourceInterface.GetLabelSizeForPromotionMissedItemAtIndex(indexPath.Row);
                        if (messageLabelSize.Height < 35)
                        {
                            messageLabelSize.Height = 35;
                        }
                        jcCell.SetJustCheckingCellBG("Images/PLP/product_added_to_basket_panel.png");
                        chooseItemSubtitle = this.justCheckingTableViewSourceInterface.GetPromotionMissedItemForIndex(indexPath.Row).RestOfShelf;
                        isChooseItemPresent = false;
                        break;
                }
                // With a choose-item control, the cell is yOffset + 39 tall and the 49-point
                // control sits at y 85 + label height. For example, the last unavailable row gives
                // 95 + 5 + 39 = 139, with the control at y 85.
                if (isChooseItemPresent)
                {
                    jcCell.Frame = new CGRect(jcCell.Frame.X, jcCell.Frame.Y, jcCell.Frame.Width, yOffset + 39);
                    CGRect chooseItemFrame = jcCell.ChooseItem.Frame;
                    string titleText = GroceryResources.AVOCADO_CHOOSE_DIFFERENT_ITEMS;
                    jcCell.SetUpChooseItem (titleText);
                    CGRect newFrame = new CGRect(chooseItemFrame.X, 85 + messageLabelSize.Height, chooseItemFrame.Width, 49);
                    jcCell.ShowChooseItemArrow(true);
                    // The last-row flag also requires section 0, so it is only true for the last
                    // unavailable row when there is no surcharge section. rows is 0 for missed
                    // promotions, so it is never true there.
                    if (indexPath.Row == rows - 1 && indexPath.Section == 0 && rows != 0)
                    {
                        jcCell.SetUpChooseItemFrame(newFrame, jcCell.Frame, true);
                    }
                    else
                    {
                        jcCell.SetUpChooseItemFrame(newFrame, jcCell.Frame, false);
                    }
                }	
                else
                {

                    // Without a choose-item control, the cell is yOffset + label height tall, and
                    // the control gets zero height at yOffset so it takes no space.
                    jcCell.Frame = new CGRect(jcCell.Frame.X, jcCell.Frame.Y, jcCell.Frame.Width, yOffset + messageLabelSize.Height);
                    CGRect chooseItemFrame = jcCell.ChooseItem.Frame;
                    string titleText = GroceryResources.AVOCADO_CHOOSE_DIFFERENT_ITEMS;
                    jcCell.SetUpChooseItem (titleText);
                    CGRect newFrame = new CGRect(chooseItemFrame.X, yOffset , chooseItemFrame.Width, 0);
                    jcCell.ShowChooseItemArrow(false);
                    if (indexPath.Row == rows - 1 && indexPath.Section == 0 && rows != 0)
                    {
                        jcCell.SetUpChooseItemFrame(newFrame, jcCell.Frame, true);
                    }
                    else
                    {
                        jcCell.SetUpChooseItemFrame(newFrame, jcCell.Frame, false);
                    }
                }
                // The message label gets the same last-row flag as the choose-item frame.
                if (indexPath.Row == rows - 1 && indexPath.Section == 0 && rows != 0)
                {
                    jcCell.SetMessageLabelSize(messageLabelSize, jcCell.Frame, true);
                }
                else
                {
                    jcCell.SetMessageLabelSize(messageLabelSize, jcCell.Frame, false);
                }
                jcCell.ReduceMessageLabelYCoord(sectionValue);
                jcCell.SelectionStyle = UITableViewCellSelectionStyle.None;
                return jcCell;
            } 
        }

        /// <summary>
        /// Returns a row height built from the same offsets as GetCell. Examples: a middle
        /// unavailable row with RestOfShelf set is 95 + 39 + 0 = 134. One without RestOfShelf and a
        /// measured label of 20 is 95 + 35 = 130. A missed-promotion label measured at 50 becomes
        /// 58, giving 125 + 58 = 183.
        /// </summary>
        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            int rows = 0;
            SectionValue sectionValue = this.SetSectionValue(indexPath.Section);

            float yOffset = 125f;
            CGSize messageLabelSize = CGSize.Empty;
            String chooseItemSubtitle = String.Empty;
            bool isChooseItemPresent = false;
            // The surcharge row, and any section that maps to ZeroSection, is a fixed 40 points.
            if (shouldShowSurcharge && indexPath.Section == 0)
            {
                return 40f;
            }

            switch (sectionValue)
            {
                case SectionValue.ZeroSection:
                    return 40f;
                case SectionValue.Unavailable:
                    rows = this.justCheckingTableViewSourceInterface.GetUnavailableItemsCount(); 
                    messageLabelSize = new CGSize(300, 0);
                    yOffset = 95f;
                    chooseItemSubtitle = this.justCheckingTableViewSourceInterface.GetUnavailableItemForIndex(indexPath.Row).RestOfShelf;
                    if (!String.IsNullOrEmpty(chooseItemSubtitle))
                    {
                        isChooseItemPresent = true;
                    }
                    else
                    {
                        isChooseItemPresent = false;
                        messageLabelSize = this.justCheckingTableViewSourceInterface.GetLabelSizeForUnavailableItemAtIndex(indexPath.Row);
                        if (messageLabelSize.Height < 35)
                        {
                            messageLabelSize.Height = 35;
                        }
                    }
                    rows = this.justCheckingTableViewSourceInterface.GetUnavailableItemsCount();
                    if (indexPath.Row == rows - 1)
                    {
                        yOffset += 5.0f;
                    }
                    break;
                case SectionValue.MissedPromotion:
                    rows = this.justCheckingTableViewSourceInterface.GetPromotionMissedItemCount();
                    messageLabelSize = this.justCheckingTableViewSourceInterface.GetLabelSizeForPromotionMissedItemAtIndex(indexPath.Row);
                    if (messageLabelSize.Height < 35)
                    {
                        messageLabelSize.Height = 35;
                    }
                    else
                    {
                        // Missed-promotion labels of 35 or more get 8 extra points of row height.
                        messageLabelSize.Height = messageLabelSize.Height + 8;
                    }
                    chooseItemSubtitle = this.justCheckingTableViewSourceInterface.GetPromotionMissedItemForIndex(indexPath.Row).RestOfShelf;
                    isChooseItemPresent = false;
                    break;
            }

            // An empty section falls back to a 44-point height.
            if (rows == 0)
            {
                return 44.0f;
            }
            if (isChooseItemPresent)
            {
                yOffset = yOffset + 39;
            }
            return yOffset + messageLabelSize.Height;
        }

        /// <summary>
        /// Headers are 34 points only for sections that have rows. The surcharge section and empty
        /// sections get 0, which hides their header.
        /// </summary>
        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            int rows = 0;
            if (this.SetSectionValue((int)section) == SectionValue.Unavailable)
            {
                rows = this.justCheckingTableViewSourceInterface.GetUnavailableItemsCount();
            }
            else if (this.SetSectionValue((int)section) == SectionValue.MissedPromotion)
            {
                rows = this.justCheckingTableViewSourceInterface.GetPromotionMissedItemCount();
            }

            if (rows > 0)
            {
                return 34.0f;
            }
            else
            {
                return 0f;
            }
        }

        /// <summary>
        /// The surcharge section still gets a header view, with an empty title and a clear colour,
        /// even though GetHeightForHeader gives it height 0.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            String headerTitle = String.Empty;
            UIColor headerFontColor = UIColor.Clear;
            if (this.SetSectionValue((int)section) == SectionValue.Unavailable)
            {
                headerTitle = GroceryResources.AVOCADO_JUST_CHECKING_UNAVAILABLE;
                headerFontColor = UIColor.Black;
            }
            else if (this.SetSectionValue((int)section) == SectionValue.MissedPromotion)
            {
                headerTitle = GroceryResources.AVOCADO_JUST_CHECKING_MISSED_PROMOTIONS;
                headerFontColor = UIColorExtensions.GaltatiaRed();
            }
            TableViewHeaderView view = new TableViewHeaderView(headerTitle, headerFontColor);
            view.Initialise();
            return view;
        }

        /// <summary>
        /// Reports the previous and the current vertical offset, then stores the current one for
        /// the next call.
        /// </summary>
        public override void Scrolled(UIScrollView scrollView)
        {
            justCheckingTableViewSourceInterface.Scrolled(lastOffset, scrollView.ContentOffset.Y);
            lastOffset = scrollView.ContentOffset.Y;
        }

        void SurchargeButtonTapped(object sender, EventArgs e)
        {
            this.justCheckingTableViewSourceInterface.PushSurchargeInformationViewController();
        }

        /// <summary>
        /// Maps a table section to its content. With the surcharge, 0, 1 and 2 become ZeroSection,
        /// Unavailable and MissedPromotion. Without it, 0 and 1 become Unavailable and
        /// MissedPromotion. Any other number yields ZeroSection.
        /// </summary>
        private SectionValue SetSectionValue(int section)
        {
            SectionValue sectionValue = SectionValue.ZeroSection;

            if (shouldShowSurcharge)
            {
                if (section == 0)
                {
                    sectionValue = SectionValue.ZeroSection;
                }
                else if (section == 1)
                {
                    sectionValue = SectionValue.Unavailable;
                }
                else if (section == 2)
                {
                    sectionValue = SectionValue.MissedPromotion;
                }
            }
            else
            {
                if (section == 0)
                {
                    sectionValue = SectionValue.Unavailable;
                }
                else if (section == 1)
                {
                    sectionValue = SectionValue.MissedPromotion;
                }
            }
            return sectionValue;
        }

        /// <summary>
        /// The values 0, 1 and 2 equal the section numbers used when the surcharge is shown.
        /// </summary>
        public enum SectionValue : int
        {
            ZeroSection = 0,
            Unavailable,
            MissedPromotion
        }
    }
}
