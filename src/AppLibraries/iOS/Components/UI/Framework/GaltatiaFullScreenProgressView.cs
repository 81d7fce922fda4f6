/*
 * Progress view covering the main screen bounds, with a dimmed overlay sent behind the spinner and
 * a white message moved to 20 points below the spinner centre and hidden; the view adds itself to
 * the key window as soon as it is constructed.
 */
using UIKit;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public class GaltatiaFullScreenProgressView : GaltatiaProgressView
	{
		public GaltatiaFullScreenProgressView () : base(UIScreen.MainScreen.Bounds, GaltatiaActivityView.GaltatiaActivitySize.medium)
		{
			UIView overlayView = new UIView (Frame);
			overlayView.BackgroundColor = UIColorExtensions.OverlayShadowColour ();
			AddSubview (overlayView);
			SendSubviewToBack (overlayView);
			
			// Alter the calculated frame for the super
            CGRect msgFrame = new CGRect (10, (progressAnimation.Center.Y + 20f), Frame.Width - 20, 20);
			message.Frame = msgFrame;

			BackgroundColor = UIColor.Clear;
			message.TextColor = UIColor.White;
			message.Hidden = true;
			
			UIApplication.SharedApplication.KeyWindow.AddSubview (this);
		}
	}
}
