/*
 * Table cell for one sort option, loaded from the SortOptionCell nib, with a title and on/off
 * radio-button images. Callers must use Create, then Initialise with a source, then UpdateCell for
 * each row. UpdateCell asks the source which index is selected and what each title is, then sets
 * the colours, the background and the image visibility. On iPad the radio images are shifted right
 * once per cell instance.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
namespace Grocery.iOS
{
	[Register ("SortOptionCell")]
	public class SortOptionCell : UITableViewCell
	{
        const string DefaultCellBackgroundImagePath = "Images/ShopNavigation/shop_nav_panel_default.png";
        const string SelectedCellBackgroundImagePath = "Images/ShopNavigation/shop_nav_panel_onstate.png";
		/// <summary>
		/// Points added to the X centre of both radio images on iPad.
		/// </summary>
		const int RadioButtonOffsetForIpad = 3;
		ISortSubOptionCell sourceDelegate;
		int index;
		/// <summary>
		/// Set after the iPad shift so that a reused cell is not moved again on later updates.
		/// </summary>
		bool radioButtonsOffset;

        public static readonly UINib Nib = UINib.FromName("SortOptionCell", NSBundle.MainBundle);

		public interface ISortSubOptionCell
		{
			int CurrentSelectedIndex();			
			string TitleForIndex(int index);
		}

        public SortOptionCell(IntPtr handle)
            : base(handle)
		{
        }
        
        public static SortOptionCell Create() 
		{
            // Casts the first top-level object in the nib to this cell type.
            return (SortOptionCell)Nib.Instantiate(null, null)[0];
        }
		
        /// <summary>
        /// Must be called before UpdateCell, which calls sourceDelegate without a null check.
        /// </summary>
        public void Initialise(ISortSubOptionCell sourceDelegate)
		{
			this.sourceDelegate = sourceDelegate;
        }		

        public void UpdateCell(int index)
        {
            this.index = index;

			bool selected = false;

			UIColor cellTextColor = UIColorExtensions.GaltatiaTextBlue();
			var imagePath = DefaultCellBackgroundImagePath;

            // Example: if the selected index is 2, row 2 gets the selected colour, the onstate
            // background and a visible on-image, while other rows keep the defaults and hide it.
            if (sourceDelegate.CurrentSelectedIndex() == index)
            {
                selected = true;
				cellTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
				imagePath = SelectedCellBackgroundImagePath;
			}

			titleLabel.Text = sourceDelegate.TitleForIndex(this.index);
			titleLabel.TextColor = cellTextColor;                     

			backgroundImageView.Image = UIImage.FromBundle(imagePath);
            onImageView.Hidden = !selected;

			// Example: a centre X of 20 becomes 23 on the first update, and later updates leave it
			// at 23.
			if (iOSUtils.IsiPad && !radioButtonsOffset)
			{				
				onImageView.Center = new CGPoint(onImageView.Center.X + RadioButtonOffsetForIpad, onImageView.Center.Y);
				offImageView.Center = new CGPoint(offImageView.Center.X + RadioButtonOffsetForIpad, offImageView.Center.Y);
				radioButtonsOffset = true;
			}
        }

		[Outlet]
		UIImageView backgroundImageView { get; set; }

		[Outlet]
		UIImageView offImageView { get; set; }

		[Outlet]
		UIImageView onImageView { get; set; }

		[Outlet]
		UILabel titleLabel { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears it, so calling this again does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (backgroundImageView != null)
			{
				backgroundImageView.Dispose();
				backgroundImageView = null;
			}

			if (titleLabel != null)
			{
				titleLabel.Dispose();
				titleLabel = null;
			}

			if (offImageView != null)
			{
				offImageView.Dispose();
				offImageView = null;
			}

			if (onImageView != null)
			{
				onImageView.Dispose();
				onImageView = null;
			}
		}
    }
}
