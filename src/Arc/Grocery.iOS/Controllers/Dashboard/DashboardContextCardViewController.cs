/*
 * Shows a dashboard context card whose content depends on a ContextState: a loading spinner, an
 * error card with retry, or one of several action cards. Callers drive it through UpdateState,
 * ShowLoading and ShowError. UpdateState rebuilds the card view, recomputes frames and, on the
 * first move away from Initialising, fades the whole view in. A tap on a card's action button maps
 * the stored state to a DashboardAction for the delegate and logs an analytics tag, while retry
 * asks the dashboard controller to refresh. Layout differs between iPad and phone.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Grocery.Resources;
using Galtatia.iOS.UI;
using GaltatiaUI = Galtatia.iOS.UI;
using NorleVio.Grocery.DataManager;
using NorleVio.Grocery.RedeemVoucher;
using NorleVio.Grocery.DataContainer;
using Grocery.Common;
using Galtatia.iOS.Views;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	public partial class DashboardContextCardViewController : UIViewController
	{
		GaltatiaActivityView activityView;

		IDashboardDelegate dashboardDelegate;
		DashboardContextCardView cCview;
		/// <summary>
		/// Starts as Initialising. UpdateState assigns it last, so ShowContextCard, called before
		/// that assignment, still sees the previous state.
		/// </summary>
		ContextState currentState = ContextState.Initialising;

		public DashboardContextCardViewController (IDashboardDelegate theDelegate) : base ("DashboardContextCardViewController", null)
		{
			dashboardDelegate = theDelegate;
		}

		/// <summary>
		/// With no delegate, HandleActionButtonPressed ignores taps and logs no analytics.
		/// </summary>
		public DashboardContextCardViewController () : base ("DashboardContextCardViewController", null)
		{
			dashboardDelegate = null;
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
                if (activityView != null)
                {
                    activityView.StopAnimating();
                    activityView.RemoveFromSuperview();
                    activityView.Dispose();
                    activityView = null;
                }
                ReleaseDesignerOutlets();
            }

			base.Dispose (disposing);
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{

			base.ViewDidLoad ();

            activityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.large);
            activityView.Center = new CGPoint(loadingView.Bounds.Width / 2, loadingView.Bounds.Height / 2);
            loadingView.AddSubview(activityView);
            loadingView.Hidden = true;

            var theFrame = this.View.Frame;
            if (!iOSUtils.IsiPad)
            {
                activityView.Center = new CGPoint(loadingView.Bounds.Width / 2, loadingView.Bounds.Height / 2);
                // On phone the view is fixed at 320 wide and 173 high (100 + 73).
                this.View.Frame = new CGRect(theFrame.X, theFrame.Y, 320, 100 + 73);
            }
		}

        void HandlerRetryButtonPressed(object sender, EventArgs e)
        {
            GroceryIOC.Resolve<IDashboardController>().RefreshDashboardState();
        }


		void HandleActionButtonPressed (object sender, EventArgs e)
		{
            if (dashboardDelegate != null)
			{
				string analyticsTag = string.Empty;

				// AmendSlot reuses the BookASlot action but logs its own tag. ImminentOrder and
				// Initialising leave the tag empty, so nothing is executed or tracked.
				switch (currentState)
				{
					case ContextState.BookSlot:
                        analyticsTag = "Book a slot";
						dashboardDelegate.ExectuteDashboardAction(DashboardAction.BookASlot);
						break;
					case ContextState.Checkout:
                        analyticsTag = "Checkout";
						dashboardDelegate.ExectuteDashboardAction(DashboardAction.Checkout);
						break;
					case ContextState.AmendOrder:
						analyticsTag = "Amend Order";
						dashboardDelegate.ExectuteDashboardAction(DashboardAction.AmendOrder);
						break;
					case ContextState.AmendSlot:
                        analyticsTag = "Change slot";
                        dashboardDelegate.ExectuteDashboardAction(DashboardAction.BookASlot);
                        break;
				}

                if (!string.IsNullOrEmpty(analyticsTag))
                {
                    GroceryIOC.Resolve<IAnalyticsController>().TrackHomePageClick(analyticsTag);
                }
			}
        }

        public void ShowLoading(bool show)
        {
			if (show)
			{

				// Starting from alpha 0 and bringing the overlay to the front before unhiding lets
				// the 0.2 second fade run on top of the card.
				loadingView.Alpha = 0;
				View.BringSubviewToFront (loadingView);
				loadingView.Hidden = false;
				activityView.StartAnimating ();

				UIView.Animate (0.2, () => { 
					loadingView.Alpha = 1;
				});
			}
			else 
			{
				loadingView.Alpha = 1;
				View.BringSubviewToFront (loadingView);

				UIView.Animate (0.2, () => { 
					loadingView.Alpha = 0;
				});
				// The spinner stops at once while the fade-out is still running, and loadingView
				// is left unhidden at alpha 0.
				activityView.StopAnimating();
			}
		}

        public void ShowError(bool show)
        {			
			// Loading is hidden first, so both showing and clearing an error end any spinner.
			ShowLoading (false);
            if (show)
			{
				// Runs before the error card exists, and fades the view in only while currentState
				// is still Initialising.
				ShowContextCard ();

				if (cCview != null)
				{
					cCview.RemoveFromSuperview ();
					cCview.Dispose ();
					cCview = null;
				}

				cCview  = new DashboardContextCardView ();
				View.AddSubview(cCview.SetUpErrorCCView(HandlerRetryButtonPressed));
				UpdateViewFrames ();
            }
            else
            {
					if (cCview!= null)
					{
						cCview.RemoveFromSuperview ();
						cCview.Dispose ();
						cCview = null;
					}
            }
        }

		void UpdateViewFrames ()
		{
            if (!iOSUtils.IsiPad)
            {
                if (currentState == ContextState.Initialising)
                    loadingView.Frame = new CGRect(5, 5, View.Frame.Width - 10, View.Frame.Height - 10);

                  if (cCview != null)
				  {
					      // On phone the view frame follows the card. For example, a 300 by 150
					      // card gives a view at (5, 84) of 309 by 160, and loadingView then
					      // becomes 299 by 150.
					      View.Frame = new CGRect (5, 84, cCview.Frame.Width + 9, cCview.Frame.Height + 10);
					      loadingView.Frame = new CGRect (0, 0, View.Frame.Width - 10, View.Frame.Height - 10);
				  }
            }
            else
            {
				  if (cCview != null)
				  {
					  var height = 200.0f;
					  // On iPad the card is centred vertically in a 200-point band, so a 160-high
					  // card gives a y of 20.
					  var marginYOffset = (height - cCview.Frame.Height) / 2f;
					  View.Frame = new CGRect (View.Frame.X, marginYOffset, cCview.Frame.Width, cCview.Frame.Height);
				  }
					loadingView.Frame = new CGRect (0, 0, View.Frame.Width, View.Frame.Height);
            }

			activityView.Center = loadingView.Center;

		}

		public void UpdateState (ContextState state)
		{
			// Each card case first hides loading and error, then reuses or creates the card view
			// and adds the view returned by its setup method.
			switch (state) 
			{
				case ContextState.Initialising:
					ShowLoading (true);
					ShowError (false);

					if (iOSUtils.IsiPad)
					{
						// On iPad the view stays invisible while initialising and appears only
						// through ShowContextCard's fade. On phone it stays visible behind the
						// loading overlay.
						View.Alpha = 0;
					}						
					else
					{
						View.Alpha = 1;
					}
					break;

				case ContextState.BookSlot:
					ShowLoading(false);
					ShowError (false);
					if (cCview == null)
					{
                        cCview = new DashboardContextCardView();
                    }
                    else
					{
						cCview.Dispose();
					}

					View.AddSubview(cCview.SetUpBookSlotCCView(HandleActionButtonPressed));
					View.Alpha = 1;
					break;

				case ContextState.Checkout:
					ShowLoading (false);
					ShowError (false);
					if (cCview == null)
					{
						cCview = new DashboardContextCardView ();
					}
					else
					{
						cCview.Dispose ();
					}

					View.AddSubview(cCview.SetUpCheckoutCCView(HandleActionButtonPressed));
					View.Alpha = 1;
					break;

                case ContextState.AmendOrder:
					ShowLoading(false); 
					ShowError (false);
					if (cCview == null )
					{
						cCview = new DashboardContextCardView ();
					}
					else
					{
						cCview.Dispose ();
					}
					View.AddSubview(cCview.SetUpMakeChangesCCView(HandleActionButtonPressed));
	                View.Alpha = 1;
					break;

				case ContextState.AmendSlot:
					ShowLoading(false); 
					ShowError (false);
					if (cCview == null )
					{
						cCview = new DashboardContextCardView ();
					}
					else
					{
						cCview.Dispose ();
					}
					View.AddSubview(cCview.SetUpChangeSlotCCView(HandleActionButtonPressed));
					View.Alpha = 1;
					break;

				case ContextState.ImminentOrder:
					ShowLoading(false); 
					ShowError (false);
					if (cCview == null )
					{
						cCview = new DashboardContextCardView ();
					}
					else
					{
						cCview.Dispose ();
					}
					View.AddSubview(cCview.SetUpImminentOrderView());
					View.Alpha = 1;
					break;
			}

			UpdateViewFrames ();

			// Initialising keeps the view in its loading look, so only the other states try to
			// reveal the card.
			if (state != ContextState.Initialising) {
				ShowContextCard ();
			}
			currentState = state;
		}


		void ShowContextCard()
		{
			// Only the first transition out of Initialising animates, because later states have
			// already set Alpha to 1 directly.
			if (currentState == ContextState.Initialising)
			{
				UIView.Animate (0.3, () => { 
					View.Alpha = 1;
				});
			}
		}
	}
}
