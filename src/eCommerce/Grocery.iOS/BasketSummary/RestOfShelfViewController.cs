/*
 * Shows a paged product list from a RestOfShelfProvider between a basket summary panel and a
 * bottom banner whose continue button pops the controller. It listens to IBasketController events
 * to keep the summary current. The first BasketItemsUpdated event it receives removes the product
 * passed in entirely from the basket, and productRemoved makes sure this happens once. Provider
 * results decide between the error state and the product list, and failures raise OK or retry
 * alerts. Dispose unsubscribes from the basket events and tears down both added views.
 */
using System;
using System.Linq;
using CoreGraphics;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.Entity.Identity;
using Foundation;
using Grocery.Common;
using Grocery.Resources;
using NorleVio.Grocery.Entity;
using Grocery.Services.Core.UpdateProduct;
using Galtatia.iOS.UI;
using UIKit;
using Galtatia.iOS.Utils;
namespace Grocery.iOS
{
    public class RestOfShelfViewController : BasePagedProductViewController
    {
        private BasketSummaryView basketSummaryView;
        private BottomBannerView bottomBannerView;
        /// <summary>
        /// Tracks whether the handlers are subscribed, so AddBasketChangeEventHandlers never
        /// subscribes twice and never unsubscribes when nothing is subscribed.
        /// </summary>
        private bool basketChangeEventHandlersAdded=false;
        /// <summary>
        /// The product that RemoveProductCompletelyFromBasket removes from the basket.
        /// </summary>
        private string productID = string.Empty;
        /// <summary>
        /// Set once the removal request has been made, so later BasketItemsUpdated events do not
        /// repeat it.
        /// </summary>
        private bool productRemoved = false;
        public RestOfShelfViewController(RestOfShelfProvider restOfShelfProvider , string productID)
            :base(restOfShelfProvider,null,null,new GroceryNavBar(), false, false)
        {
            this.productID = productID;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Do not allow movement to PDP or Offer page once an item removed
            this.blockMovingToPDPAndOffer = true;
 
            // Resize the table view
            this.productTableView.Frame = new CGRect(0, 56, 320, 295 + (iOSUtils.UserInterfaceIsPhone5?88:0));

            // The banner has to exist before the next line adds it as a subview, and
            // CreateBottomBannerView only builds and positions it.
            CreateBottomBannerView();
                
            this.View.AddSubview(bottomBannerView);
            SetUpBasketSummaryView();

            Title = GroceryResources.AVOCADO_REST_OF_SHELF_HEADER;

            AddBasketChangeEventHandlers(true);

            // Starts loading products once the views and basket handlers are in place.
            productProvider.Update(true);
            SetTitleLabelColor();
        }
        /// <summary>
        /// Styles the title of the hosting navigation bar with the title text colour, a bold
        /// 23-point font and a white zero-offset shadow. The bar belongs to the navigation
        /// controller, so these attributes stay on it for other screens in the same stack unless
        /// they set their own.
        /// </summary>
        private void SetTitleLabelColor()
        {
            UIStringAttributes attributes;
            NSShadow shadow = new NSShadow();
            shadow.ShadowColor = UIColor.White;
            shadow.ShadowOffset = new CGSize(0, 0);
            attributes = new UIStringAttributes
            {
                ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour(),
                Shadow = shadow,
                Font = UIFontExtensions.GaltatiaBoldFont(23.0f)
            };
            NavigationController.NavigationBar.TitleTextAttributes = attributes;
        }
        
        public override bool ShouldAllowLHNDrag()
        {
            return false;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Choose an item", false);
        }

