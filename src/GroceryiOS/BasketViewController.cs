/*
 * Runs the basket screen. A clipping header holds a summary view with a drop-down of bulk actions
 * beneath it. Below the header, a list table and a grid collection view show the same basket
 * items, and only one is opaque at a time. A chosen-slot strip sits above the bottom checkout
 * banner, and an empty-state view appears when there are no items. Basket, slot and surcharge
 * callbacks from the base controller reload both item views, set button states from the basket's
 * guide price and item count, and swap the empty state. Scrolling, the drop-down, the slot strip
 * and the view toggle all restack the same frames between the header's bottom and the slot strip's
 * top. Horizontal pans are forwarded to the app delegate, and a two-step onboarding (substitution,
 * then picker note) is gated by user-default flags.
 */
using System;
using System.Linq;
using Grocery.Common;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using CoreGraphics;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity;
using Grocery.Resources;

namespace Grocery.iOS
{
	public partial class BasketViewController : BasketBaseViewController, IBasketTableViewDelegate, IBookingSlotContinueDelegate, IOnbaordingDelegate
	{
        /// <summary>
        /// Loads the interface from the nib named BasketViewController; a null bundle means the
        /// main bundle is searched.
        /// </summary>
        public BasketViewController() : base(@"BasketViewController", null)
		{
        }

        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

        #region Basket and toggle view 
        /// <summary>
        /// These values are stored in basketToggleBarButton.Tag: 0 means the grid is the visible
        /// view and 1 means the list is. Scrolled and the onboarding check compare Tag with the raw
        /// numbers 0 and 1, so renumbering this enum would change their behaviour.
        /// </summary>
        public enum ToggleIndex
        {
            ToggleGrid = 0,
            ToggleList = 1
        }

        /// <summary>
        /// Space kept at the bottom of the view in amend-order mode. ChosenSlotSummaryTop measures
        /// from View height minus this value instead of from the banner's top edge.
        /// </summary>
        readonly nfloat AmendBarHeight = 72;
        /// <summary>
        /// Y of the drop-down inside the header while it is collapsed. The summary view is added
        /// after it, so the summary covers it at this position.
        /// </summary>
        readonly nfloat InitialDropDownY = 11f;

        BasketSummaryView basketSummaryView;
        ChosenSlotSummaryView chosenSlotSummaryView;
        GroceryProgressView progressView;

        /// <summary>
        /// Guards progressView so that repeated show calls create only one overlay and hide calls
        /// dispose it only when it exists.
        /// </summary>
        bool showingProgress = false;
        /// <summary>
        /// True while the slot strip is raised by its own height above the banner. ShowSlotDetails
        /// animates only when the requested state differs from this value.
        /// </summary>
        bool showingSlot = false;

        /// <summary>
        /// Created lazily by CreateBottomBannerView and nulled by DestroyBottomBannerView.
        /// ChosenSlotSummaryTop and the button-state code dereference it, so it must exist while
        /// the view is in use.
        /// </summary>
        BottomBannerView bottomBannerView = null;
        /// <summary>
        /// Clipping container for the drop-down and summary views. Scrolling moves its Y between 0
        /// and minus its own height, and the item views always start at its bottom edge.
        /// </summary>
        UIView headerView = null;
        bool dropDownFlag = false;
        /// <summary>
        /// Becomes false as soon as the header starts sliding up, and becomes true again once it is
        /// clamped back at 0. ResetBasketFramesOnNonScrollable restores the header only while this
        /// is false.
        /// </summary>
        bool basketSummaryShow = true;
        /// <summary>
        /// Last horizontal pan translation, compared with each new value to find the drag
        /// direction.
        /// </summary>
        nfloat lastOffset;
        /// <summary>
        /// Direction of the most recent pan step: true after a move to the left, false after a move
        /// to the right. It is handed to the app delegate when the pan ends.
        /// </summary>
        bool ShowBasket = false;
        /// <summary>
        /// Set when Scrolled changes a ContentOffset itself, so that the scroll callback raised by
        /// that change is skipped exactly once.
        /// </summary>
        bool ignoreNext = false;

        /// <summary>
        /// Set when the substitution pop-up or the picker note pop-up is opened. Either flag blocks
        /// the substitution onboarding for the rest of this controller's life.
        /// </summary>
        bool subsAccessFlag = false;
        bool notesAccessFlag = false;
        /// <summary>
        /// Counts calls to ShowBasketPrerequisites; the substitution onboarding waits until this
        /// reaches 3.
        /// </summary>
        int basketAccess = 0;

        EmptyStateView emptyStateView = null;
        UIButton emptyBasketButton;
        UIButton substituteAllButton;


        private const string BasketEmptyImagePath = "Images/PLP/basket_empty_icon.png";

        const string TruckIconPath = "Images/Basket/truck_icon.png";
        const string ClickAndCollectIconPath = "Images/Basket/truck_icon.png";
        const string EmptyBasketGuidePrice = "£0.00";

        #region Toggle Basket View
        /// <summary>
        /// Created in UpdateNavigationBar; its Tag holds the current ToggleIndex.
        /// </summary>
        UIButton basketToggleBarButton;

        /// <summary>
        /// Replaced with a fresh recognizer on every ViewDidAppear and detached from the navigation
        /// bar in ViewDidDisappear.
        /// </summary>
        UIPanGestureRecognizer navigationBarGesture = new UIPanGestureRecognizer();
        #endregion

        #endregion

        /// <summary>
        /// Attaches the navigation bar pan here, and ViewDidDisappear detaches it, so the shared
        /// bar does not keep a recognizer that calls into this controller after it leaves the
        /// screen.
        /// </summary>
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            AddPanGestureForNavigationbar();
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            removePanGestureForNavigationbar();
        }


