/*
 * Menu row cell for special offers loaded from its own nib. It matches the buy list cell in layout
 * and setup, but uses a different selected background image and a menu-selected highlight colour.
 * InitialiseCell styles a cell once; UpdateCell sets the title and icon. The static Nib, Key and
 * CellHeight let a table source load, dequeue and size rows.
 */
using System;
using Foundation;
using UIKit;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    [Register("SpecialOffersListCell")]
    public class SpecialOffersListCell : UITableViewCell
    {
        private const string selectedCellBackgroundImagePath = "Galtatia.UI/General/subnav_background.png";
        private const string defaultCellBackgroundImagePath = "Images/Backgrounds/background_selectable_white_120px.png";

        /// <summary>
        /// Row height in points for every special offers menu row.
        /// </summary>
        public static int CellHeight = 60;
        public static readonly UINib Nib = UINib.FromName("SpecialOffersListCell", NSBundle.MainBundle);

        /// <summary>
        /// Reuse identifier string for dequeuing this cell.
        /// </summary>
        public static readonly NSString Key = new NSString("SpecialOffersListCell");

        public SpecialOffersListCell(IntPtr handle)
            : base(handle)
        {
        }

        public static SpecialOffersListCell Create()
        {
            // Returns the first top-level object of the nib; the cast throws if it is not this
            // cell type.
            return (SpecialOffersListCell) Nib.Instantiate(null, null)[0];
        }

        public void InitialiseCell()
        {
            BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
            titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            titleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(17.0f);
            // Applied to the title while the row is highlighted or selected.
            titleLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();

            SelectionStyle = UITableViewCellSelectionStyle.Blue;

            // The bottom 2 points of the background stay unstretched while the rest fills the
            // cell.
            BackgroundView = new UIImageView(
                UIImage.FromBundle(defaultCellBackgroundImagePath).CreateResizableImage(
                    new UIEdgeInsets(0, 0, 2, 0)));

            // Shown in place of BackgroundView while the cell is selected.
            SelectedBackgroundView = new UIImageView(
                UIImage.FromBundle(selectedCellBackgroundImagePath).CreateResizableImage(
                    new UIEdgeInsets(0, 0, 2, 0)));
        }

        public void UpdateCell(string title, string iconImageName)
        {
            titleLabel.Text = title;
            // The icon is loaded from the bundle by path on each update.
            iconImageView.Image = UIImage.FromBundle(iconImageName);
        }

        [Outlet]
        private UIImageView backgroundImageView { get; set; }

        [Outlet]
        private UIImageView iconImageView { get; set; }

        [Outlet]
        private UILabel titleLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears its reference.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (backgroundImageView != null)
            {
                backgroundImageView.Dispose();
                backgroundImageView = null;
            }

            if (iconImageView != null)
            {
                iconImageView.Dispose();
                iconImageView = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }
        }
    }
}