        private void CreateBottomBannerView()
        {
            if (this.bottomBannerView == null)
            {
                this.bottomBannerView = this.View.LoadViewFromNib("BottomBannerView") as BottomBannerView;
                this.bottomBannerView.Initialise(GroceryResources.Continue_Button_Title, ContinueButtonPressed, false);
                this.bottomBannerView.SetBannerButtonAccessibilityID("continue_btn");
                // Pins the banner to the bottom of the view at its loaded height. For example, a
                // 568-point view and a 60-point banner give y 508.
                this.bottomBannerView.Frame = new CGRect(0, this.View.Frame.Height - this.bottomBannerView.Frame.Height, this.bottomBannerView.Frame.Width, this.bottomBannerView.Frame.Height);
            }
        }
        private void DestroyBottomBannerView()
        {
            if (this.bottomBannerView != null)
            {
                this.bottomBannerView.RemoveFromSuperview();
                this.bottomBannerView.Dispose();
                this.bottomBannerView = null;
            }
        }
        
        void SetUpBasketSummaryView()
        {
            this.basketSummaryView = this.View.LoadViewFromNib("BasketSummaryView") as BasketSummaryView;

            // The summary starts from the basket, total points and multi-buy savings as they are
            // when the view loads, and the basket event handlers refresh it later.
            this.basketSummaryView.Initialise(GroceryIOC.Resolve<IBasketController>().Basket(), GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(), GroceryIOC.Resolve<IBasketController>().MultiBuySavings(), null);

            this.View.AddSubview(this.basketSummaryView);
        }

        private void DestroySummaryView()
        {
            if (this.basketSummaryView != null)
            {
                this.basketSummaryView.RemoveFromSuperview();
                this.basketSummaryView.Dispose();
                this.basketSummaryView = null;
            }
        }

        /// <summary>
        /// Continue returns to the previous screen.
        /// </summary>
        void ContinueButtonPressed(object sender, EventArgs e)
        {         
            this.NavigationController.PopViewController(true);
        }

        /// <summary>
        /// Subscribes or unsubscribes all six basket handlers together, and does nothing when they
        /// are already in the requested state.
        /// </summary>
        private void AddBasketChangeEventHandlers(bool addBasketChangeEventHandler)
        {
            if (this.basketChangeEventHandlersAdded != addBasketChangeEventHandler)
            {
                if (addBasketChangeEventHandler)
                {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated += HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketUpdating += HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError += this.HandleBasketItemUpdatedError;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
                }
                else
                {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketUpdating -= HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError -= this.HandleBasketItemUpdatedError;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
                }

                this.basketChangeEventHandlersAdded = addBasketChangeEventHandler;
            }
        }

        /// <summary>
        /// A failed item update clears the summary's updating state, puts the summary into its
        /// error state and shows an OK alert for a basket change.
        /// </summary>
        private void HandleBasketItemUpdatedError(ActionResponse response)
        {
            this.CheckSummaryUpdating();
            this.HandleSummaryError();
            AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.RestOfShelf);
        }

        /// <summary>
        /// The first basket items update triggers the removal of the product passed in. The summary
        /// is then refreshed, and a non-zero status puts it into its error state.
        /// </summary>
        private void HandleBasketItemsUpdated(ActionResponse response)
        {
            if (!this.productRemoved)
            {
                this.RemoveProductCompletelyFromBasket();
            }

            this.UpdateSummaryDetails();
            this.CheckSummaryUpdating();

            if (response.ResponseVO.StatusCode != 0)
            {
                this.HandleSummaryError();
            }
        }

        private void UpdateSummaryDetails()
        {
            if (this.basketSummaryView != null)
            {
                this.basketSummaryView.UpdateSummaryDetails(GroceryIOC.Resolve<IBasketController>().Basket(), GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(), GroceryIOC.Resolve<IBasketController>().MultiBuySavings());
            }
        }

        private void HandleSummaryError()
        {
            if (this.basketSummaryView != null)
            {
                this.basketSummaryView.HandleErrorState();
            }
        }

        private void CheckSummaryUpdating()
        {
            if (this.basketSummaryView != null)
            {
                this.basketSummaryView.CheckUpdating();
            }
        }

        /// <summary>
        /// After the base handling runs, a null or empty product list shows the error state instead
        /// of the list.
        /// </summary>
        protected override void HandleProviderUpdated(ActionResponse response)
        {
            base.HandleProviderUpdated(response);

            if (this.productProvider.ProductList() == null || this.productProvider.ProductList().Count() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }


        }

