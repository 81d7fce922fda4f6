/*
 * A nib-backed overlay that shows a spinner, optionally with a title and message banner.
 * Initialise hides the nib's own indicator, creates a large GaltatiaActivityView, and places it
 * either inside the banner or centred on the whole view, depending on whether any text was given.
 * ShowProgress then starts or stops both indicators. The outlets are filled from the nib, so
 * Initialise must run after loading, and only then can ShowProgress drive the custom spinner.
 */
using System;
using FlyoutNavigation;
using Grocery.Resources;
using CoreAnimation;
using Foundation;
using UIKit;

using CoreGraphics;

using Zendarel.iOS.FilterTemplate.Utils;

using ObjCRuntime;
using Galtatia.iOS.UI;

using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    [Register("GroceryProgressView")]
    public class GroceryProgressView : UIView
    {
        /// <summary>
        /// Custom spinner created by Initialise; it is null until then, which ShowProgress checks
        /// for.
        /// </summary>
        GaltatiaActivityView groceryActivityView;

        //Constructor to load nib and attach to view
        public GroceryProgressView(IntPtr handle) : base(handle)
        {
        }

        public void Initialise(string title, string message, bool hideBackground = false)
        {
            activityView.Hidden = true;
            groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.large);

            // hideBackground picks a clear background instead of the shadow overlay colour.
            if (hideBackground)
            {
                BackgroundColor = UIColor.Clear;
            }
            else
            {
                BackgroundColor = UIColorExtensions.OverlayShadowColour();
            }

            // The banner is shown when either text is non-empty; a message with a null or empty
            // title still shows the banner with an empty title.
            if (!string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(message))
            {
                messageBannerView.Hidden = false;
                titleLabel.Text = title;
                titleLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
                titleLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                                
                messageLabel.Text = message;
                messageLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
                messageLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
                messageBannerView.AddSubview(groceryActivityView);
                // Centres the spinner horizontally and puts its centre half its own height below
                // the banner's middle, so its top edge sits at the banner's vertical centre; e.g.
                // a banner 120 tall and a spinner 40 tall give a centre y of 80.
                groceryActivityView.Center = new CoreGraphics.CGPoint((messageBannerView.Frame.Width / 2), (messageBannerView.Frame.Height / 2) + (groceryActivityView.Frame.Height / 2));
            }
            else
            {
                messageBannerView.Hidden = true;
                AddSubview(groceryActivityView);
                // Centres the spinner by subtracting half its size from half the view's size; the
                // flexible margins keep it centred when the view resizes.
                groceryActivityView.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint((Frame.Width / 2) - (groceryActivityView.Frame.Size.Width / 2), (Frame.Height / 2) - (groceryActivityView.Frame.Size.Height / 2)), groceryActivityView.Frame.Size);
                groceryActivityView.AutoresizingMask = (UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin);
            }

        }

        public void ShowProgress(bool show)
        {
            if (show)
            {
                // The hidden nib indicator is still started and stopped alongside the custom one.
                activityView.StartAnimating();

                if (groceryActivityView != null)
                {
                    groceryActivityView.StartAnimating();
                }
            }
            else
            {
                activityView.StopAnimating();
                
                if (groceryActivityView != null)
                {
                    groceryActivityView.StopAnimating();
                }
            }
        }

        /// <summary>
        /// Outlets are connected when the nib loads and are null before that.
        /// </summary>
        [Outlet]
        UIActivityIndicatorView activityView { get; set; }

        [Outlet]
        UIView messageBannerView { get; set; }

        [Outlet]
        UILabel titleLabel { get; set; }

        [Outlet]
        UILabel messageLabel { get; set; }

        /// <summary>
        /// Disposes each outlet and nulls it, so a second call skips those already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (activityView != null)
            {
                activityView.Dispose();
                activityView = null;
            }

            if (messageBannerView != null)
            {
                messageBannerView.Dispose();
                messageBannerView = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (messageLabel != null)
            {
                messageLabel.Dispose();
                messageLabel = null;
            }
        }
    }
}
