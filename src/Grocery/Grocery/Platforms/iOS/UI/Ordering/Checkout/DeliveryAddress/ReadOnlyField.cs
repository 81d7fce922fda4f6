/*
 * A table cell that shows one line of grey text over a form background inset 15 points on each
 * side. Setting Selectable swaps in a stretchable select-panel background, adds a chevron near the
 * right edge and turns the text blue.
 */
using System;
using Foundation;
using Galtatia.iOS.UI;
using UIKit;

namespace Grocery.iOS
{	
	public class ReadOnlyField : UITableViewCell
	{
		private const string KChevronImagePath = "Galtatia.UI/General/blue_chevron.png";
		
		public UILabel titleLabel;
		public nfloat fullWidth;
		private UIImageView imageBackground;
		
		public ReadOnlyField (string reuseId, nfloat fullWidth) : base (UITableViewCellStyle.Default, reuseId)
		{	
			this.fullWidth = fullWidth;
			BackgroundColor = UIColor.Clear;
			
			// The background spans fullWidth minus 30, e.g. 345 for a width of 375. The label
			// starts 12 points further in, at x = 27.
			imageBackground = new UIImageView (new CoreGraphics.CGRect (15, 0, fullWidth - 30, 38));
			AddSubview (imageBackground);
			imageBackground.AddFormBackground ();
			
			SelectionStyle = UITableViewCellSelectionStyle.None;
			
			titleLabel = new UILabel (new CoreGraphics.CGRect (27, 0, fullWidth - 30, 36));
			titleLabel.TextColor = UIColor.GaltatiaDarkGrey ();
			titleLabel.BackgroundColor = UIColor.Clear;
			titleLabel.Font = UIFont.HelveticaNeueFont (16f);
			AddSubview (titleLabel);
		}
		
		public bool Selectable 
		{
			set 
			{
				UIImage bgImage = UIImage.FromBundle ("Galtatia.UI/General/general_selectpanel.png");
				// The left and right caps are each half the image width, so the image stretches
				// horizontally from its centre column.
				imageBackground.Image = bgImage.CreateResizableImage (new UIEdgeInsets (0, bgImage.Size.Width / 2, bgImage.Size.Height, bgImage.Size.Width / 2));
				
				UIImageView chevron = new UIImageView (UIImage.FromBundle (KChevronImagePath));
				// Places the chevron's right edge 35 points in from fullWidth and its top 10
				// points down.
				chevron.Frame = new CoreGraphics.CGRect (fullWidth - chevron.Image.Size.Width - 35, 10, chevron.Image.Size.Width, chevron.Image.Size.Height);
				AddSubview (chevron);
				
				titleLabel.TextColor = UIColor.GaltatiaTextBlue ();
			}
		}	
	}
}