        /// <summary>
        /// Hides progress first. With no products, status 2230 only shows the error state with no
        /// alert, and any other status clears the error state and alerts. With products, the base
        /// error handling runs and an alert follows. Statuses that ReTryNeededForResponseStatusCode
        /// accepts get a retry alert, and all others get an OK alert.
        /// </summary>
        protected override void HandleProviderUpdateError(ActionResponse response)
        {            

            this.ShowProgress(false);
            bool showAlert = false;
            if (this.productProvider.ProductCount() == 0)
            {
                if (response.ResponseVO.StatusCode == 2230)
                {
                    this.ShowErrorState();
                }
                else
                {
                    this.RemoveErrorState();
                    showAlert = true;
                }
            }
            else
            {
                base.HandleProviderUpdateError(response);
                showAlert = true;
            }
            
            if (showAlert)
            {
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.RestOfShelf, ApplicationContext.RestOfShelf, HandleRestOfShelfRetryAlert);
                else
                {
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.RestOfShelf, ApplicationContext.RestOfShelf, HandleRestOfShelfNormalAlert);
                }
            }
        }

        /// <summary>
        /// When the OK alert is dismissed, the error state is shown or removed depending on whether
        /// any products are loaded.
        /// </summary>
        void HandleRestOfShelfNormalAlert(object sender, UIButtonEventArgs e)
        {
            if (this.productProvider.ProductCount() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }
        }

        /// <summary>
        /// Button index 1 retries the provider. Any other button settles the error state by product
        /// count, as the OK alert does.
        /// </summary>
        void HandleRestOfShelfRetryAlert(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 1)
            {
                this.productProvider.Retry();
            }
            else
            {
                if (this.productProvider.ProductCount() == 0)
                {
                    this.ShowErrorState();
                }
                else
                {
                    this.RemoveErrorState();
                }
            }
        }

		/// <summary>
		/// Button index 1 restarts the product load with Update(true), and other buttons do
		/// nothing.
		/// </summary>
		public void HandleRetryButtonOfRestOfShelfFailed(Object sender, UIButtonEventArgs e)
		{
			switch ((long)e.ButtonIndex){
			case 1:
                productProvider.Update(true);
				break;
			default:
				break;
			}
		}
      
        private void HandleBasketItemUpdated(string productId)
        {
            this.UpdateSummaryDetails();
            this.CheckSummaryUpdating();
        }

        /// <summary>
        /// Status 0 refreshes the summary, and any other status shows an alert and the summary
        /// error state. In both cases the updating indicator is rechecked.
        /// </summary>
        private void HandleBasketUpdated(ActionResponse response)
        {
            if (response.ResponseVO.StatusCode == 0)
            {
                this.UpdateSummaryDetails();
            }
            else
            {
                AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.RestOfShelf);
                this.HandleSummaryError();
            }
            
            this.CheckSummaryUpdating();
        }

        private void HandleBasketUpdating()
        {
            this.CheckSummaryUpdating();
        }

        private void HandleBasketItemUpdating(string productId)
        {
            this.CheckSummaryUpdating();
        }

        /// <summary>
        /// Unsubscribing first keeps basket events from reaching this controller once its views are
        /// destroyed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                AddBasketChangeEventHandlers(false);

                this.DestroyBottomBannerView();
                this.DestroySummaryView();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The flag is set before the request is made, so any BasketItemsUpdated event that follows
        /// does not call this again.
        /// </summary>
        public void RemoveProductCompletelyFromBasket()
        {
            this.productRemoved = true;

            GroceryIOC.Resolve<IBasketController>().RemoveEntirelyFromBasket(this.productID);
        }

        /// <summary>
        /// The basket summary is the view handed to the base class for auto-hiding.
        /// </summary>
        protected override UIView ViewToAutoHide()
        {
            return this.basketSummaryView;
        }        
    }
}
