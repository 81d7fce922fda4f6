/*
 * Row of page dots. Setup creates one image view per step with the first selected and sizes the
 * view to fit the row, and SetSelected swaps the images of the old and new dot.
 */
using System;
using CoreGraphics;
using UIKit;

namespace Galtatia.iOS.UI
{
	public class PageIndicatorView : UIView
	{
		private UIImageView[] _pageIndicators;
		private Int32 _selectedIndicator;
		private UIImage _selectedImage;
		private UIImage _unSelectedImage;

		public PageIndicatorView () : base()
		{
		}

		public void Setup(int steps, UIView parent, string selectedImageName, string unSelectedImageName)
		{
			_selectedImage = UIImage.FromBundle (selectedImageName);
			_unSelectedImage = UIImage.FromBundle (unSelectedImageName);

			_selectedIndicator = 0;
			_pageIndicators = new UIImageView [steps];
						
			int x = 0;
			for(int tmp = 0; tmp < steps; tmp++)
			{
				_pageIndicators[tmp] = new UIImageView ();
				
				if (tmp == 0)
					_pageIndicators[tmp].Image = _selectedImage;
				else
					_pageIndicators[tmp].Image = _unSelectedImage;
				
				// Each dot takes the selected image's size but advances by the unselected width
				// plus a 5-point gap; e.g. 3 steps with 8-wide images give x 0, 13, 26 and a frame
				// 39 wide, trailing gap included.
				_pageIndicators[tmp].Frame = new CGRect(x, 0, _selectedImage.Size.Width, _selectedImage.Size.Height);
				x += (int)_unSelectedImage.Size.Width + 5;
								
				this.AddSubview(_pageIndicators[tmp]);
			}
			
			Frame = new CGRect(0, 0, x, _selectedImage.Size.Height);
		}
		
		/// <summary>
		/// Setup must have run and the index must be within 0 to steps minus 1. Passing the current
		/// index changes nothing.
		/// </summary>
		public void SetSelected(int selectedIndicator)
		{
			if(selectedIndicator != _selectedIndicator)
			{
				_pageIndicators[_selectedIndicator].Image = _unSelectedImage;
				
				_selectedIndicator = selectedIndicator;
				_pageIndicators[_selectedIndicator].Image = _selectedImage;
			}
		}
	}
}
