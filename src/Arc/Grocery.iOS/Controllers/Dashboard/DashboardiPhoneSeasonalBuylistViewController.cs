/*
 * A phone dashboard tile that shows the seasonal buy list image on a button, which opens the buy
 * list screen. It resolves a buy list controller with a fixed key and subscribes to its
 * image-updated event from ViewDidLoad until Dispose. The button image is set whenever the
 * controller reports one as available, and once at load. Taps log analytics and push a new
 * BuyListContainerViewController onto the app's navigation controller.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Grocery.Common.Fonts;
using Grocery.Resources;
using Galtatia.iOS.UI;
using Grocery.Common;

namespace Grocery.iOS
{
    public partial class DashboardiPhoneSeasonalBuylistViewController : UIViewController
    {
        IBuyListController buyListController;
        /// <summary>
        /// Records whether the image handler is attached, so AddBuyListHandlers never subscribes
        /// twice or unsubscribes when not subscribed.
        /// </summary>
        bool buylistHandlersAdded = false;

        
        public DashboardiPhoneSeasonalBuylistViewController()
            : base("DashboardiPhoneSeasonalBuylistViewController", null)
        {
            buyListController = GroceryIOC.Resolve<IBuyListController>("G00004704");
        }

        private void AddBuyListHandlers(bool addHandlers)
        {
            if (addHandlers != buylistHandlersAdded)
            {
                if (addHandlers)
                {
                    buyListController.BuyListImageUpdated += HandleBuyListImageUpdated;
                }
                else
                {
                    buyListController.BuyListImageUpdated -= HandleBuyListImageUpdated;
                }
                buylistHandlersAdded = addHandlers;
            }
        }

        void HandleBuyListImageUpdated()
        {
            // UIKit views must be updated on the main thread, so the button change is marshalled
            // there whichever thread raises the event.
            InvokeOnMainThread(() =>
            {
                string imagePath = string.Empty;
                // If no image is available, the button keeps its current image.
                if (buyListController != null && buyListController.IsBuyListImageAvailable(out imagePath))
                {
                    seasonalBuyListButton.SetImage(UIImage.FromFile(imagePath), UIControlState.Normal);
                }
            });
        }

		protected override void Dispose (bool disposing)
		{
            if (disposing)
            {
                // Unsubscribes before buyListController is cleared, since AddBuyListHandlers needs
                // the controller to remove the handler.
                AddBuyListHandlers(false);

                buyListController = null;

                ReleaseDesignerOutlets();
            }

			base.Dispose (disposing);
		}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            AddBuyListHandlers(true);
            // Called directly once so an image that was already available shows without waiting
            // for the next event.
            HandleBuyListImageUpdated();

			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground ();

	        seasonalBuyListButton.TouchUpInside += HandleBuyListTouchUpInside;
			AddAccessibilityIDs();
        }

		void AddAccessibilityIDs ()
		{	
			seasonalBuyListButton.SetAccessibilityId ("buylist_btn");
		}
			
        void HandleBuyListTouchUpInside(object sender, EventArgs e)
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackTapOnSeasonalFromDashboard();

            BuyListContainerViewController buyListVC = new BuyListContainerViewController();
            GaltatiaAppDelegate.Instance().NavController.PushViewController(buyListVC, true);
        }
    }
}
