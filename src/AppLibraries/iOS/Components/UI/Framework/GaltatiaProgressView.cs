/*
 * Centres an activity spinner of the chosen size in its frame, with a message label. ShowProgress
 * sets the text, unhides the view and starts spinning; HideProgress hides it and stops. The
 * constructor stores the size in progressType before Initialise, which reads it.
 */
using UIKit;
using CoreGraphics;

namespace Galtatia.iOS.UI
{
	public class GaltatiaProgressView : UIView
	{
		public UILabel message;
		public GaltatiaActivityView progressAnimation;
		
		public CGRect progressFrame;
		public GaltatiaActivityView.GaltatiaActivitySize progressType;
		
		public GaltatiaProgressView (CGRect frame, GaltatiaActivityView.GaltatiaActivitySize inType = GaltatiaActivityView.GaltatiaActivitySize.medium) : base(frame)
		{
			progressFrame = frame;
			progressType = inType;
			Initialise(frame);
		}
		
		public void Initialise(CGRect frame)
		{
			BackgroundColor = UIColor.Clear;

			progressAnimation = new GaltatiaActivityView(progressType);
			progressAnimation.Center = new CGPoint(frame.Width / 2, frame.Height / 2);
			
            AddSubview(progressAnimation); // Add it to the super
			
			// The label sits 10 points below the spinner's height measured from the top of the
			// view, not below the centred spinner; the full-screen subclass moves it.
			message = new UILabel(new CGRect(10, (progressAnimation.Frame.Height+10f), frame.Width - 20, 20));
			message.BackgroundColor = UIColor.Clear;
			message.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			message.TextAlignment = UITextAlignment.Center;
			message.Font = UIFontExtensions.HelveticaBoldFont(15.0f);

			// Large and dashboard spinners get no message subview, but the label still exists so
			// ShowProgress can set its text.
			if (progressType != GaltatiaActivityView.GaltatiaActivitySize.large && progressType != GaltatiaActivityView.GaltatiaActivitySize.dashboard)
			{
				AddSubview(message); // Add it to the super
			}
		}
		
		public void ShowProgress(string inMessage)
		{
			message.Text = inMessage;
			
			Hidden = false;
			progressAnimation.StartAnimating();
		}
		
		public void HideProgress()
		{
			Hidden = true;
			progressAnimation.StopAnimating();
		}
	}
}
