/*
 * Shows an animated splash sequence and reports back once it has played. ViewDidLoad positions the
 * image view and loads the frames. ViewDidAppear starts the animation and a one-shot timer
 * matching its 2.4-second duration. When the timer fires, FinishedLoading clears isLoading and
 * tells the app's container controller that loading is done; loadingInitiated exposes that flag.
 */
using System;
using CoreGraphics;

using Foundation;
using UIKit;

using Common.Resources;
using Galtatia.iOS.UI;


using Galtatia.iOS.Utils;
using Galtatia.iOS.Data.Domain;
using Galtatia.iOS.Core.Data;
using Galtatia.iOS.MVC;
using Galtatia.iOS.ServiceLayer;
using Galtatia.iOS.ServiceLayer.Routing;
using Grocery.Core.Data.Domain;
using NorleVio.Core.Data.Domain;

namespace Grocery.iOS
{
    public partial class LoadingViewController : UIViewController
    {
        #region Private members

        /// <summary>
        /// True from ViewDidLoad until FinishedLoading runs, and false before the view has loaded.
        /// </summary>
        bool isLoading;

        #endregion

        #region Constructors

        public LoadingViewController () : base ("LoadingViewController", null)
        {
        }

		#endregion

		#region Public Methods

		public bool loadingInitiated()
		{
			return isLoading;
		}

		#endregion
		#region View lifecycle
		public override void ViewDidLoad()
		{
            base.ViewDidLoad();

            isLoading = true;

            CGRect frame = splashImageView.Frame;

            // Only Y changes, picked by the phone screen-size flag; the rest of the nib frame
            // stays as loaded.
            frame.Y = iOSUtils.UserInterfaceIsPhone5 ? 125 : 60;

            splashImageView.Frame = frame;

            splashImageView.Image = UIImage.FromBundle(@"Images/Splash/02_splash_intro_every.png");
            splashImageView.AnimationImages = new[] { UIImage.FromBundle(@"Images/Splash/02_splash_intro_every.png"), UIImage.FromBundle(@"Images/Splash/03_splash_intro_tomato.png"), UIImage.FromBundle(@"Images/Splash/04_splash_intro_sausage.png"), UIImage.FromBundle(@"Images/Splash/05_splash_intro_cheese.png"), UIImage.FromBundle(@"Images/Splash/06_splash_intro_brocoli.png"), UIImage.FromBundle(@"Images/Splash/07_splash_intro_peach.png"), UIImage.FromBundle(@"Images/Splash/08_splash_intro_corn.png"), UIImage.FromBundle(@"Images/Splash/09_splash_intro_chicken.png"), UIImage.FromBundle(@"Images/Splash/10_splash_intro_watermelon.png"), UIImage.FromBundle(@"Images/Splash/11_splash_intro_strawberry.png"), UIImage.FromBundle(@"Images/Splash/12_splash_intro_peas.png"), UIImage.FromBundle(@"Images/Splash/13_splash_intro_red_onion.png"),  UIImage.FromBundle(@"Images/Splash/14_splash_intro_helps.png") };
            // A repeat count of 0 loops the frames until stopped, so it is the timer, not the
            // animation, that ends this screen.
            splashImageView.AnimationRepeatCount = 0;
            splashImageView.AnimationDuration = 2.4;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear (animated);

            splashImageView.StartAnimating();
            // The timer length equals AnimationDuration, so one full pass of the frames plays
            // before FinishedLoading runs; this timer fires once.
            NSTimer.CreateScheduledTimer(TimeSpan.FromSeconds(2.40), (timer) => {
                FinishedLoading();
            });
        }

        public override void ViewWillLayoutSubviews()
        {
            base.ViewWillLayoutSubviews();

            // Fills the parent's bounds on every layout pass, which requires the controller to be
            // embedded in a parent controller by then.
            View.Frame = ParentViewController.View.Bounds;
        }

        #endregion

        private void FinishedLoading()
        {
            isLoading = false;
            AppDelegate.Instance().GroceryContainerViewController.LoadingComplete();
        }
    }
}
