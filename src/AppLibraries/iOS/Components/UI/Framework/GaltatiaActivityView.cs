/*
 * Shows a spinner image chosen by size and spins it with a repeating Core Animation rotation.
 * StartAnimating shows the view and StopAnimating removes its animations and hides it. The view's
 * frame is taken from the image, so an unmapped size or a missing bundle image leaves no image
 * view and the default frame.
 */
using System;
using CoreGraphics;
using UIKit;
using CoreAnimation;
using Foundation;

namespace Galtatia.iOS.UI
{
	public class GaltatiaActivityView : UIView
	{
		private UIImageView activityImageView;

		private const string ResourcePath = "Galtatia.UI/Loading/";
		private const string SmallFileName = "loading1.png";
		private const string MediumFileName = "mediumloading1.png";
		private const string LargeFileName = "largeloading.png";
		private const string DashboardFileName = "dashboardloading1.png";

		public enum GaltatiaActivitySize
		{
			small,
			medium,
			large,
			dashboard

		}
		public GaltatiaActivityView (GaltatiaActivitySize size)
		{
			BackgroundColor = UIColor.Clear;
			string fileName = FileForSize(size);

			if (!string.IsNullOrEmpty (fileName))
			{
				UIImage image = UIImage.FromBundle (fileName);
				
				if (image != null)
				{
					activityImageView = new UIImageView (image);
					activityImageView.BackgroundColor = UIColor.Clear;
					Frame = activityImageView.Frame;
					AddSubview(activityImageView);
				}
			}
		}
		
		public void StartAnimating()
		{
			CABasicAnimation rotationAnimation = CABasicAnimation.FromKeyPath("transform.rotation");
			rotationAnimation.To = NSNumber.FromDouble(Math.PI*2);
			// int.MaxValue repeats make the spin effectively endless, at one full 2π turn per 1.0
			// second.
			rotationAnimation.RepeatCount = int.MaxValue;
			rotationAnimation.Duration = 1.0;
			activityImageView.Layer.AddAnimation (rotationAnimation, "rotationAnimation");
			
			Hidden = false;
		}
		
		public void StopAnimating()
		{
			activityImageView.Layer.RemoveAllAnimations();	
			Hidden = true;

		}
		
		/// <summary>
		/// Maps each enum value to a bundle path under ResourcePath. Any value outside the switch
		/// returns an empty string, which the constructor skips.
		/// </summary>
		private string FileForSize(GaltatiaActivitySize size)
		{
			string file = string.Empty;

			switch (size)
			{
				case GaltatiaActivitySize.small:
					file = ResourcePath + SmallFileName;
					break;
				case GaltatiaActivitySize.medium:
					file = ResourcePath + MediumFileName;
					break;
				case GaltatiaActivitySize.large:
					file = ResourcePath + LargeFileName;
				break;
				case GaltatiaActivitySize.dashboard:
					file = ResourcePath + DashboardFileName;
				break;
			}
			return file;
		}
	}
}
