/*
 * A table cell, built from the PreviousOrderTableViewCell nib, that shows either one past order or
 * one shopping list as a heading, an icon and a value label. Create takes the nib's first
 * top-level object. UpdateCell fills the three outlets according to the CellType it is given.
 */
using System;

using Foundation;
using UIKit;

using Grocery.Resources;

namespace Grocery.iOS
{
	[Register ("PreviousOrderTableViewCell")]
	public class PreviousOrderTableViewCell : UITableViewCell
	{
		private const string PreviousOrderCellHeading = "Order ";
		public static readonly UINib Nib = UINib.FromName ("PreviousOrderTableViewCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("PreviousOrderTableViewCell");

		public PreviousOrderTableViewCell (IntPtr handle) : base (handle)
		{
		}

		public static PreviousOrderTableViewCell Create ()
		{
			return (PreviousOrderTableViewCell)Nib.Instantiate (null, null) [0];
		}

		public void UpdateCell(string name, string value, UIImageView cellBackground, CellType cellType)
		{
			// The background is replaced on every call, so a reused cell always takes the image
			// view the caller passes in.
			BackgroundView = cellBackground;
			if (cellType == CellType.OrderCell)
			{
				// Order rows put the heading text in front of the name and show the value
				// unchanged.
				orderInfoLabel.Text = PreviousOrderCellHeading + name;
				iconImage.Image = UIImage.FromBundle("Images/LHN/my_orders_icon.png");
				orderPriceLabel.Text = value;
			}
			else
			{
				orderInfoLabel.Text = name;
				iconImage.Image = UIImage.FromBundle("Images/Favourites/List_icon.png");
				// List rows show the value followed by a space and the item-count text, so "4"
				// becomes "4 " plus that resource string.
				orderPriceLabel.Text = value + " " + GroceryResources.BasketSummaryItems;
			}
		}

		[Outlet]
		UIImageView iconImage { get; set; }

		[Outlet]
		UILabel orderInfoLabel { get; set; }

		[Outlet]
		UILabel orderPriceLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (orderInfoLabel != null) {
				orderInfoLabel.Dispose ();
				orderInfoLabel = null;
			}

			if (orderPriceLabel != null) {
				orderPriceLabel.Dispose ();
				orderPriceLabel = null;
			}

			if (iconImage != null) {
				iconImage.Dispose ();
				iconImage = null;
			}
		}
	}
}
