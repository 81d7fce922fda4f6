/*
 * Menu row cell loaded from the BuyListiPadCell nib. InitialiseCell applies colours, font and
 * resizable background images once per new cell, and UpdateCell sets the title and icon on each
 * use. The static Nib, Key and CellHeight are shared with the table source, which dequeues by Key
 * and sizes every row with CellHeight.
 */
using System;
using Foundation;
using UIKit;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    [Register("BuyListiPadCell")]
    public class BuyListiPadCell : UITableViewCell
    {

        public BuyListiPadCell(IntPtr handle)
            : base(handle)
        {
        }

        public static BuyListiPadCell Create()
        {
            // Takes the first top-level object of the nib; the cast throws if that object is not
            // this cell type.
            return (BuyListiPadCell)Nib.Instantiate(null, null)[0];
        }

        public void InitialiseCell()
        {
            this.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
            this.titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            this.titleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(17.0f);
            // The label switches to this colour while the cell is highlighted or selected.
            this.titleLabel.HighlightedTextColor = UIColorExtensions.GaltatiaRed();

            this.SelectionStyle = UITableViewCellSelectionStyle.Blue;

            // Cap insets keep the bottom 2 points of each background image unstretched while the
            // rest stretches to the cell size. The selected image is shown while the cell is
            // selected.
            this.BackgroundView = new UIImageView(
                UIImage.FromBundle(DefaultCellBackgroundImagePath).CreateResizableImage(
                    new UIEdgeInsets(0, 0, 2, 0)));

            this.SelectedBackgroundView = new UIImageView(
                UIImage.FromBundle(SelectedCellBackgroundImagePath).CreateResizableImage(
                    new UIEdgeInsets(0, 0, 2, 0)));
        }

        public void UpdateCell(string title, string iconImageName)
        {
            titleLabel.Text = title;
            // The icon is loaded from the bundle by path on every update.
            iconImageView.Image = UIImage.FromBundle(iconImageName);
        }

        #region Outlets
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
        #endregion

        #region consts
        private const string SelectedCellBackgroundImagePath = "Images/Backgrounds/background_selectable_lblue_tapstate_120px.png";
        private const string DefaultCellBackgroundImagePath = "Images/Backgrounds/background_selectable_white_120px.png";
        #endregion

        #region Fields
        /// <summary>
        /// Row height in points, returned for every menu row.
        /// </summary>
        public static int CellHeight = 60;
        public static readonly UINib Nib = UINib.FromName("BuyListiPadCell", NSBundle.MainBundle);

        /// <summary>
        /// Reuse identifier, also used as the nib name when a new cell has to be loaded.
        /// </summary>
        public static readonly NSString Key = new NSString("BuyListiPadCell");
        #endregion
    }
}
