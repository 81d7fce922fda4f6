/*
 * Provides an overlay screen that callers fill with images, buttons and labels at fixed frames to
 * build an onboarding page. Tapping the overlay hides onboarding through
 * AppDelegate.ShowOnboarding(false, false) and then tells sourceDelegate. Touches inside the image
 * recorded as the background image do not start that tap. Buttons without their own handler also
 * hide onboarding when tapped. On dispose the delegate is told the view was dismissed, and every
 * subview is removed.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using MonoTouch.Dialog;
using Galtatia.iOS.Resources;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;
using Galtatia.Common.Managers;
using System.Drawing;
using SDWebImage;
using Grocery.Common;
using CoreGraphics;
using TinyIoC;
using Galtatia.Common.Resources;
using NorleVio.IOS.Core.UI;

namespace Grocery.iOS
{
    public class OnboardingViewController : GroceryViewController
    {
		static bool UserInterfaceIdiomIsPhone
		{
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Phone; }
		}

		/// <summary>
		/// Holds the last image added with isBackgroundImageView set; the tap recogniser excludes
		/// touches inside this image's frame.
		/// </summary>
		UIImageView backgroundImageView;
        /// <summary>
        /// Receives OnboardingBackgroundTapped after a tap on the overlay and
        /// OnboardingViewDismissed on dispose; it is cleared to null during dispose.
        /// </summary>
        public IOnbaordingDelegate sourceDelegate;
        bool allowLHNDrag = false;
        /// <summary>
        /// Starts as an empty string, so OnboardingIdentifier returns empty until
        /// SetOnboardingIdentifier gives it a value.
        /// </summary>
        string onboardingIdentifier = "";

        public OnboardingViewController() : base(null, null)
        {
        }

        public void AllowLHNDrag(bool allow){
            allowLHNDrag = allow;
        }

        public void SetOnboardingIdentifier(string identifier){
            onboardingIdentifier = identifier;
        }

        /// <summary>
        /// Never returns null: a null or empty identifier comes back as string.Empty.
        /// </summary>
        public string OnboardingIdentifier(){
            if(!string.IsNullOrEmpty(onboardingIdentifier)){
                return onboardingIdentifier;
            }
            return string.Empty;
        }

		/// <summary>
		/// Sets the inherited showBasket flag; with hideBackground the view becomes clear,
		/// otherwise it uses the overlay shadow colour. This reads View, so the view is loaded if
		/// it was not already.
		/// </summary>
		public void Initialise(bool showBasket, bool hideBackground = false)
		{
			this.showBasket = showBasket;
			if (hideBackground)
			{
				View.BackgroundColor = UIColor.Clear;
			}
			else
			{
				View.BackgroundColor = UIColorExtensions.OverlayShadowColour();
			}
		}

		/// <summary>
		/// Returns the value last passed to AllowLHNDrag, which is false by default.
		/// </summary>
		public override bool ShouldAllowLHNDrag()
		{
			return allowLHNDrag;
		}

		/// <summary>
		/// Calling this again with isBackgroundImageView replaces the recorded background image,
		/// but the earlier image view stays on screen and its area becomes tappable again.
		/// </summary>
		public void InsertImageView(string imageNameFromBundle, CGRect frame, bool isBackgroundImageView = false)
		{
			if (isBackgroundImageView)
			{
				backgroundImageView = new UIImageView(UIImage.FromBundle(imageNameFromBundle));
				backgroundImageView.Frame = frame;
				View.AddSubview(backgroundImageView);

			}
			else
			{
				UIImageView imageView = new UIImageView(UIImage.FromBundle(imageNameFromBundle));
				imageView.Frame = frame;
				View.AddSubview(imageView);
			}
		}

		/// <summary>
		/// Title and image are both optional: an empty title leaves the button without text
		/// styling, and an empty image name leaves it without a background image. The accessibility
		/// id is set in either case.
		/// </summary>
		public void InsertButton(string imageNameFromBundle, CGRect frame, string title, string accessibiltyId, EventHandler buttonTapped = null)
		{
			UIButton button = new UIButton(UIButtonType.Custom);
			button.Frame = frame;
			if (!string.IsNullOrEmpty(title))
			{
				button.SetTitle(title, UIControlState.Normal);
				button.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Normal);
				button.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Highlighted);
				button.Font = UIFontExtensions.HelveticaNeueMediumFont(12f);
			}
			if (!string.IsNullOrEmpty(imageNameFromBundle))
			{
				button.SetBackgroundImage(UIImage.FromBundle(imageNameFromBundle), UIControlState.Normal);
				button.SetBackgroundImage(UIImage.FromBundle(imageNameFromBundle), UIControlState.Highlighted);
            }
			button.SetAccessibilityId(accessibiltyId);
			// With no handler given, the button is wired to buttonTapped below, which hides
			// onboarding.
			if (buttonTapped != null)
			{
				button.TouchUpInside += buttonTapped;
			}
			else
			{
				button.TouchUpInside += this.buttonTapped;
			}
			View.AddSubview(button);
		}

		/// <summary>
		/// Unlike InsertButton, this always sets the title, uses a 13-point font instead of 12, and
		/// shifts the title by edgeInsets within the image.
		/// </summary>
		public void InsertButtonWithTitle(string imageNameFromBundle, CGRect frame, string title, UIEdgeInsets edgeInsets, EventHandler buttonTapped = null)
		{
			UIButton button = new UIButton(UIButtonType.Custom);
			button.Frame = frame;
			button.SetTitle(title, UIControlState.Normal);
			button.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Normal);
			button.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Highlighted);
			button.Font = UIFontExtensions.HelveticaNeueMediumFont(13f);
			button.SetBackgroundImage(UIImage.FromBundle(imageNameFromBundle), UIControlState.Normal);
			button.SetBackgroundImage(UIImage.FromBundle(imageNameFromBundle), UIControlState.Highlighted);
			button.TitleEdgeInsets = edgeInsets;
			if (buttonTapped != null)
			{
				button.TouchUpInside += buttonTapped;
			}
			else
			{
				button.TouchUpInside += this.buttonTapped;
			}
			View.AddSubview(button);
		}

		/// <summary>
		/// Same as the CGRect overload; the RectangleF frame is cast to CGRect and nothing else
		/// changes.
		/// </summary>
		public void InsertButtonWithTitle(string imageNameFromBundle, System.Drawing.RectangleF frame, string title, UIEdgeInsets edgeInsets, EventHandler buttonTapped = null)
		{
			UIButton button = new UIButton(UIButtonType.Custom);
			button.Frame = (CGRect)frame;
			button.SetTitle(title, UIControlState.Normal);
			button.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Normal);
			button.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Highlighted);
			button.Font = UIFontExtensions.HelveticaNeueMediumFont(13f);
			button.SetBackgroundImage(UIImage.FromBundle(imageNameFromBundle), UIControlState.Normal);
			button.SetBackgroundImage(UIImage.FromBundle(imageNameFromBundle), UIControlState.Highlighted);
			button.TitleEdgeInsets = edgeInsets;
			if (buttonTapped != null)
			{
				button.TouchUpInside += buttonTapped;
			}
			else
			{
				button.TouchUpInside += this.buttonTapped;
			}
			View.AddSubview(button);
		}

        /// <summary>
        /// The default button action hides onboarding without calling sourceDelegate, unlike a tap
        /// on the background.
        /// </summary>
        void buttonTapped(object sender, EventArgs e)
        {
            AppDelegate.Instance().ShowOnboarding(false, false);
        }

		/// <summary>
		/// Lines = 0 allows any number of lines, and SizeToFit then resizes the frame to fit the
		/// text, so the frame passed in sets mainly the origin.
		/// </summary>
		public void InsertLabel(string text, CGRect frame)
		{
			UILabel label = new UILabel();
			label.BackgroundColor = UIColor.Clear;
			label.Frame = frame;
            label.TextAlignment = UITextAlignment.Left;
			label.Lines = 0;
			label.Text = text;
			label.TextColor = UIColorExtensions.TextWhiteColor();
			label.SizeToFit();
			View.AddSubview(label);
		}

		/// <summary>
		/// TextColor is set after AttributedText, and on a UILabel this applies white to the whole
		/// string, replacing any colours in the attributed text.
		/// </summary>
		public void InsertLabelWithAttributedString(NSMutableAttributedString text, CGRect frame)
		{
			UILabel label = new UILabel();
			label.BackgroundColor = UIColor.Clear;
			label.Frame = frame;
			label.TextAlignment = UITextAlignment.Left;
			label.Lines = 0;
			label.AttributedText = text;
			label.TextColor = UIColorExtensions.TextWhiteColor();
			label.SizeToFit();
			View.AddSubview(label);
		}

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            
            var tapGesture = new UITapGestureRecognizer();
            tapGesture.NumberOfTapsRequired = 1;

            // Onboarding is hidden first and the delegate is told afterwards; a null delegate only
            // skips the second step.
            tapGesture.AddTarget(() => {
            	AppDelegate.Instance().ShowOnboarding(false, false);
                if(sourceDelegate != null){
                    sourceDelegate.OnboardingBackgroundTapped();
                }
              });

            // A touch whose point in View lies inside the background image's frame is refused, so
            // tapping that image does not dismiss; with no background image every touch is
            // accepted.
            tapGesture.ShouldReceiveTouch += delegate (UIGestureRecognizer r, UITouch t) {
                if(backgroundImageView != null && backgroundImageView.Frame.Contains(t.LocationInView(View)))
                    {
                    return false;
                    }
                return true;
            };
            View.AddGestureRecognizer(tapGesture);
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                // The delegate is told about dismissal before it is released, and only when
                // disposing is true.
                if(sourceDelegate != null){
                    sourceDelegate.OnboardingViewDismissed();
                }
                sourceDelegate = null;
                // Removes Subviews[0] until none are left; Subviews is read again on each pass,
                // because every removal changes the array.
                while (View.Subviews.Length > 0)
                {
                    
                     var childView = View.Subviews[0];
                     childView.RemoveFromSuperview();
                    
                }
			}
			base.Dispose(disposing);
		}
    }

}
