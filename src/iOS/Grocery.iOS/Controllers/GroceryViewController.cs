/*
 * Base controller for grocery screens. Its constructors resolve the grocery and delivery-slot
 * controllers from GroceryIOC and record show flags, which ViewDidLoad passes to an optional
 * IGroceryNavBarView; later property changes push fresh flags to that view. While loaded, it
 * listens for sign-in events and can add a right-edge pan gesture that drags the basket in. It
 * also manages a fading progress overlay and a retry error view. Teardown runs from
 * ViewDidDisappear once the controller has left its navigation stack: Dispose calls CleanUp, which
 * unsubscribes, destroys overlays and nav bar views, and nulls the resolved controllers.
 */
using System;
using NorleVio.Core.ActionVOs;
using Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
using UIKit;
using CoreGraphics;

using NorleVio.Core.Common;
using NorleVio.Core.Utils;
using NorleVio.Core.Logger;
using Common.Resources;
using Grocery.Resources;
using Grocery.iOS.Extensions;
using NorleVio.IOS.Core.Utils;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public class GroceryViewController : GaltatiaViewController, IGroceryViewController
    {
        #region Members and Properties

        /// <summary>
        /// Resolved in every constructor and again in ViewDidLoad. CleanUp sets it to null, so
        /// members that use it are only valid before disposal.
        /// </summary>
        protected Grocery.Common.IGroceryController groceryController;
        protected GroceryProgressView progressView;
        /// <summary>
        /// Only the constructor that takes a nav bar view sets this; every other constructor leaves
        /// it null. Members that call it without a null check need that constructor.
        /// </summary>
        protected IGroceryNavBarView groceryNavBarView;
        protected ContextualErrorView errorView;
        protected Grocery.Common.ISlotController deliverySlotController;

        protected bool showSearch = false;
        protected bool showBasket = false;
        protected bool showShopButton = false;
        protected bool showTitle = false;
        /// <summary>
        /// Holds the last state requested from ShowProgress rather than whether the overlay is
        /// visible. The fade-out completion reads it so that a show requested mid-fade is not
        /// destroyed.
        /// </summary>
        protected bool showingProgress = false;

        /// <summary>
        /// Translation recorded when a basket drag begins and handed to
        /// AppDelegate.StartBasketNavigationPan.
        /// </summary>
        protected nfloat startNavigationDraggingX = 0;
        protected nfloat HeaderBarButtonSpacing = 10;

        /// <summary>
        /// These guards make subscribe and unsubscribe happen once each, so a repeated += cannot
        /// make a handler fire twice.
        /// </summary>
        protected bool groceryHandlersAdded = false;
        protected bool basketHandlersAdded = false;

        public GroceryViewController(string nibName, NSBundle bundle)
            : base(nibName, bundle)
        {
            SetupGroceryController();
        }
        public GroceryViewController(ActionResponse response, string nibName,
                                     NSBundle bundle)
            : base(response, nibName, bundle)
        {
            SetupGroceryController();
        }

        /// <summary>
        /// The flags are set after this(nibName, bundle) has resolved the controllers. They only
        /// reach the nav bar when ViewDidLoad initialises it, so they must be set before the view
        /// loads. ShowLogo is inherited.
        /// </summary>
        public GroceryViewController(string nibName, NSBundle bundle, bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false, bool showShopButton = false) : this(nibName, bundle)
        {
            this.showBasket = showBasket;
            this.showSearch = showSearch;
            this.ShowLogo = showTitleLogo;
            this.showTitle = showTitle;
            this.showShopButton = showShopButton;
        }

        /// <summary>
        /// Same as the overload above, but also supplies the nav bar view, which enables all nav
        /// bar updates.
        /// </summary>
        public GroceryViewController(string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false, bool showShopButton = false) : this(nibName, bundle)
        {
            this.groceryNavBarView = groceryNavBarView;
            this.showBasket = showBasket;
            this.showSearch = showSearch;
            this.ShowLogo = showTitleLogo;
            this.showTitle = showTitle;
            this.showShopButton = showShopButton;
        }
        /// <summary>
        /// This overload takes no shop-button flag, so showShopButton keeps its false default.
        /// </summary>
        public GroceryViewController(ActionResponse response, string nibName,
                                     NSBundle bundle,
                                     bool showSearch, bool showBasket, bool showTitleLogo = false, bool showTitle = false)
                                        : this(response, nibName, bundle)
        {
            this.showBasket = showBasket;
            this.showSearch = showSearch;
            this.ShowLogo = showTitleLogo;
            this.showTitle = showTitle;
        }

        /// <summary>
        /// Called from the constructors and again from ViewDidLoad, so the fields hold whatever
        /// GroceryIOC returns at load time.
        /// </summary>
        void SetupGroceryController()
        {
            groceryController = GroceryIOC.Resolve<IGroceryController>();
            deliverySlotController = Grocery.Common.GroceryIOC.Resolve<ISlotController>();
        }

        public virtual bool SearchRequired()
        {
            return true;
        }

        public virtual bool ShowTitle()
        {
            return false;
        }

        public virtual string TitleText()
        {
            return string.Empty;
        }

        /// <summary>
        /// Unlike the ShowSearch property, this changes only the field and does not refresh the nav
        /// bar. The value takes effect at the next InitialiseNavigationBar or the next setter
        /// refresh.
        /// </summary>
        public void ShowSearchOption(bool show)
        {
            showSearch = show;
        }
        /// <summary>
        /// The setter pushes all four flags to the nav bar view only when the value actually
        /// changes.
        /// </summary>
        public bool ShowBasket
        { 
            get
            {
                return showBasket; 
            }
            set
            {
                if (showBasket != value)
                {
                    showBasket = value;
                    if (groceryNavBarView != null) {
						groceryNavBarView.UpdateNavigationBarButtons(showSearch, showTitle, ShowLogo, showBasket);
					}
                }
            }
        }
        /// <summary>
        /// These three members forward straight to the nav bar view and need it set.
        /// </summary>
        public nfloat ChangedGuidePriceLabel()
        {
            return groceryNavBarView.ChangedGuidePriceLabelWidth();
        }
        public BasketBarView GetBasketBarView()
        {
            return groceryNavBarView.GetBasketBarView();
        }
        public void UpdateBasketGuidePrice()
        {
            groceryNavBarView.UpdateBasketGuidePrice();
        }

        /// <summary>
        /// The title and logo are mutually exclusive. For example, setting true turns ShowLogo to
        /// false before the nav bar is refreshed.
        /// </summary>
        public bool ShowNavTitle
        {
            get
            { 
                return showTitle; 
            }
            set
            {
                if (showTitle != value)
                {
                    showTitle = value;
                    ShowLogo = !showTitle;
                    if (groceryNavBarView != null)
                    {
                        groceryNavBarView.UpdateNavigationBarButtons(showSearch, showTitle, ShowLogo, showBasket);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one assumes groceryNavBarView is set when the value
        /// changes.
        /// </summary>
        public bool ShowSearch
        {
            get
            {
                return showSearch; 
            }
            set
            {
                if (showSearch != value)
                {
                    showSearch = value;
                    groceryNavBarView.UpdateNavigationBarButtons(showSearch, showTitle, ShowLogo, showBasket);
                }
            }
        }

        /// <summary>
        /// A null NavigationController after disappearing means the controller was removed from its
        /// stack, so it disposes itself. A controller that is merely covered by a push stays alive.
        /// </summary>
        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            if (NavigationController == null)
            {
                Dispose();
            }
        }
        /// <summary>
        /// CleanUp runs only on explicit disposal. It tears down the nav bar's views before the
        /// view itself is disposed and nulled.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanUp();
                if (groceryNavBarView != null)
                {
                    groceryNavBarView.Dispose();
                }
                groceryNavBarView = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handlers are unsubscribed first because unsubscribing needs groceryController, which is
        /// nulled at the end.
        /// </summary>
        protected virtual void CleanUp()
        {
            UpdateGroceryManagerHandlers(false);
            DestroyProgress();
            DestroyNavigationBarViews();
            groceryController = null;
            deliverySlotController = null;
        }

        protected virtual void DestroyNavigationBarViews()
        {
            if (groceryNavBarView != null)
            {
                groceryNavBarView.DestroyNavBarViews();
            }
        }

        public virtual bool ShouldShowAmendBar()
        {
            return true;
        }

        protected virtual void UpdateAmendBarStyle()
        {
            if (groceryNavBarView != null)
            {
                groceryNavBarView.UpdateAmendBarStyle();
            }
        }

        #endregion

        #region View Lifecyle
        /// <summary>
        /// The controllers are re-resolved before the nav bar initialises with the constructor
        /// flags. When no logo is shown, the title text style is applied to the navigation bar
        /// instead.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            SetupGroceryController();
            if (groceryNavBarView != null)
            {
                groceryNavBarView.InitialiseNavigationBar(this, NavigationController, NavigationItem, showSearch,
                                          ShowLogo, showTitle, showShopButton, showBasket);
            }
            if (!ShowLogo)
            {
                // Uses a white shadow with zero offset, plus the app title colour and a 23pt bold
                // font.
                NSShadow navBarTitleShadow = new NSShadow
                {
                    ShadowColor = UIColor.White,
                    ShadowOffset = new CGSize(0, 0)
                };

                UIStringAttributes navBarTitleAttributes = new UIStringAttributes()
                {
                    ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour(),
                    Shadow = navBarTitleShadow,
                    Font = UIFontExtensions.GaltatiaBoldFont(23f)
                };

                if (NavigationController != null)
                {
                    NavigationController.NavigationBar.TitleTextAttributes = navBarTitleAttributes;
                }
            }
            // This subscription is undone in CleanUp through UpdateGroceryManagerHandlers(false).
            UpdateGroceryManagerHandlers(true);

            // The basket swipe is added only for screens showing the basket, and only when the
            // basket is not already open.
            if(showBasket)
            {
                if (!AppDelegate.Instance().IsBasketShown())
                {
                    AddBasketPanGesture();
                }
            }
        }

        public virtual void ResetTableFrameOnMovingToAmend()
        {
        }
        /// <summary>
        /// On every appearance this checks the network panel and tells the container whether to
        /// show the amend bar. The amend bar style is restyled only on iPad while in amend-order
        /// mode, using a freshly resolved controller rather than the field.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            CheckNetworkPanel();
            if (groceryNavBarView != null)
            {
                groceryNavBarView.ShowSearchHeader();
            }
            AppDelegate.Instance().GroceryContainerViewController.ViewControllerShowAmendBar(ShouldShowAmendBar());

            var c = GroceryIOC.Resolve<IGroceryController>();
            if(c.IsInAmendOrderMode() && iOSUtils.IsiPad)
            {
                UpdateAmendBarStyle();
            }
        }

        #region gestures

        /// <summary>
        /// Left-edge drags are ignored entirely while the basket is open. When a drag begins, the
        /// onboarding view is sent behind other subviews and the swipe is tracked once. The base
        /// class then handles every state.
        /// </summary>
        protected override void HandleDrag(UIPanGestureRecognizer recognizer)
        {
            if(!AppDelegate.Instance().IsBasketShown())
            {
                if (recognizer.State == UIGestureRecognizerState.Began)
                {
                    if(AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController != null)
                    {
						AppDelegate.Instance().GroceryContainerViewController.View.SendSubviewToBack(AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.View);
					}

                    GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Swipe", false);
				}
                base.HandleDrag(recognizer);
            }
        }

        /// <summary>
        /// Only touches in the rightmost tenth of the view start the gesture. For example, with a
        /// width of 320 a touch needs X &gt; 288. Each call adds another recognizer.
        /// </summary>
        public void AddBasketPanGesture()
        {
            UIPanGestureRecognizer basketGesture = new UIPanGestureRecognizer();
            basketGesture.AddTarget(() => HandleRightDrag(basketGesture));
            basketGesture.ShouldReceiveTouch += (r, t) => t.LocationInView(View).X > (View.Bounds.Width - (View.Bounds.Width / 10));
            View.AddGestureRecognizer(basketGesture);
        }

        /// <summary>
        /// When signed in with the basket shown: Began records the start translation, Ended shows
        /// the basket, and other active states move it to the current offset. Cancelled, Failed and
        /// Possible do nothing. When signed out, nothing moves and the login appears only when the
        /// drag ends.
        /// </summary>
        public void HandleRightDrag(UIPanGestureRecognizer recognizer)
        {
            if (groceryController.SignedIn())
            {
                if(showBasket)
                {
                    if (recognizer.State == UIGestureRecognizerState.Began)
                    {
                        GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("Basket", "Swipe", false);
                        startNavigationDraggingX = recognizer.TranslationInView(View).X;
                        AppDelegate.Instance().StartBasketNavigationPan(startNavigationDraggingX);
                    }
                    else if (recognizer.State == UIGestureRecognizerState.Ended)
                    {
                        AppDelegate.Instance().ShowBasket();
                    }
                    else if(recognizer.State != UIGestureRecognizerState.Cancelled && recognizer.State != UIGestureRecognizerState.Failed && recognizer.State != UIGestureRecognizerState.Possible)
                    {
                        AppDelegate.Instance().ShowBasketForOffset(recognizer.TranslationInView(View).X);
                    }
                }
            }
            else
            {
                if (recognizer.State == UIGestureRecognizerState.Ended)
                {
                    GroceryIOC.Resolve<IUserManager>().ShowLogin();
                }
            }
        }
        #endregion

        protected virtual void HandleUserSignedIn() { }
        protected virtual void HandleUserSignedOut() { }

        /// <summary>
        /// This is a no-op when the subscription state already matches add, so it is safe to call
        /// from both ViewDidLoad and CleanUp.
        /// </summary>
        protected void UpdateGroceryManagerHandlers(bool add)
        {
            if (groceryHandlersAdded != add)
            {
                if (add)
                {
                    groceryController.UserSignedIn += HandleUserSignedIn;
                    groceryController.UserSignedOut += HandleUserSignedOut;
                }
                else
                {
                    groceryController.UserSignedIn -= HandleUserSignedIn;
                    groceryController.UserSignedOut -= HandleUserSignedOut;
                }
                groceryHandlersAdded = add;
            }
        }
        #region BasketHandling

        /// <summary>
        /// Each line resolves the controller again, so -= only removes a handler if Resolve returns
        /// the same instance that was subscribed to.
        /// </summary>
        protected void UpdateBasketManagerHandlers(bool add)
        {
            if (basketHandlersAdded != add)
            {
                if (add)
                {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated += HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketReset += HandleBasketReset;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
                }
                else
                {
                    GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketReset -= HandleBasketReset;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
                }
                basketHandlersAdded = add;
            }
        }

        /// <summary>
        /// Each item-level event makes the basket bar re-check its updating state. This happens
        /// only when the basket is shown and the nav bar view, which GetBasketBarView needs,
        /// supplies a bar.
        /// </summary>
        protected virtual void HandleBasketItemsUpdated(ActionResponse response)
        {
            if (GetBasketBarView() != null && showBasket)
            {
                GetBasketBarView().CheckUpdating();
            }
        }

        protected void HandleBasketItemUpdated(string productId)
        {
            if (GetBasketBarView() != null && showBasket)
            {
                GetBasketBarView().CheckUpdating();
            }
        }

        protected void HandleBasketItemUpdating(string productId)
        {
            if (GetBasketBarView() != null && showBasket)
            {
                GetBasketBarView().CheckUpdating();
            }
        }

        /// <summary>
        /// A reset shows the basket bar total as 0.
        /// </summary>
        public void HandleBasketReset()
        {
            if (GetBasketBarView() != null && showBasket)
            {
                GetBasketBarView().BasketUpdated(0);
            }
        }

        /// <summary>
        /// Any exception from reading the response, for example a null ResponseVO, is logged at
        /// error level instead of escaping the event handler.
        /// </summary>
        public void HandleBasketUpdated(ActionResponse response)
        {
            try
            {
                if (response.ResponseVO.StatusCode == 0 ||
                    response.ResponseVO.StatusCode == 2395)
                {
                }
            }
            catch (Exception e)
            {
                CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.kLogTypeAPPLICATION, LogLevels.kLogLevelERROR, string.Format(
                    "*** Exception in GroceryViewController On BasketUpdated event handler :{0}", e.Message));
            }
        }
        #endregion
        /// <summary>
        /// Finds the first SearchViewController in the navigation stack by exact type name and
        /// reuses its last search term. It then pushes a new search screen without animation,
        /// passing true as the third argument where SearchPressed passes false.
        /// </summary>
        public void HandleScanPressed(object sender, EventArgs e)
        {
            bool keepSearchTerm = false;
            string searchTerm = string.Empty;
            string searchViewControllerType = typeof(SearchViewController).Name;
            foreach (UIViewController uivc in NavigationController.ViewControllers)
            {
                string uivcType = uivc.GetType().Name;
                if (uivc.GetType().Name.Equals(typeof(SearchViewController).Name))
                {
                    searchTerm = (uivc as SearchViewController).LastSearchTerm();
                    keepSearchTerm = true;
                    break;
                }
            }
            NavigationController.PushViewController(new SearchViewController(keepSearchTerm, searchTerm, true), false);
        }

        /// <summary>
        /// Same lookup as HandleScanPressed, but opens the search screen with false as the third
        /// argument. Subclasses may override this.
        /// </summary>
        protected virtual void SearchPressed(object sender, EventArgs e)
        {
            bool keepSearchTerm = false;
            string searchTerm = string.Empty;
            string searchViewControllerType = typeof(SearchViewController).Name;
            foreach (UIViewController uivc in NavigationController.ViewControllers)
            {
                string uivcType = uivc.GetType().Name;
                if (uivc.GetType().Name.Equals(typeof(SearchViewController).Name))
                {
                    searchTerm = (uivc as SearchViewController).LastSearchTerm();
                    keepSearchTerm = true;
                    break;
                }
            }
            NavigationController.PushViewController(new SearchViewController(keepSearchTerm, searchTerm, false), false);
        }

        /// <summary>
        /// The short overloads all funnel into the full ShowProgress, defaulting to not fullscreen,
        /// an empty title and message, and View.Bounds as the frame.
        /// </summary>
        protected virtual void ShowProgress(bool show, bool hideBackground = false)
        {
            ShowProgress(show, false, string.Empty, string.Empty, hideBackground);
        }


        protected virtual void ShowProgress(bool show, CGRect progressFrame, bool hideBackground = false)
        {
            ShowProgress(show, false, string.Empty, string.Empty, progressFrame, hideBackground);
        }
        protected void ShowFullScreenProgress(bool show, string title, string message)
        {
            ShowProgress(show, true, title, message, false);
        }

        protected void ShowProgress(bool show, bool fullscreen, string title, string message, bool hideBackground = false)
        {
            ShowProgress(show, fullscreen, title, message, View.Bounds, hideBackground);
        }

        /// <summary>
        /// Showing while already showing does nothing. Otherwise a new overlay is loaded from its
        /// nib, placed either over the whole screen through AppDelegate or inside this view at
        /// progressFrame, and faded in over 0.3s. Hiding fades it out over 0.3s and destroys it in
        /// the completion.
        /// </summary>
        protected void ShowProgress(bool show, bool fullscreen, string title, string message, CGRect progressFrame, bool hideBackground = false)
        {
            if (show)
            {
                if (!showingProgress)
                {
                    // This clears any overlay still fading out from an earlier hide before the new
                    // one replaces it.
                    DestroyProgress();
                    progressView = (GroceryProgressView)UIViewExtensions.LoadViewFromNib("GroceryProgressView", null);
                    progressView.SetAccessibilityId("progress_view");

                    progressView.Alpha = 0;

                    if (fullscreen)
                    {                       
                        progressView.Frame = UIScreen.MainScreen.Bounds;
                        AppDelegate.Instance().ShowViewFullScreen(progressView);
                    }
                    else
                    {
                        progressView.Frame = progressFrame;
                        View.AddSubview(progressView);
                    }
                        
                    progressView.Initialise(title, message, hideBackground);
                    progressView.ShowProgress(true);
                    UIView.Animate(0.3, () =>
                    {
                        progressView.Alpha = 1;
                    });
                }
            }
            //hide and destroy progressView
            else
            {
                if (showingProgress && progressView != null)
                {
                    UIView.Animate(0.3, () =>
                    {
                        progressView.Alpha = 0;
                    }, () =>
                    {
                        //only destory progress view if we have not been asked to start showing new progress view in the meantime
                        if (!showingProgress)
                        {
                            DestroyProgress();
                        }
                    });
                }
            }
            // The flag is updated after the branches, so the fade-out completion sees any later
            // show request.
            showingProgress = show;
        }

        /// <summary>
        /// Stops the animation, detaches and disposes the view, then nulls it. Repeated calls are
        /// harmless.
        /// </summary>
        protected void DestroyProgress()
        {
            if (progressView != null)
            {
                progressView.ShowProgress(false);
                progressView.RemoveFromSuperview();
                progressView.Dispose();
                progressView = null;
            }
        }

        /// <summary>
        /// A signed-in user gets the basket opened and the tap tracked. Anyone else is sent to the
        /// login screen.
        /// </summary>
        public virtual void BasketButtonPressed(object sender, EventArgs e)
        {
            if (groceryController.SignedIn())
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("Basket", "Tap", true);
                AppDelegate.Instance().ShowBasket(true);
            }
            else
            {
                GroceryIOC.Resolve<IUserManager>().ShowLogin();
            }
        }

        public override void OpenSideMenu()
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName("LHN Drawer", "Tap", false);
            base.OpenSideMenu();
        }

        #region Error view

        /// <summary>
        /// The error view is created only once. A second show while it exists is ignored, including
        /// a different iconSize. Retry is wired to HandleErrorRetry, which subclasses override; the
        /// network panel is re-checked after the view is added.
        /// </summary>
        protected virtual void ShowErrorView(bool show, ErrorIconSize iconSize = ErrorIconSize.Large)
        {
            if (show)
            {
                if (errorView == null)
                {
                    errorView = (UIViewExtensions.LoadViewFromNib("ContextualErrorView", View)
                        as ContextualErrorView);
                    errorView.Initialise(iconSize, HandleErrorRetry, null, null);
                    errorView.Frame = View.Bounds;
                    View.AddSubview(errorView);
                    CheckNetworkPanel();
                }
            }
            else
            {
                if (errorView != null)
                {
                    errorView.RemoveFromSuperview();
                    errorView.Dispose();
                    errorView = null;
                }
            }
        }

        protected virtual void HandleErrorRetry(object sender, EventArgs e)
        {
        }
        #endregion

        #region Setting the title in the nav bar

        /// <summary>
        /// Sets both the controller's Title and the nav bar view's title, so the nav bar view must
        /// be set.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
            groceryNavBarView.SetTitle(title);
        }

        public virtual string HeaderTitle()
        {
            return Title;
        }

        #endregion

        #region Buttons displayd in Nav Bar for background view controller

        /// <summary>
        /// Places the inherited left button at x 0, vertically centred in view. For example, with a
        /// view height of 44 and a button height of 30, y is 7.
        /// </summary>
        public void LeftButtonView(UIView view)
        {
            navBarLeftButton.Frame = new CGRect(0, (view.Frame.Height - navBarLeftButton.Frame.Height) / 2, navBarLeftButton.Frame.Width, navBarLeftButton.Frame.Height);
            
            view.AddSubview(navBarLeftButton);
            SetLeftButton(view);
        }

        /// <summary>
        /// A right button is supplied only for screens that show the basket.
        /// </summary>
        public void RightButtonView(UIView view)
        {
            if(showBasket)
            {
                SetRightButton(view);
            }
        }

        #endregion

        /// <summary>
        /// The nav bar is reset on leaving only for screens that show search.
        /// </summary>
        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            if (groceryNavBarView != null && showSearch)
            {
                    groceryNavBarView.ResetNavBar();
            }

        }
        #endregion
    }
}
