/*
 * Renders one delivery slot row from its nib: the time range, then either the formatted service
 * charge or an "unavailable" text, plus a background image that marks the selected row. Create
 * builds a new cell from the shared nib and Initialise sets fonts and accessibility ids. Update
 * sets texts, colours and the background on every call, so a reused cell does not keep stale
 * values for those.
 */
using System;

using Foundation;
using UIKit;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;
namespace Grocery.iOS
{
	public partial class SlotTableViewCell : UITableViewCell
	{
		public static readonly UINib Nib = UINib.FromName ("SlotTableViewCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("SlotTableViewCell");

		public SlotTableViewCell (IntPtr handle) : base (handle)
		{

		}

		public static SlotTableViewCell Create ()
		{
			// The nib's first top-level object is expected to be this cell type; the cast throws
			// if it is not.
			return (SlotTableViewCell)Nib.Instantiate (null, null)[0];
		}

		public void Initialise()
		{
			this.timeLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
			this.priceLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
		    this.timeLabel.SetAccessibilityId("slot_time");
            this.priceLabel.SetAccessibilityId("slot_price");
		}

		/// <summary>
		/// Only the price font becomes bold; colours are left to Update.
		/// </summary>
		public void HighlightCheapestSlot()
		{
			this.timeLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
			this.priceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
		}

		public void Update(Slot slot, bool selected = false)
		{
            string bgtexture = "Images/BookASlot/panel_default.png";

            // Spaces and "-" in the first format are literal, so 09:00 to 10:00 becomes "09:00 -
            // 10:00".
            this.timeLabel.Text = slot.StartTime.ToString("HH:mm - ") + slot.EndTime.ToString("HH:mm");

            this.timeLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
		    // The selected state only has an effect for available slots; an unavailable slot
		    // always shows the default panel and grey unavailable text.
		    if (slot.Available) {
	            
                if (selected)
                {
                    bgtexture = "Images/BookASlot/panel_onstate.png";
                    this.timeLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
                    this.priceLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour();

                    // When several languages are supported the selected price uses the plain font
                    // instead of bold.
                    if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption (ApplicationOption.SupportMultipleLanguages)) {
                        this.priceLabel.Font = UIFontExtensions.HelveticaNeueFont(16);
                    } else {
                        this.priceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
                    }

                } else {
                    this.timeLabel.TextColor = UIColorExtensions.GaltatiaSlotTimeColour();
					this.priceLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
                }
				this.priceLabel.Text = GroceryFormatter.FormatCurrency (slot.ServiceCharge);
		    }
            else { 
			this.priceLabel.TextColor = UIColorExtensions.GaltatiaUnavailableGrey();
				this.priceLabel.Text = GroceryResources.Avocado_Slot_Unavailable;
		    }
            this.backgroundImageView.Image = UIImage.FromBundle(bgtexture);
        }
	}
}