        /// <summary>
        /// In amend mode the amend bar is hidden while the basket is off screen. The onboarding
        /// overlay is hidden in every case, so it cannot stay above the next screen.
        /// </summary>
        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            //if user side menu and we are in basket do not show amend bar when side menu is shown
            if (groceryController.IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(false);
            }
            AppDelegate.Instance().ShowOnboarding(false, false);
        }


        /// <summary>
        /// Shows the amend bar again in amend mode. If the user reached the substitution pop-up
        /// through the onboarding "Sub" button, the picker onboarding is queued after a 0.8 second
        /// delay.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            //if user side menu and we are in basket do not show amend bar when side menu is shown
            if (groceryController.IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(true);
            }

            if(subsOnboardingPressed)
            {
                // PerformSelector goes through the Objective-C runtime, so it finds the method
                // only through the Export("ShowPickerOnboarding") attribute. The selector string
                // and the export name must stay identical. The flag is cleared next so that the
                // delayed call is queued once.
                this.PerformSelector(new ObjCRuntime.Selector("ShowPickerOnboarding"), null, 0.8f);
                subsOnboardingPressed = false;
            }
        }

        /// <summary>
        /// Builds the fixed parts of the screen: the header, the slot strip, the table and grid
        /// data sources, and the drop-down buttons. The banner and the toggle button must already
        /// exist, because ChosenSlotSummaryTop reads the banner's frame and AddAccessibilityIDs
        /// uses both.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The summary receives the current basket, points total and multi-buy savings, and
            // DropDownButtonPressed as its drop-down callback.
            basketSummaryView = UIViewExtensions.LoadViewFromNib("BasketSummaryView", this.View) as BasketSummaryView;
            basketSummaryView.Initialise(GroceryIOC.Resolve<IBasketController>().Basket(),
                                         GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(),
                                         GroceryIOC.Resolve<IBasketController>().MultiBuySavings(),
                                         DropDownButtonPressed);

            // The header starts with the summary's frame. The drop-down is added before the
            // summary so the summary draws over it, and the header clips anything the drop-down
            // extends past its bounds.
            headerView = new UIView(basketSummaryView.Frame);
            headerView.BackgroundColor = UIColor.Clear;

            headerView.AddSubview(dropDownView);
            headerView.AddSubview(basketSummaryView);
            headerView.ClipsToBounds = true;
            View.AddSubview(headerView);

            basketTableView.ClipsToBounds = false;
            basketGridCollectionView.ClipsToBounds = false;

            chosenSlotSummaryView = UIViewExtensions.LoadViewFromNib("ChosenSlotSummaryView", this.View) as ChosenSlotSummaryView;
            chosenSlotSummaryView.Initialise(null, HandleSlotPressed);
            // Because showingSlot is still false here, the strip's top is placed at the banner's
            // top edge (or at View height minus 72 in amend mode). From there ShowSlotDetails can
            // slide it up by its own height.
            chosenSlotSummaryView.Frame = new CGRect(0,
                                                     ChosenSlotSummaryTop(showingSlot),
                                 chosenSlotSummaryView.Frame.Size.Width,
                                 chosenSlotSummaryView.Frame.Size.Height);
            // Inserting the strip above both item views keeps it drawn over whichever one is
            // currently opaque.
            View.InsertSubviewAbove(chosenSlotSummaryView, basketTableView);
            View.InsertSubviewAbove(chosenSlotSummaryView, basketGridCollectionView);


            // List cells are registered under the identifier "BasketTableViewCell" for the table
            // source to dequeue.
            basketTableView.Source = new BasketTableViewSource(this);
            basketTableView.RegisterClassForCellReuse(typeof(BasketTableViewCell), new NSString("BasketTableViewCell"));

			// initialize the grid collection view inside the xib 
			var layout = new UICollectionViewFlowLayout();
			// Grid cells come from the nib BasketGridViewCell under that identifier. The
			// SurchargeViewGridCell nib is registered as the section header view for the grid.
			NSString BasketGridCellIdentifier = (NSString)"BasketGridViewCell";
            UINib nib = UINib.FromName(@"BasketGridViewCell", null);
            basketGridCollectionView.RegisterNibForCell(nib, BasketGridCellIdentifier);

            basketGridCollectionView.RegisterNibForSupplementaryView(UINib.FromName("SurchargeViewGridCell", null), UICollectionElementKindSection.Header, new NSString("SurchargeViewGridCell"));
			basketGridCollectionView.SetCollectionViewLayout(layout, false);
            basketGridCollectionView.Source = new BasketGridViewSource(this);
            basketGridCollectionView.Delegate = new BasketGridViewDelegate(this);

            // Two 152-point buttons fill the drop-down side by side: empty basket at x 5 and
            // substitute all at x 163.
            emptyBasketButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton(GroceryResources.Avocado_Empty_basket, new CGSize(310, 30));
            emptyBasketButton.Frame = new CGRect(5, 6, 152, 30);
            dropDownView.AddSubview(emptyBasketButton);
            emptyBasketButton.TouchUpInside += EmptyBasket;

            substituteAllButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton(GroceryResources.BasketChangeAllSubstitution, new CGSize(310, 30));
            substituteAllButton.Frame = new CGRect(163, 6, 152, 30);
            dropDownView.AddSubview(substituteAllButton);
            substituteAllButton.TouchUpInside += ChangeAllSubstitution;

            // When the app option to hide substitution and picker-note features is on, the
            // substitute-all button is hidden and the empty-basket button widens to 296 points at
            // x 12, spanning both slots.
            if(GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideSubstituteAndPickerNote))
            {
                substituteAllButton.Hidden = true;
                emptyBasketButton.Frame = new CGRect(12, 6, 296, 30);
            }
            else
            {
                substituteAllButton.Hidden = false;
                emptyBasketButton.Frame = new CGRect(5, 6, 152, 30);
            }
            leftBarButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_CLOSE_BASKET;

            //Setting View Accessibility IDs
            AddAccessibilityIDs();
        }

        /// <summary>
        /// Every target here must be non-null. In particular, bottomBannerView and
        /// basketToggleBarButton have to be created before this runs.
        /// </summary>
        void AddAccessibilityIDs()
        {
            emptyBasketButton.SetAccessibilityId("empty_basket");
            substituteAllButton.SetAccessibilityId("substitution_btn");
            bottomBannerView.SetBannerButtonAccessibilityID("check_out_btn");
            chosenSlotSummaryView.SetAccessibilityIDs("slot_info_layout");
            basketToggleBarButton.SetAccessibilityId("ViewToggler");
            leftBarButton.SetAccessibilityId("action_bar_up_navigation");
            this.View.SetAccessibilityId("Basket_home_accessibility_id");
        }

        /// <summary>
        /// Runs its body only once per banner instance. It pins the banner to the bottom of the
        /// view and shortens both item views so they end at the banner's top. For example, with a
        /// 568-point view and a 60-point banner, the banner sits at y 508, and a table starting at
        /// y 80 gets a height of 428.
        /// </summary>
        public override void CreateBottomBannerView()
        {
            if (bottomBannerView == null)
            {
                bottomBannerView = UIViewExtensions.LoadViewFromNib("BottomBannerView", this.View) as BottomBannerView;
                bottomBannerView.Initialise(GroceryResources.CHECKOUT, CheckoutPressed, false);
                bottomBannerView.Frame = new CGRect(0,
                                                                         View.Frame.Height - bottomBannerView.Frame.Height,
                                                                         bottomBannerView.Frame.Width,
                                                                         bottomBannerView.Frame.Height);
                basketTableView.Frame = new CGRect(basketTableView.Frame.X,
                                basketTableView.Frame.Y,
                                basketTableView.Frame.Width,
                                bottomBannerView.Frame.Top - basketTableView.Frame.Y);
                basketGridCollectionView.Frame = new CGRect(basketGridCollectionView.Frame.X,
                                     basketGridCollectionView.Frame.Y,
                                     basketGridCollectionView.Frame.Width,
                                     bottomBannerView.Frame.Top - basketGridCollectionView.Frame.Y);
                View.AddSubview(bottomBannerView);
            }
        }

        /// <summary>
        /// Removes and disposes the banner and clears the field, so the next CreateBottomBannerView
        /// builds and lays out a fresh one.
        /// </summary>
        public override void DestroyBottomBannerView()
        {
            if (bottomBannerView != null)
            {
                bottomBannerView.RemoveFromSuperview();
                bottomBannerView.Dispose();
                bottomBannerView = null;
            }
        }

        /// <summary>
        /// Adds a pan recognizer to the whole view; CloseBasketSwipe decides which touches it
        /// accepts.
        /// </summary>
        public override void AddPanGesture()
        {
            var gesture = new UIPanGestureRecognizer();
            gesture.AddTarget(() => HandlePan(gesture));
            gesture.ShouldReceiveTouch += CloseBasketSwipe;
            View.AddGestureRecognizer(gesture);
        }

        /// <summary>
        /// Clears isInBasket for every touch it is asked about, including touches it rejects. It
        /// accepts only touches in the left tenth of the view; on a 320-point-wide view, only
        /// touches with x below 32 can start the pan.
        /// </summary>
        private bool CloseBasketSwipe(UIGestureRecognizer r, UITouch t)
        {
            isInBasket = false;
            return t.LocationInView(View).X < (View.Frame.Width / 10);
        }


        /// <summary>
        /// A new recognizer is created on each appearance. The previous one was already removed
        /// from the bar in ViewDidDisappear.
        /// </summary>
        void AddPanGestureForNavigationbar()
        {
            navigationBarGesture = new UIPanGestureRecognizer();
            navigationBarGesture.AddTarget(() => HandlePan(navigationBarGesture));


            navigationBarGesture.ShouldReceiveTouch += CloseBasket;

            NavigationController.NavigationBar.AddGestureRecognizer(navigationBarGesture);
        }

        /// <summary>
        /// Uses the same left-tenth rule as CloseBasketSwipe, measured against the navigation bar's
        /// width, and also clears isInBasket for every touch it is asked about.
        /// </summary>
        bool CloseBasket(UIGestureRecognizer r, UITouch t)
        {
            isInBasket = false;
            return t.LocationInView(NavigationController.NavigationBar).X < (NavigationController.NavigationBar.Frame.Width / 10);
        }

        void removePanGestureForNavigationbar()
        {
            NavigationController.NavigationBar.RemoveGestureRecognizer(navigationBarGesture);
        }

        /// <summary>
        /// Began records the starting translation. Changed steps compare the new X translation with
        /// the previous one and forward it to the app delegate, and Ended hands the last direction
        /// to ShowBasket. For example, with steps 40 then 30 after Began at 0, the step to 40 sets
        /// ShowBasket false and pans to 40, the step to 30 sets it true and pans to 30, and Ended
        /// calls ShowBasket(true).
        /// </summary>
        public override void HandlePan(UIPanGestureRecognizer recognizer)
        {
            var translation = recognizer.TranslationInView(View);
            var offset = translation.X;

            if (recognizer.State == UIGestureRecognizerState.Began)
            {
                lastOffset = offset;
            }
            else if (recognizer.State == UIGestureRecognizerState.Ended)
            {
                AppDelegate.Instance().ShowBasket(ShowBasket);
            }
            else if (recognizer.State == UIGestureRecognizerState.Cancelled ||
                     recognizer.State == UIGestureRecognizerState.Failed ||
                     recognizer.State == UIGestureRecognizerState.Possible)
            {
                // Do nothing
            }
            else
            {
                // Translations of 0 or less, or of 320 or more, are ignored, and so is a step
                // equal to the last one. Because of this, lastOffset and ShowBasket change only
                // inside that band.
                if (offset > 0 && offset < 320)
                {
                    if (offset != lastOffset)
                    {
                        if (offset < lastOffset)
                        {
                            ShowBasket = true;
                        }
                        else
                        {
                            ShowBasket = false;
                        }
                        lastOffset = offset;
						AppDelegate.Instance().HandleBasketPanning(offset);
                    }
                }
            }
        }

        /// <summary>
        /// Runs each time the basket is about to be shown. It collapses the drop-down and scrolls
        /// both item views back to the top. It refreshes the slot and basket items, caches
        /// surcharge state for the data sources, repositions the slot strip, and may start the
        /// substitution onboarding.
        /// </summary>
        public override void ShowBasketPrerequisites()
        {
            isInBasket = true;
            basketAccess++;
            HideDropDownControls();
            basketTableView.SetContentOffset(CGPoint.Empty, false);
            basketGridCollectionView.SetContentOffset(CGPoint.Empty, false);
            basketItemsProductsDownloaded = false;
            slotController.RefreshChosenSlot();
            GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
            // The progress overlay is shown in three cases: there is no basket, the basket reports
            // items but no line items are loaded yet, or the basket reports zero items.
            // HandleBasketItemsUpdated hides it when the refresh answers.
            BasketEntity basketEntity = GroceryIOC.Resolve<IBasketController>().Basket();
            if (basketEntity == null)
            {
                AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
                GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
            }
            else if (basketEntity.TotalItemsCount > 0)
            {
                if (GroceryIOC.Resolve<IBasketController>().BasketItems().Count() == 0)
                {
                    AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
                    GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
                }
            }
            else
            {
                AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
                GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
            }
            AppDelegate.Instance().ShowAmendOrderBar(groceryController.IsInAmendOrderMode());

            // The previous page name is kept before "Basket" is tracked, so analytics can still
            // refer to the page the user came from.
            GroceryIOC.Resolve<IAnalyticsController>().KeepPreviousPageName();
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Basket", false);

            // These two fields are what ShouldShowSurcharge and SurchargeHeaderText return to the
            // item view sources. A shown surcharge header also makes GetSubOnboardingFrame skip
            // the first visible cell.
            if (surchargeController.IsSurchargeApplied())
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackSurchargeMessage();
                shouldShowSurchargeHeader = true;
                surchargeHeaderText = surchargeController.SurchargeMessage();
            }
            else
            {
                shouldShowSurchargeHeader = false;
            }

            // The strip is repositioned because amend mode, and so the strip's baseline, may have
            // changed since the view loaded.
            var chosenSlotTop = ChosenSlotSummaryTop(showingSlot);
            chosenSlotSummaryView.Frame = new CGRect(chosenSlotSummaryView.Frame.X,
                                         chosenSlotTop,
                                                     chosenSlotSummaryView.Frame.Width,
                                                     chosenSlotSummaryView.Frame.Height);

            // The first line item is the cell the onboarding points at, so it must exist and be
            // available.
            BasketLineItemEntity productForContext = GroceryIOC.Resolve<IBasketController>().BasketItems().FirstOrDefault();

            // The substitution onboarding requires all of these: the SHOW_SUB_ONBOARDING flag is
            // set, neither pop-up has been opened yet, this is at least the third visit, the
            // basket exists with a nonzero guide price, the list view is showing (Tag 1), and the
            // first item is available. The flag is cleared only when the onboarding actually
            // starts.
            if (NSUserDefaults.StandardUserDefaults.BoolForKey("SHOW_SUB_ONBOARDING")
                && !subsAccessFlag
                && !notesAccessFlag
                && basketAccess >= 3
                && GroceryIOC.Resolve<IBasketController>().Basket() != null
                && GroceryIOC.Resolve<IBasketController>().Basket().BasketGuidePrice != 0
                && (int)basketToggleBarButton.Tag == 1 && productForContext != null && productForContext.IsAvailable)
            {
                ShowSubOnboarding();
                NSUserDefaults.StandardUserDefaults.SetBool(false, "SHOW_SUB_ONBOARDING");
            }
        }

        /// <summary>
        /// Finds the control with the given tag in the first visible table cell, or in the second
        /// cell when the surcharge header is shown. It converts that control's frame into root-view
        /// coordinates and returns a fixed-size bubble at its Y. Tag 1001 gives x 5 and size
        /// 206×135, tag 1002 gives x 77 and size 180×138, and any other tag gives CGRect.Empty. The
        /// table needs at least one visible cell, or two when the surcharge header is shown.
        /// </summary>
        CGRect GetSubOnboardingFrame(int buttonTag)
        {
            var visibleCells = basketTableView.VisibleCells;
            var cell = visibleCells.ElementAt(0);

            if (shouldShowSurchargeHeader)
            {
                cell = visibleCells.ElementAt(1);
            }

            
            var buttonView = cell.ViewWithTag((nint)buttonTag);
            // The conversion is from the cell's coordinate space, so the Y that comes back is
            // where the control sits on screen, which is where the overlay is drawn.
            var tableRect = UIApplication.SharedApplication.KeyWindow.RootViewController.View.ConvertRectFromView(buttonView.Frame, cell as UIView);

            if(buttonTag == 1001)
            {
                return new CGRect(5, tableRect.Y, 206, 135);
            }
            else if(buttonTag == 1002)
            {
                return new CGRect(77, tableRect.Y, 180, 138);
            }

            return CGRect.Empty;
        }

        /// <summary>
        /// Shows the onboarding overlay and registers this controller as its source delegate, so
        /// background taps come back to OnboardingBackgroundTapped. It then allows drags and
        /// inserts the bubble background image at the given frame.
        /// </summary>
        void OnboardingImage(string image, CGRect frame, bool flag)
        {
            AppDelegate.Instance().ShowOnboarding(true, true);
            AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.sourceDelegate = this;
            AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.AllowLHNDrag(true);
            AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertImageView(image, frame, flag);    
        }

        /// <summary>
        /// Draws the substitution bubble only while the basket is on screen. The bubble has a "Sub"
        /// icon button that opens the substitution pop-up, an explanatory label, and an OK button
        /// that leads on to the picker-note onboarding.
        /// </summary>
        public virtual void ShowSubOnboarding()
        {
            if (AppDelegate.Instance().IsBasketShown())
            {
                var frame = GetSubOnboardingFrame(1001);
                // The bubble is nudged 1 point right and 6 points up. For example, an anchor at
                // (5, 200) becomes (6, 194) with size 206×135.
                frame = new CGRect(frame.X + 1, frame.Y - 6, 206, 135);

                OnboardingImage("Images/ONBOARDING/subs_bg_blue.png", frame, true);

                //Add image and label
                CGRect imageFrame = new CGRect(frame.X, frame.Y, 77f, 45f);
                UIEdgeInsets insets = new UIEdgeInsets(-2, 1, 0, 20);
                AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertButtonWithTitle("Images/ONBOARDING/subs_tick_icon.png", imageFrame, "Sub", insets, SubsOnboardingPressed);

                CoreText.CTStringAttributes attributes = new CoreText.CTStringAttributes();
                attributes.Font = new CoreText.CTFont(Galtatia.iOS.UI.UIFontExtensions.HelveticaNeueRegularFont(13).Name, 13);
                var labelAttribs = new UIStringAttributes { ParagraphStyle = new NSMutableParagraphStyle { LineSpacing = 2 } };
                var labelString = new NSMutableAttributedString("If we can't find what you've asked for, we'll try and substitute it for something else.", attributes);
                labelString.AddAttributes(labelAttribs, new NSRange(0, labelString.Length));

                // The label starts 10 points right of and 42 points below the bubble's corner and
                // is 197 points wide. Its height is given as 0.
                CGRect subsLabelFrame = new CGRect(frame.X + 10, frame.Y + 42, 197, 0);
                AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertLabelWithAttributedString(labelString, subsLabelFrame);

                //Add ok got it button
                CGRect buttonFrame = new CGRect(frame.Left + 113, frame.Top + 101, 87, 28);
                AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertButton("Images/ONBOARDING/button_ok_subs.png", buttonFrame, "Ok, got it", "ok_gotit_btn", SubsOnboardingOKPressed);
            }
        }

        /// <summary>
        /// Set when the onboarding "Sub" button opens the substitution pop-up. When the pop-up
        /// closes, ViewWillAppear sees the flag and continues with the picker onboarding.
        /// </summary>
        bool subsOnboardingPressed = false;
        public void SubsOnboardingPressed(object sender, EventArgs e)
        {
            AppDelegate.Instance().ShowOnboarding(false, false);
            subsOnboardingPressed = true;
            // Opens the pop-up for the first basket item. That call also sets subsAccessFlag, so
            // the substitution onboarding will not start again.
            ShowSubstitutionPopUP(GetBasketItemForIndex(0), CGRect.Empty, 0);
        }

        /// <summary>
        /// Closes the substitution bubble and queues the picker onboarding after 0.8 seconds, the
        /// same way ViewWillAppear does.
        /// </summary>
        public void SubsOnboardingOKPressed(object sender, EventArgs e)
        {
            AppDelegate.Instance().ShowOnboarding(false, false);
            this.PerformSelector(new ObjCRuntime.Selector("ShowPickerOnboarding"), null, 0.8f);
        }

        /// <summary>
        /// ShowPickerOnboarding checks the same flag again when the delayed call fires, so the flag
        /// could still change during the 0.8 second wait.
        /// </summary>
        public void OnboardingBackgroundTapped()
        {
            //Call the next onboarding only if the current one is getting dismissed.
            if(NSUserDefaults.StandardUserDefaults.BoolForKey("SHOW_PICK_ONBOARDING"))
            {
                this.PerformSelector(new ObjCRuntime.Selector("ShowPickerOnboarding"), null, 0.8f);
            }
        }

        public void OnboardingViewDismissed()
        {
        }

        /// <summary>
        /// Opens the picker-note pop-up for the first item. ShowPickerNotePopUP clears
        /// SHOW_PICK_ONBOARDING, so this bubble is not shown again.
        /// </summary>
        public void PicOnboardingPressed(object sender, EventArgs e)
        {
            AppDelegate.Instance().ShowOnboarding(false, false);
            ShowPickerNotePopUP(GetBasketItemForIndex(0), CGRect.Empty, 0);
        }

        public void PicOnboardingOKPressed(object sender, EventArgs e)
        {
            AppDelegate.Instance().ShowOnboarding(false, false);
        }

        /// <summary>
        /// The Export attribute registers this method under the selector name used by the delayed
        /// PerformSelector calls.
        /// </summary>
        [Export("ShowPickerOnboarding")]
        public virtual void ShowPickerOnboarding()
        {
            // The flag is cleared at the end of this block even when the basket is no longer on
            // screen. In that case the picker bubble is skipped for good.
            if (NSUserDefaults.StandardUserDefaults.BoolForKey("SHOW_PICK_ONBOARDING"))
            {
                if (AppDelegate.Instance().IsBasketShown())
                {
                    var frame = GetSubOnboardingFrame(1002);
                    // The bubble moves 2 points left and 6 points up, and its size is replaced
                    // with 169×138 rather than the 180-point width from GetSubOnboardingFrame.
                    frame = new CGRect(frame.X - 2, frame.Y - 6, 169, 138);

                    OnboardingImage("Images/ONBOARDING/picker_note_bg_blue.png", frame, true);

                    //Add image and label
                    CGRect imageFrame = new CGRect(frame.X, frame.Y, 77f, 48f);
                    UIEdgeInsets imageInsets = new UIEdgeInsets(-4, 6, 0, 25);
                    AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertButtonWithTitle("Images/ONBOARDING/picker_note_icon.png", imageFrame, "Note", imageInsets, PicOnboardingPressed);

                    CoreText.CTStringAttributes attributes = new CoreText.CTStringAttributes();
                    attributes.Font = new CoreText.CTFont(Galtatia.iOS.UI.UIFontExtensions.HelveticaNeueRegularFont(13).Name, 13);
                    var labelAttribs = new UIStringAttributes { ParagraphStyle = new NSMutableParagraphStyle { LineSpacing = 2 } };
                    var labelString = new NSMutableAttributedString("Picker notes let you tell us your preferences for each product.", attributes);
                    labelString.AddAttributes(labelAttribs, new NSRange(0, labelString.Length));

                    // The label starts 10 points right of and 45 points below the bubble's corner
                    // and is 170 points wide.
                    CGRect pickLabelFrame = new CGRect(frame.X + 10, frame.Y + 45, 170, 0);
                    AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertLabelWithAttributedString(labelString, pickLabelFrame);

                    //Add ok got it button
                    CGRect buttonFrame = new CGRect(frame.Left + 76, frame.Top + 104, 87, 28);
                    AppDelegate.Instance().GroceryContainerViewController.GetOnboardingViewController.InsertButton("Images/ONBOARDING/button_ok_subs.png", buttonFrame, "Ok, got it", "ok_gotit_btn", PicOnboardingOKPressed);
                }
                NSUserDefaults.StandardUserDefaults.SetBool(false, "SHOW_PICK_ONBOARDING");
            }
        }

        /// <summary>
        /// Starts from the banner's top edge, or from View height minus 72 in amend mode, then
        /// subtracts the strip's height when it is showing. For example, a 568-point view in amend
        /// mode gives 496, and a 50-point strip that is showing gives 446. The banner frame is read
        /// first even in amend mode, so the banner must exist.
        /// </summary>
        private nfloat ChosenSlotSummaryTop(bool showing)
        {
            var top = bottomBannerView.Frame.Top;
            if(groceryController.IsInAmendOrderMode())
            {
                top = View.Frame.Height - AmendBarHeight;
            }
            if (showing)
            {
                top -= chosenSlotSummaryView.Frame.Height;
            }
            return top;
        }

        /// <summary>
        /// Calling this twice with the same value does nothing the second time. Showing loads a
        /// full-view progress overlay from its nib; hiding stops it, removes it and disposes it.
        /// </summary>
        public override void ShowProgress(bool show)
        {
            if (show)
            {
                if (!showingProgress)
                {
                    progressView = (GroceryProgressView)UIViewExtensions.LoadViewFromNib("GroceryProgressView", null);
                    CGRect rect = new CGRect(View.Frame.X,
                                         View.Frame.Y,
                                         View.Frame.Width,
                                         View.Frame.Height);
                    progressView.Frame = rect;
                    View.AddSubview(progressView);
                    progressView.ShowProgress(true);
                    showingProgress = true;
                }
            }
            else
            {
                if (showingProgress)
                {
                    progressView.ShowProgress(false);
                    progressView.RemoveFromSuperview();
                    progressView.Dispose();
                    progressView = null;
                    showingProgress = false;
                }
            }
        }

        /// <summary>
        /// The index refers to the order of BasketItems. A details screen is pushed only for
        /// available items. It is built from a product that the basket controller creates from the
        /// line item, and it is given the same index.
        /// </summary>
        public override void ShowProductDetailForIndex(int index)
        {
            BasketLineItemEntity brandProduct = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(index);

            if (brandProduct.IsAvailable)
            {
                if (brandProduct != null)
                {
                    var detailsViewController = new ProductDetailsViewController(new ProductDetailProvider(GroceryIOC.Resolve<IBasketController>().CreateProductFromBasketItem(brandProduct)),
                                                                      true);
                    detailsViewController.selectedProductIndex = index;
                    NavigationController.PushViewController(detailsViewController, true);
                }
            }
        }

        /// <summary>
        /// The lastOffset parameter is the vertical scroll offset, not the pan field of the same
        /// name, and the local headerView shadows the field. The method slides the header by each
        /// scroll step while keeping the visible scroll view attached to the header's bottom edge.
        /// </summary>
        public override void Scrolled(nfloat lastOffset, nfloat newOffset)
        {
            var headerView = this.headerView;

            // Skips the callback triggered by this method's own ContentOffset change in the
            // previous call.
            if (ignoreNext)
            {
                ignoreNext = false;
                return;
            }

            UIScrollView scrollView = null;
            // Tag 0 is grid mode, so the grid is the view being scrolled; any other tag means the
            // table.
            var buttonIndex = (int)basketToggleBarButton.Tag;
            if (buttonIndex == 0)
            {
                scrollView = basketGridCollectionView;
            }
            else
            {
                scrollView = basketTableView;
            }

            if (headerView != null)
            {
                // Nothing moves when the content is short and the header is fully shown. For
                // example, with a 400-point frame, an 80-point header and 450 points of content,
                // 450 is less than 480 and the header is at 0, so the header stays put.
                if (!(scrollView.ContentSize.Height < scrollView.Frame.Height + headerView.Frame.Height &&
                      headerView.Frame.Y >= 0))
                {
                    // The difference is positive when scrolling down the list and negative when
                    // scrolling back up.
                    var difference = newOffset - lastOffset;

                    if (lastOffset < newOffset)
                    {
                        // Scrolling down moves the header up while any of it is still visible. The
                        // content offset must be above 0 so that the top bounce is ignored.
                        if(headerView.Frame.Top > -headerView.Frame.Height)
                        {
                            if(scrollView.ContentOffset.Y > 0)
                            {
                                var rect = new CGRect(headerView.Frame.X,
                                          headerView.Frame.Y - difference,
                                          headerView.Frame.Width,
                                          headerView.Frame.Height);
                                basketSummaryShow = false;
                                // The header stops at minus its own height. For example, an
                                // 80-point header at -70 with a difference of 20 would reach -90
                                // and is clamped to -80.
                                if (rect.Y < -headerView.Frame.Height)
                                {
                                    rect.Y = -headerView.Frame.Height;
                                }
                                if (headerView.Frame.Y != rect.Y)
                                {
                                    headerView.Frame = rect;
                                    // The scroll view's top follows the header's bottom while its
                                    // bottom edge stays fixed, so it grows by as much as the
                                    // header rises.
                                    scrollView.Frame = new CGRect(scrollView.Frame.X, rect.Bottom, scrollView.Frame.Width, scrollView.Frame.Bottom - rect.Bottom);
                                    ignoreNext = true;
                                    // The content offset is reduced by the same amount the frame
                                    // moved, so the content stays still on screen. This change
                                    // raises another scroll callback, which ignoreNext swallows.
                                    scrollView.ContentOffset = new CGPoint(scrollView.ContentOffset.X, scrollView.ContentOffset.Y - difference);
                                    if (buttonIndex == 0)
                                    {
                                        basketGridCollectionView.ReloadData();
                                    }
                                }
                            }
                            
                        }
                    }
                    else if (lastOffset > newOffset)
                    {
                        // Scrolling up moves the header back down while it is partly hidden. The
                        // content must not be at its bottom limit, so that the bottom bounce is
                        // ignored.
                        if(headerView.Frame.Top < 0)
                        {
                            if(scrollView.ContentOffset.Y < scrollView.ContentSize.Height - scrollView.Frame.Height)
                            {
                                var rect = new CGRect(headerView.Frame.X,
                                         headerView.Frame.Y - difference,
                                         headerView.Frame.Width,
                                         headerView.Frame.Height);
                                // The header is clamped at 0, and reaching 0 marks the summary as
                                // fully shown again.
                                if (rect.Y > 0)
                                {
                                    rect.Y = 0;
                                    basketSummaryShow = true;
                                }
                                if (headerView.Frame.Y != rect.Y)
                                {
                                    headerView.Frame = rect;
                                    // These are the same frame and offset adjustments as in the
                                    // downward case, mirrored.
                                    scrollView.Frame = new CGRect(scrollView.Frame.X, rect.Bottom, scrollView.Frame.Width, scrollView.Frame.Bottom - rect.Bottom);
                                    ignoreNext = true;
                                    scrollView.ContentOffset = new CGPoint(scrollView.ContentOffset.X, scrollView.ContentOffset.Y - difference);
                                    if (buttonIndex == 0)
                                    {
                                        basketGridCollectionView.ReloadData();
                                    }
                                }
                            }
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Setting subsAccessFlag blocks the substitution onboarding for the rest of this
        /// controller's life. The pop-up is then presented modally through the app delegate.
        /// </summary>
        public override void ShowSubstitutionPopUP(BasketLineItemEntity Product, CGRect position, int index)
        {
            subsAccessFlag = true;

            SubstituteItemViewController ctrl = new SubstituteItemViewController(Product);
            AppDelegate.Instance().ShowModalViewController(ctrl, true, false);
        }

        public override void ShowPickerNotePopUP(BasketLineItemEntity Product, CGRect position, int index)
        {
            // Opening picker notes also clears SHOW_PICK_ONBOARDING, so the picker-note bubble
            // will not be shown afterwards.
            notesAccessFlag = true;

            NSUserDefaults.StandardUserDefaults.SetBool(false, "SHOW_PICK_ONBOARDING");

            PickernoteViewController ctrl = new PickernoteViewController(Product);
            AppDelegate.Instance().ShowModalViewController(ctrl, true, false);
        }

        /// <summary>
        /// Set by ShowBasketPrerequisites and ShowSurchageMessageView and cleared by
        /// HideSurchageMessageView. The item view sources read both through the two accessors
        /// below.
        /// </summary>
        bool shouldShowSurchargeHeader = false;
        string surchargeHeaderText = null;

        public override bool ShouldShowSurcharge()
        {
            return shouldShowSurchargeHeader;
        }

        public override string SurchargeHeaderText()
        {
            return surchargeHeaderText;
        }

        /// <summary>
        /// Swaps the sign-out handler for the sign-in handler, so this handler does not run again
        /// until the base sign-in handling takes over. It also resets the toggle to list mode and
        /// hides the slot strip.
        /// </summary>
        public override void HandleUserSignedOut()
        {
            // temporarily remove the user updated callback and
            // add the logged in handler so we can then refresh the view.
            groceryController.UserSignedOut -= HandleUserSignedOut;
            groceryController.UserSignedIn += HandleUserSignedIn;
            ResetToggleToDefault();
            ShowSlotDetails(false);
        }

        /// <summary>
        /// Creates a new back button and a new toggle button on each call. The toggle always starts
        /// in list mode with the LIST image, whatever the table and grid alphas currently are.
        /// </summary>
        public override void UpdateNavigationBar()
        {
            Title = GroceryResources.Avocado_Basket_Title;

            var shadow = new NSShadow();
            shadow.ShadowColor = UIColor.White;
            shadow.ShadowOffset = new CGSize(0, 0);

            UIStringAttributes props = new UIStringAttributes
            {
                ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour(),
                Shadow = shadow,
                Font = UIFontExtensions.GaltatiaBoldFont(23)
            };
            NavigationController.NavigationBar.TitleTextAttributes = props;

            leftBarButton = new UIButton(UIButtonType.Custom);
            var image = UIImage.FromBundle(@"Galtatia.UI/TitleBar/header_btn_back.png");
            leftBarButton.SetImage(image, UIControlState.Normal);
            leftBarButton.Frame = new CGRect(0, 0, image.Size.Width, image.Size.Height);
            leftBarButton.BackgroundColor = UIColor.Clear;
            leftBarButton.AccessibilityLabel = GroceryResources.Goback;
            leftBarButton.TouchUpInside += BasketButtonsPressed;

            basketToggleBarButton = new UIButton(UIButtonType.Custom);
            image = UIImage.FromBundle(@"Images/Basket/toggle_button_LIST.png");
            basketToggleBarButton.SetImage(image, UIControlState.Normal);
            var imageHighlighted = UIImage.FromBundle(@"Images/Basket/toggle_button_press.png");
            basketToggleBarButton.SetImage(imageHighlighted, UIControlState.Highlighted);
            // The toggle sits at (37, 8) inside a clear 100×44 container that becomes the right
            // bar item.
            basketToggleBarButton.Frame = new CGRect(37, 8, image.Size.Width, image.Size.Height);
            basketToggleBarButton.BackgroundColor = UIColor.Clear;
            basketToggleBarButton.Tag = (int)ToggleIndex.ToggleList;
            basketToggleBarButton.TouchUpInside += ToggleViews;
            UIView rightItemsView = new UIView(new CGRect(0, 0, 100, 44));
            rightItemsView.BackgroundColor = UIColor.Clear;
            rightItemsView.AddSubviews(new UIView[] { basketToggleBarButton });

            SetLeftButton(leftBarButton);
            SetRightButton(rightItemsView);
        }

        /// <summary>
        /// Forces list mode. Both item views stay in the hierarchy: the table becomes opaque and
        /// the grid transparent, and only the table is reloaded.
        /// </summary>
        public void ResetToggleToDefault()
        {
            basketToggleBarButton.Tag = (int)ToggleIndex.ToggleList;
            var image = UIImage.FromBundle(@"Images/Basket/toggle_button_LIST.png");
            basketToggleBarButton.SetImage(image, UIControlState.Normal);
            basketToggleBarButton.Frame = new CGRect(37, 8, image.Size.Width, image.Size.Height);
            basketTableView.Alpha = 1;
            basketGridCollectionView.Alpha = 0;

            basketTableView.ReloadData();
        }

        /// <summary>
        /// Switches between list and grid. Switching to grid first restores the header if the
        /// grid's content is too short to scroll. The newly visible view copies the other view's
        /// frame, because scrolling may have resized only that one. Then both alphas cross-fade
        /// over 0.3 seconds and both views reload.
        /// </summary>
        void ToggleViews(object sender, EventArgs e)
        {
            var buttonIndex = (int)basketToggleBarButton.Tag;
            int tableViewAlpha = 0;
            int gridViewAlpha = 0;
            UIImage image = null;
            if (buttonIndex != 0)
            {
                tableViewAlpha = 0;
                gridViewAlpha = 1;
                buttonIndex = (int)ToggleIndex.ToggleGrid;
                image = UIImage.FromBundle(@"Images/Basket/toggle_button_GRID.png");
                GroceryIOC.Resolve<IAnalyticsController>().TrackBasketView(BasketViewType.GridView);

                ResetBasketFramesOnNonScrollable(basketGridCollectionView);
            }
            else
            {
                tableViewAlpha = 1;
                gridViewAlpha = 0;
                buttonIndex = (int)ToggleIndex.ToggleList;
                GroceryIOC.Resolve<IAnalyticsController>().TrackBasketView(BasketViewType.ListView);
                image = UIImage.FromBundle(@"Images/Basket/toggle_button_LIST.png");
            }
            basketToggleBarButton.Tag = buttonIndex;
            basketToggleBarButton.Frame = new CGRect(37, 8, image.Size.Width, image.Size.Height);
            basketToggleBarButton.SetImage(image, UIControlState.Normal);

            // When the table becomes visible it takes the grid's frame; otherwise the grid takes
            // the table's.
            if (tableViewAlpha == 1)
            {
                basketTableView.Frame = basketGridCollectionView.Frame;
            }
            else
            {
                basketGridCollectionView.Frame = basketTableView.Frame;
            }

            UIView.Animate(0.3, 0, UIViewAnimationOptions.CurveLinear, () =>
            {
                basketTableView.Alpha = tableViewAlpha;
                basketGridCollectionView.Alpha = gridViewAlpha;
                basketTableView.ReloadData();
                basketGridCollectionView.ReloadData();
            },
                           () =>
            {
            });
        }

        /// <summary>
        /// Puts a scrolled-away header back at 0 when the given view's content now fits in its
        /// frame plus the header height, so that it could no longer be scrolled away. Both item
        /// views are then sized from the header's bottom to the slot strip's top. For example, a
        /// 420-point frame, an 80-point header and 480 points of content with the header at -40
        /// triggers the reset.
        /// </summary>
        public  void ResetBasketFramesOnNonScrollable(UIScrollView view)
        {
            if(view.Frame.Height + headerView.Frame.Height >= view.ContentSize.Height)
            {
                if(headerView.Frame.Y < 0)
                {
                    if(!basketSummaryShow)
                    {
                        var rect = headerView.Frame;
                        rect.Y = 0;
                        headerView.Frame = rect;

                        var tablerect = new CGRect(0, rect.Bottom, View.Frame.Width, chosenSlotSummaryView.Frame.Top - rect.Bottom);
                        basketTableView.Frame = tablerect;
                        basketGridCollectionView.Frame = tablerect;
                        basketSummaryShow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Starts slot booking with this controller as the continue delegate. In amend mode it goes
        /// straight to the slot chooser for the current slot's type, so ChosenSlotDetails must not
        /// be null there. Otherwise it opens the delivery-type chooser.
        /// </summary>
        public override void HandleSlotPressed(object sender, EventArgs e)
        {
            AppDelegate.Instance().StartBookingSlot(this);

            if (groceryController.IsInAmendOrderMode())
            {
                ChooseDeliverySlotViewController chooseDeliverySlotController = new ChooseDeliverySlotViewController(slotController.ChosenSlotDetails().SlotType);
                NavigationController.PushViewController(chooseDeliverySlotController, true);
            }
            else
            {
                ChoseDeliveryTypeViewController chooseDeliveryController = new ChoseDeliveryTypeViewController();
                NavigationController.PushViewController(chooseDeliveryController, true);
            }
        }

        #region GroceryUpdateProtocol

        public override void HandleBasketUpdated(ActionResponse response)
        {
            // Status code 2395 takes the same path as SUCCESS.
            if (response.ResponseVO.StatusCode == (int)ResponseCode.SUCCESS || (response.ResponseVO.StatusCode == 2395)) // basket update success
            {
                if(groceryController.IsInAmendOrderMode())
                {
                    // In amend mode, a successful basket change marks the amended order as needing
                    // a save.
                    AppDelegate.Instance().SetSaveAmendState();
                }

                var basket = GroceryIOC.Resolve<IBasketController>().Basket();
                basketTableView.ReloadData();
                basketGridCollectionView.ReloadData();
                if(basketSummaryView != null)
                {
                    basketSummaryView.CheckUpdating();
                }
                basketSummaryView.UpdateSummaryDetails(basket,
                                                       GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(),
                        GroceryIOC.Resolve<IBasketController>().MultiBuySavings());


                // Checkout is enabled only when a basket exists with a nonzero guide price. The
                // bulk drop-down buttons are enabled whenever the item count is above zero. For
                // example, a basket with 2 items and a guide price of 0 disables checkout but
                // keeps empty-basket and substitute-all enabled.
                if (basket == null || basket.BasketGuidePrice == 0)
                {
                    bottomBannerView.EnableButton(false);

                    if(basket == null || basket.TotalItemsCount <= 0)
                    {
                        emptyBasketButton.Enabled = false;
                        substituteAllButton.Enabled = false;
                    }
                    else
                    {
                        emptyBasketButton.Enabled = true;
                        substituteAllButton.Enabled = true;
                    }
                }
                else
                {
                    emptyBasketButton.Enabled = true;
                    substituteAllButton.Enabled = true;
                    bottomBannerView.EnableButton(true);
                }

                // The table is always the one checked here, whichever item view is visible.
                ResetBasketFramesOnNonScrollable(basketTableView);
                CheckEmptyState();
            }
            else
            {
                // An alert is shown only while the basket is on screen; the summary is switched to
                // its error state in either case.
                if (AppDelegate.Instance().IsBasketShown())
                {
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket, HandleOkButtonOfListBasketFailed);
                }
                if(basketSummaryView != null)
                {
                    basketSummaryView.CheckUpdating();
                }
                basketSummaryView.HandleErrorState();
            }
        }

        public override void HandleBasketUpdating()
        {
            if(basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating();
			}
        }

        /// <summary>
        /// Ends the refresh started by ShowBasketPrerequisites. Progress overlays are hidden unless
        /// an amend-order save is still pending. Success marks the item products as downloaded.
        /// Both views then reload and the checkout and bulk-button rules from HandleBasketUpdated
        /// are applied again, whether or not the request succeeded.
        /// </summary>
        public override void HandleBasketItemsUpdated(ActionResponse response)
        {
            if (basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating();
            }

            if(!AppDelegate.Instance().GroceryContainerViewController.WaitingForSaveAmendOrder)
            {
                AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
                ShowProgress(false);
            }

            if (response.ResponseVO.StatusCode == (int)ResponseCode.SUCCESS  || (response.ResponseVO.StatusCode == 2395))
            {
                basketItemsProductsDownloaded = true;
            }
            else 
            {
                if (AppDelegate.Instance().IsBasketShown())
                {
                    // Stale, unavailable and invalid product errors get an alert with a retry
                    // option; every other error gets a plain OK alert.
                    switch(response.ResponseVO.StatusCode)
                    {
                        case (int)ResponseCode.STALEPRODUCT:
                        case (int)ResponseCode.NOTAVAILABLEPRODUCT:
                        case (int)ResponseCode.ERRPROD_INVALID:
                            AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket, HandleRetryButtonOfListBasketFailed);
                            break;
                        default :
                            AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket, null);
                            break;
                    }
                }

                basketSummaryView.HandleErrorState();
            }

            basketTableView.ReloadData();
            basketGridCollectionView.ReloadData();

            var basket = GroceryIOC.Resolve<IBasketController>().Basket();

            if (basket == null || basket.BasketGuidePrice == 0)
            {
                bottomBannerView.EnableButton(false);

                if (basket == null || basket.TotalItemsCount <= 0)
                {
                    emptyBasketButton.Enabled = false;
                    substituteAllButton.Enabled = false;
                }
                else
                {
                    emptyBasketButton.Enabled = true;
                    substituteAllButton.Enabled = true;
                }
            }
            else
            {
                emptyBasketButton.Enabled = true;
                substituteAllButton.Enabled = true;
                bottomBannerView.EnableButton(true);
            }
            CheckEmptyState();
        }

        /// <summary>
        /// With no line items, the table is hidden, the empty-state view is shown and the surcharge
        /// header is turned off. Otherwise the surcharge header is refreshed from the controller,
        /// the table is shown, the empty state is removed and both views reload.
        /// </summary>
        public override void CheckEmptyState()
        {
            if (GroceryIOC.Resolve<IBasketController>().BasketItems().Count() < 1)
            {
                basketTableView.Hidden = true;
                ShowErrorState();
				HideSurchageMessageView(false);
            }
            else
            {
                if (surchargeController.IsSurchargeApplied())
                {
                    ShowSurchageMessageView();
                }

				basketTableView.Hidden = false;
                RemoveErrorState();
                RefreshViews();
            }
        }

        /// <summary>
        /// Only refreshes the summary's updating indicator.
        /// </summary>
        public override void HandleBasketItemUpdated(string productId)
        {
            if(basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating();
			}
        }

        /// <summary>
        /// The empty-state view is removed as soon as an item update starts, before the basket
        /// contents are known.
        /// </summary>
        public override void HandleBasketItemUpdating(string productId)
        {
            if(basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating();
            }
            RemoveErrorState();
        }

        #endregion

        /// <summary>
        /// Toggles the drop-down. When expanding, the drop-down moves to the summary's bottom and
        /// the header grows to include it. When collapsing, it returns to y 11 under the summary
        /// and the header shrinks back. Both item views then fill the space from the header's
        /// bottom to the slot strip's top. For example, with a 70-point summary and a 42-point
        /// drop-down, the expanded header is 112 points tall and the items start at 112.
        /// </summary>
        void DropDownButtonPressed(object sender, EventArgs e)
        {
            dropDownFlag = !dropDownFlag;

            var dropdownRect = new CGRect(0, InitialDropDownY, View.Frame.Width, dropDownView.Frame.Height);
            var headerRect = basketSummaryView.Frame;

            if (dropDownFlag)
            {
                dropdownRect = new CGRect(0, basketSummaryView.Frame.Bottom, View.Frame.Width, dropDownView.Frame.Height);
                headerRect = new CGRect(0,
                                        0,
                                        View.Frame.Width,
                                        basketSummaryView.Frame.Height + dropDownView.Frame.Height);
            }
            else
            {
                headerRect = new CGRect(0,
                                        0,
                                        View.Frame.Width,
                                        basketSummaryView.Frame.Height);
            }

            var tableRect = new CGRect(0,
                                       headerRect.Bottom,
                                       View.Frame.Width,
                                       chosenSlotSummaryView.Frame.Top - headerRect.Bottom);

            basketSummaryView.DropDownShown(dropDownFlag);

            UIView.Animate(0.3, 0, UIViewAnimationOptions.CurveLinear, () =>
            {
                dropDownView.Frame = dropdownRect;
                basketTableView.Frame = tableRect;
                basketGridCollectionView.Frame = tableRect;
                basketGridCollectionView.ReloadData();
                // The header's Y is reset to 0 here, which also undoes any scroll-away from
                // Scrolled.
                this.headerView.Frame = headerRect;
            },
                           () =>
            {
            });
        }

        public override void HandleChosenSlotUpdating()
        {
            chosenSlotSummaryView.ShowLoading();
        }

        /// <summary>
        /// The analytics store location is set from the slot when a delivery slot is available and
        /// cleared otherwise; the strip is shown or hidden to match.
        /// </summary>
        public override void UpdateSlotDetails(ChosenSlotEntity chosenSlotDetails)
        {
            var analytics = GroceryIOC.Resolve<IAnalyticsController>();

            if (chosenSlotDetails != null && chosenSlotDetails.IsDeliverySlotAvailable)
            {
                analytics.SetStoreLocationId(chosenSlotDetails.VirtualStoreID);
                chosenSlotSummaryView.UpdateSlotDetails(chosenSlotDetails);
                ShowSlotDetails(true);
            }
            else
            {
                analytics.SetStoreLocationId(string.Empty);
                ShowSlotDetails(false);
            }
        }

        /// <summary>
        /// The starting frame is computed from the current showingSlot, so it describes where the
        /// strip is now. Showing moves the strip up by its height and shortens both item views by
        /// that height plus 4. Hiding does the reverse. For example, a 50-point strip turns a
        /// 400-point table into 346. Nothing happens when the state is unchanged.
        /// </summary>
        public void ShowSlotDetails(bool show)
        {
            var tableFrame = basketTableView.Frame;
            var gridViewFrame = basketGridCollectionView.Frame;
            var chosenSlotFrame = new CGRect(0, ChosenSlotSummaryTop(showingSlot), chosenSlotSummaryView.Frame.Width, chosenSlotSummaryView.Frame.Height);

            if (show != showingSlot)
            {
                if (show)
                {
                    UIView.Animate(0.3, 0, UIViewAnimationOptions.CurveEaseIn, () =>
                    {
                        chosenSlotSummaryView.Frame = new CGRect(chosenSlotFrame.X,
                                                 chosenSlotFrame.Y - chosenSlotSummaryView.Frame.Height,
                                                 chosenSlotFrame.Width,
                                                 chosenSlotFrame.Height);
                        chosenSlotSummaryView.Alpha = 1.0f;

                        basketTableView.Frame = new CGRect(tableFrame.X,
                                                tableFrame.Y,
                                                tableFrame.Width,
                                                tableFrame.Height - chosenSlotSummaryView.Frame.Height - 4);

                        basketGridCollectionView.Frame = new CGRect(gridViewFrame.X,
                                    gridViewFrame.Y,
                                    gridViewFrame.Width,
                                    gridViewFrame.Height - chosenSlotSummaryView.Frame.Height - 4);
                    },
                           () =>
                    {
                    });
                }
                else
                {
                    UIView.Animate(0.3, 0, UIViewAnimationOptions.TransitionNone, () =>
                    {
                        chosenSlotSummaryView.Alpha = 1.0f;
                        chosenSlotSummaryView.Frame = new CGRect(chosenSlotFrame.X,
                                         chosenSlotFrame.Y + chosenSlotSummaryView.Frame.Height,
                                                                     chosenSlotFrame.Width,
                                                                     chosenSlotFrame.Height);

                        basketTableView.Frame = new CGRect(tableFrame.X,
                                                tableFrame.Y,
                                                tableFrame.Width,
                                                tableFrame.Height + chosenSlotSummaryView.Frame.Height + 4);

                        basketGridCollectionView.Frame = new CGRect(gridViewFrame.X,
                                                gridViewFrame.Y,
                                                gridViewFrame.Width,
                                                gridViewFrame.Height + chosenSlotSummaryView.Frame.Height + 4);
                    },
                           () =>
                    {
                    });
                }
                // The flag changes as soon as the animation starts, so calls made during the 0.3
                // seconds already see the new state.
                showingSlot = show;
            }
        }

        /// <summary>
        /// Marks the strip as failed and has the app delegate refresh its amend-order message.
        /// </summary>
        public override void HandleChosenSlotUpdateError(ActionResponse response)
        {
            chosenSlotSummaryView.ShowError();
            AppDelegate.Instance().UpdateAmendOrderMessage();
        }

        /// <summary>
        /// Hides the global progress overlay, shows an OK alert that reports back to
        /// HandleOkButtonOfChangeBasketFailed, and puts the summary into its error state.
        /// </summary>
        public override void HandleBasketItemUpdatedError(ActionResponse response)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
            AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket, HandleOkButtonOfChangeBasketFailed);
            basketSummaryView.HandleErrorState();
        }

        /// <summary>
        /// Reloads the items, summary and empty state, but leaves the button enable states as they
        /// were.
        /// </summary>
        public override void HandleBasketReset()
        {
            basketTableView.ReloadData();
            basketGridCollectionView.ReloadData();

            var basket = GroceryIOC.Resolve<IBasketController>().Basket();
            basketSummaryView.UpdateSummaryDetails(basket,
                                                   GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(),
                                                   GroceryIOC.Resolve<IBasketController>().MultiBuySavings());
            CheckEmptyState();
        }

        /// <summary>
        /// Created once per empty period. The view is 320×170 and vertically centred, 85 points
        /// above the middle; a 568-point view puts it at y 199. It is sent to the back, so the item
        /// views and header draw over it.
        /// </summary>
        public override void ShowErrorState()
        {
            if (emptyStateView == null)
            {
                CGRect frame = new CGRect(0, (View.Frame.Height/2) - 85, 320, 170);
                emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", this.View) as EmptyStateView;
                emptyStateView.Initialise(UIImage.FromBundle(BasketEmptyImagePath),
                                          GroceryResources.Avocado_Your_Basket_Is_Empty,
                                          null,
                                          false,
                                          frame);
                View.AddSubview(emptyStateView);
                View.SendSubviewToBack(emptyStateView);
            }
        }

        /// <summary>
        /// The view is removed and its reference dropped, so the next ShowErrorState loads a new
        /// one.
        /// </summary>
        public override void RemoveErrorState()
        {
            if (emptyStateView != null)
            {
                emptyStateView.RemoveFromSuperview();
                emptyStateView = null;
            }
        }

        /// <summary>
        /// Applies the collapsed layout from DropDownButtonPressed at once, with no animation. It
        /// also resets the header to 0. The summary is told about the collapse only if the
        /// drop-down was open.
        /// </summary>
        public void HideDropDownControls()
        {
            var dropdownRect = new CGRect(0, InitialDropDownY, View.Frame.Width, dropDownView.Frame.Height);
            var headerRect = basketSummaryView.Frame;
            dropDownView.Frame = dropdownRect;

            headerRect = new CGRect(0,
                                        0,
                                        View.Frame.Width,
                                        basketSummaryView.Frame.Height);
            var tableRect = new CGRect(0,
                                       headerRect.Bottom,
                                       View.Frame.Width,
                                       chosenSlotSummaryView.Frame.Top - headerRect.Bottom);

            basketTableView.Frame = tableRect;
            basketGridCollectionView.Frame = tableRect;
            this.headerView.Frame = headerRect;

            if (dropDownFlag)
            {
                dropDownFlag = !dropDownFlag;
                basketSummaryView.DropDownShown(dropDownFlag);
            }
        }

        public void ChangeAllSubstitution(object sender, EventArgs e)
        {
            SubstituteAllViewController ctrl = new SubstituteAllViewController();
            AppDelegate.Instance().ShowModalViewController(ctrl, true, false);
        }

        /// <summary>
        /// Clears isInBasket and hides onboarding before pushing the next screen onto the basket's
        /// navigation stack.
        /// </summary>
        public override void ShowJustChecking()
        {
            isInBasket = false;
			AppDelegate.Instance().ShowOnboarding(false, false);
			JustCheckingViewController chooseSlotTypCtrl = new JustCheckingViewController();
            NavigationController.PushViewController(chooseSlotTypCtrl, true);
        }

        /// <summary>
        /// Uses the view controller factory to push checkout, passing whether the amend-order
        /// checkout is wanted.
        /// </summary>
        public override void ShowCheckout(bool showAmendCheckout = false)
        {
            isInBasket = false;
			AppDelegate.Instance().ShowOnboarding(false, false);
			IGroceryViewControllerFactory factory = GroceryIOC.Resolve<IGroceryViewControllerFactory>();
            factory.ShowCheckoutInNavigationController(NavigationController, showAmendCheckout);
        }

        public override void ShowChooseDeliveryType()
        {
            isInBasket = false;
            ChoseDeliveryTypeViewController chooseDeliveryController = new ChoseDeliveryTypeViewController();
            NavigationController.PushViewController(chooseDeliveryController, true);
        }

        /// <summary>
        /// Refreshes the cached surcharge text whenever the header is turned on, so the sources
        /// read the current message.
        /// </summary>
        public override void ShowSurchageMessageView()
        {
            shouldShowSurchargeHeader = true;
            surchargeHeaderText = surchargeController.SurchargeMessage();
        }

        public override void HideSurchageMessageView(bool animated)
        {
            shouldShowSurchargeHeader = false;
        }

        /// <summary>
        /// Fits both item views between the header's bottom and the slot strip's top, keeping the
        /// table's X and width.
        /// </summary>
        void ResetFrames()
        {
            var tablerect = new CGRect(basketTableView.Frame.X,
                          headerView.Frame.Bottom,
                          basketTableView.Frame.Width,
                          chosenSlotSummaryView.Frame.Top - headerView.Frame.Bottom);
            basketTableView.Frame = tablerect;
            basketGridCollectionView.Frame = tablerect;
        }

        void SurchargeHelperButtonHandler(object sender, EventArgs e)
        {
            isInBasket = false;
            SurchargeInformationViewController ctrl = new SurchargeInformationViewController();
            NavigationController.PushViewController(ctrl, true);
        }

        public override UITableView BasketListView()
        {
            return basketTableView;
        }

        public override void RefreshViews()
        {
            basketTableView.ReloadData();
            basketGridCollectionView.ReloadData();
        }

        /// <summary>
        /// Handles the product search started for line items without an offer ID. It hides the
        /// progress overlay. On success with at least one product, it opens the offers screen for
        /// the first product's offer ID and promotion.
        /// </summary>
        protected override void HandleproductSearchResponse(ActionResponse response)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
            if (response.ResponseVO.StatusCode == (int)ResponseCode.SUCCESS)
            {
                ProductSearchCmdResponse productVO = response.ResponseVO as ProductSearchCmdResponse;
                if (productVO.ProductList != null && productVO.ProductList.Count() > 0)
                {
                    var product = productVO.ProductList.FirstOrDefault();
                    Console.WriteLine("response" + product.OfferID);
                    // Not pushed when an offers screen is already on top, so repeated responses do
                    // not stack duplicates.
                    if (!(NavigationController.TopViewController is BasketOffersViewController))
                    {
                        BasketOffersViewController offersCtrl = new BasketOffersViewController(new OffersByIdProvider(product.OfferID),
                                                                                   product.OfferPromotion,
                                                                                   product.ProductId,
                                                                                   GetNumberOfBasketItemMessages());
                        NavigationController.PushViewController(offersCtrl, true);
                    }
                }
            }
        }

        /// <summary>
        /// With an empty OfferID, the offer is first looked up through a product search, and
        /// HandleproductSearchResponse opens the screen later. Otherwise the offers screen is
        /// pushed directly with the line item's message.
        /// </summary>
        public override void ShowOffersViewController(BasketLineItemEntity product)
        {
            if (product.OfferID.Length <= 0)
            {
                ProductSearch(product);
            }
            else
            {
                if (!(NavigationController.TopViewController is BasketOffersViewController))
                {
                    BasketOffersViewController offersCtrl = new BasketOffersViewController(new OffersByIdProvider(product.OfferID),
                                                                               product.Message,
                                                                               product.ProductId,
                                                                               GetNumberOfBasketItemMessages());
                    NavigationController.PushViewController(offersCtrl, true);
                }
            }

        }

        public override void PushSurchargeInformationViewController()
        {
            isInBasket = false;
            var ctrl = new SurchargeInformationViewController();
            NavigationController.PushViewController(ctrl, true);
        }

        /// <summary>
        /// Detaches both data sources and drops references to the views built in code. It unhooks
        /// the navigation bar recognizer's handlers, then tears down any progress overlay, the
        /// banner and the empty state before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                basketTableView.Source = null;
                basketGridCollectionView.Source = null;
                basketSummaryView = null;
                chosenSlotSummaryView = null;
                headerView = null;
                emptyBasketButton = null;
                substituteAllButton = null;
                basketToggleBarButton = null;

                if (navigationBarGesture != null)
                {
                    navigationBarGesture.ShouldReceiveTouch -= CloseBasket;
                    navigationBarGesture.ShouldReceiveTouch -= CloseBasketSwipe;
                    navigationBarGesture = null;
                }
                

                if (showingProgress)
                {
                    progressView.ShowProgress(false);
                    progressView.RemoveFromSuperview();
                    progressView.Dispose();
                    progressView = null;
                    showingProgress = false;
                }

                if (bottomBannerView != null)
                {
                    bottomBannerView.RemoveFromSuperview();
                    bottomBannerView.Dispose();
                    bottomBannerView = null;
                }

                if (emptyStateView != null)
                {
                    emptyStateView.RemoveFromSuperview();
                    emptyStateView = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
