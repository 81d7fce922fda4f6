/*
 * Shows one refine-filter option row whose title, title colour, background image and "on" image
 * come from a source delegate for a given row index. Initialise must store the delegate before
 * UpdateCell, which reads availability, selected state and title from it.
 */
#region Using

using System;
using NorleVio.Grocery.VOs.App;
using NorleVio.IOS.Core;
using Foundation;
using Galtatia.iOS.UI;
using UIKit;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;

#endregion

namespace Grocery.iOS
{
	[Register("FilterOptionCell")]
	public class FilterOptionCell : UITableViewCell
	{
		#region Fields

		/// <summary>
		/// The default image is used for every row except one that is applicable, available and
		/// selected.
		/// </summary>
		private const string DefaultBackgorundImagePath = "Images/ShopNavigation/shop_nav_panel_default.png";
		private const string SelectedBackgorundImagePath = "Images/ShopNavigation/shop_nav_panel_onstate.png";

		#endregion

		/// <summary>
		/// Create instantiates from this nib and casts its first top-level object, so that object
		/// must be a FilterOptionCell.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName("FilterOptionCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("FilterOptionCell");

		private RefineTableViewSource.IRefineTableViewSource sourceDelegate;

		/// <summary>
		/// Native handle constructor, used when the cell is created from the nib.
		/// </summary>
		public FilterOptionCell(IntPtr handle) : base(handle)
		{
		}

		public static FilterOptionCell Create()
		{
			return (FilterOptionCell)Nib.Instantiate(null, null)[0];
		}

        public void Initialise(RefineTableViewSource.IRefineTableViewSource sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

		public void UpdateCell(int index)
		{
			FilterAvailability availability = this.sourceDelegate.FilterAvailabilityForIndex(index);
			Boolean state = this.sourceDelegate.FilterSelectedForIndex(index);

            UIColor titleColor = UIColorExtensions.GaltatiaGrey();
            string backgroundImagePath = DefaultBackgorundImagePath;

			// Text blue marks a usable option; selection overrides it with the menu colour and the
			// selected background. For example, applicable, available and selected gives the menu
			// colour and the on-state panel, while an unavailable option stays grey.
			if( availability.Applicable && availability.Available )
			{
				titleColor = UIColorExtensions.GaltatiaTextBlue();

                if (state)
                {
                    titleColor = UIColorExtensions.GaltatiaMenuSelectedColour();
                    backgroundImagePath = SelectedBackgorundImagePath;
                }
			}

			// Only options that are applicable but unavailable get the disabled accessibility id.
			if (availability.Applicable && !availability.Available)
			{
				titleLabel.SetAccessibilityId("title_disable");
			}

			titleLabel.Text = this.sourceDelegate.FilterTitleForIndex(index);
			titleLabel.TextColor = titleColor;
            backgroundImageView.Image = UIImage.FromBundle(backgroundImagePath);
            // The "on" image follows the selected state alone, whatever the availability.
            onImageView.Hidden = !state;
		}

		#region Outlets

		[Outlet]
		UIImageView backgroundImageView { get; set; }

		[Outlet]
		UIImageView onImageView { get; set; }

		[Outlet]
		UILabel titleLabel { get; set; }

		/// <summary>
		/// The null checks make a repeated call a no-op.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (titleLabel != null)
			{
				titleLabel.Dispose();
				titleLabel = null;
			}

			if (backgroundImageView != null)
			{
				backgroundImageView.Dispose();
				backgroundImageView = null;
			}

			if (onImageView != null)
			{
				onImageView.Dispose();
				onImageView = null;
			}
		}

		#endregion
	}
}
