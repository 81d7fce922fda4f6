/*
 * Shows the user's favourite products in a sortable, filterable paged table and lets them select
 * several rows in edit mode and delete them together. Edit mode is switched by a button added to
 * the sort/filter view, unless an app option disables deleting. Switching mode slides the
 * sort/filter bar in or out, resizes the table and swaps the nav bar buttons, and selection
 * changes refresh those buttons through the editing delegate methods. Pressing Delete turns the
 * selected rows into base product ids and groups them into comma-separated batches of up to 50.
 * Each batch goes through one DeleteFavouriteProvider, and a count of pending requests tells the
 * handlers when the last reply has arrived, at which point both favourites providers are reset and
 * reloaded.
 */
namespace Grocery.iOS
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
    using NorleVio.Common;
    using CoreGraphics;
    using NorleVio.Core.ActionVOs;
    using NorleVio.Core.ActionProvider;
    using NorleVio.Grocery.Action;
    using NorleVio.Grocery.Dao;
    using NorleVio.Grocery.Entity.Tactical;
    using Foundation;
    using MapKit;
    using Galtatia.Common.Model;
    using Galtatia.Common.Providers;
    using Galtatia.Common.ViewControllers;
    using Galtatia.iOS.UI;
    using UIKit;
    using Grocery.Common;
    using Grocery.Resources;
    using Galtatia.iOS.Utils;
    using ZXing.Mobile;

	[Register("FavouritesViewController")]
	public class FavouritesViewController : BaseSortFilterPagedViewController,
	FavouriteTableViewEditingDelegate
	{
		/// <summary>
		/// The same favourites provider fills both provider arguments of the sort/filter paged base
		/// class, so one provider supplies the product list and the sort/filter data.
		/// </summary>
		public FavouritesViewController (FavouritesProvider favouritesProvider) : base(favouritesProvider, favouritesProvider, 
            "FavouritesViewController", null, new GroceryNavBar(), true, true)
		{
		}

        /// <summary>
        /// Runs the base dispose first, then drops this screen's own delete state, provider and
        /// lazily created edit-mode buttons.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Discards any batches of ids that were built but not yet sent.
                deleteFavouritesBaseProductIdsList = null;
                // Handlers are detached before the provider is cancelled and dropped, so its
                // events no longer reach this controller.
                DeleteFavouritesEventHandler(false);
                if (deleteFavouritesProvider != null)
                {
                    deleteFavouritesProvider.Cancel();
                    deleteFavouritesProvider = null;
                }
                if (leftBarEditModeButton != null)
                {
                    leftBarEditModeButton.RemoveFromSuperview();
                    leftBarEditModeButton.Dispose();
                    leftBarEditModeButton = null;
                }

                if (rightBarEditModeButton != null)
                {
                    rightBarEditModeButton.RemoveFromSuperview();
                    rightBarEditModeButton.Dispose();
                    rightBarEditModeButton = null;
                }

                // Empty here, so nothing beyond the fields above is released.
                ReleaseDesignerOutlets();
            }
        }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

            // The edit button is added only when deleting favourites is allowed; otherwise the
            // whole sort/filter view is hidden.
            if (!GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.DisableDeleteFavourites))
            {
    			sortFilterView.AddSubview(GetEditButton());
                this.ShowEditButton(ToggleEditMode);
            }
            else
            {
                sortFilterView.HideSortFilter(true);
            }

            sortFilterView.Title = GroceryResources.Avocado_MyFavourites_Title;
            // If a load is already running, only the spinner is shown and no second update is
            // started; the running load's events will refresh the table.
            if(productProvider.State() == ProviderState.Updating) {
                ShowProgress(true);
            }
            else { 
                productProvider.Update(false);
            }
            // Multiple selection during editing is what lets the Delete button collect several
            // rows in one press.
            productTableView.AllowsMultipleSelectionDuringEditing = true;
            productTableView.AllowsSelectionDuringEditing = true;
		}

        /// <summary>
        /// Picks the button layout from the table's current editing flag, so callers need not know
        /// the mode.
        /// </summary>
        private void UpdateNavBarButtons()
        {
            if (productTableView.Editing)
                UpdateNavBarButtons(TableViewMode.EditingMode);
            else
                UpdateNavBarButtons(TableViewMode.Default);
        }

        /// <summary>
        /// The right side is updated first because in edit mode it also sets the screen title.
        /// </summary>
        private void UpdateNavBarButtons(TableViewMode mode)
        {
            UpdateRightBarButtons(mode);
            UpdateLeftBarButtons(mode);
        }

        /// <summary>
        /// Default mode restores the back button; edit mode shows a text button that toggles edit
        /// mode off again.
        /// </summary>
        private void UpdateLeftBarButtons(TableViewMode mode)
        {
            switch(mode)
            {
                case TableViewMode.Default:
                    SetLeftButton (leftBarBackButton);
                    break;
                case TableViewMode.EditingMode:
                        // Reads the selection from the table itself, unlike the right button,
                        // which reads the source's own list.
                        NSIndexPath[] _indexPathsForSelectedRows =  productTableView.IndexPathsForSelectedRows;

                        // Created once on first entry into edit mode and reused afterwards;
                        // Dispose removes and frees it.
                        if (leftBarEditModeButton == null) {
                        leftBarEditModeButton = 
                            GaltatiaButtonExtensions.GaltatiaTextButton (string.Concat (GroceryResources.Cancel, "   "), UIFontExtensions.HelveticaNeueMediumFont (14), UIControlContentHorizontalAlignment.Left);
                        leftBarEditModeButton.SetAccessibilityId ("done_btn");
                        leftBarEditModeButton.TouchUpInside += ToggleEditMode;
                        }
                        // With no row selected the button reads as the Done resource, and with any
                        // selection it reads Cancel; both titles are the same toggle action. The
                        // three trailing spaces pad the title text.
                        if (_indexPathsForSelectedRows == null || _indexPathsForSelectedRows.Count () == 0) {
                            leftBarEditModeButton.SetTitle (GroceryResources.Add_New_Address_Done + "   ", UIControlState.Normal);
                        } else {
                            leftBarEditModeButton.SetTitle (Galtatia.Common.Resources.CommonResources.Cancel, UIControlState.Normal);
                        }
                    leftBarEditModeButton.Frame = new CGRect (10, 12, 50, 30);

                    SetLeftButton (leftBarEditModeButton);
                    break;
            }
            
        }

        /// <summary>
        /// Both edit-mode buttons stay null until edit mode is first entered.
        /// </summary>
        UIButton leftBarEditModeButton;
        UIButton rightBarEditModeButton;

        /// <summary>
        /// Default mode clears the title and lets the nav bar restore its normal search, title,
        /// logo and basket buttons from the base class flags.
        /// </summary>
        private void UpdateRightBarButtons(TableViewMode mode)
        {
            switch (mode)
            {
                case TableViewMode.Default:
                        Title = string.Empty;
                        groceryNavBarView.UpdateNavigationBarButtons(showSearch, showTitle, ShowLogo, showBasket);

                        break;
                case TableViewMode.EditingMode:
                        Title = GroceryResources.Avocado_MyFavourites_Title;
                        // The cast relies on the source being the FavouritesPagedTableViewSource
                        // built in CreateTableViewSource.
                        NSIndexPath[] indexPathsForSelectedRows =  (productTableView.Source as FavouritesPagedTableViewSource).indexpathsForSelectedRows.ToArray();

                        if (rightBarEditModeButton == null) {
                            rightBarEditModeButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton (GroceryResources.Delete_Buttontitle, new CGSize (65, 30));
                            rightBarEditModeButton.SetAccessibilityId ("del_btn");
                            rightBarEditModeButton.TouchUpInside += HandleRightEditModeButtonPressed;
                        }   
                    
                    SetRightButton(rightBarEditModeButton);
                        // Delete is enabled only while the source's selection list holds at least
                        // one row.
                        if (indexPathsForSelectedRows == null || indexPathsForSelectedRows.Count() == 0) {
                            rightBarEditModeButton.Enabled = false;

                        } else {
                            rightBarEditModeButton.Enabled = true;
                        }

                    break;
            }
        }

        /// <summary>
        /// Holds the batch of comma-separated ids being built, while the list holds finished
        /// batches until they are sent.
        /// </summary>
        string deleteFavouritesBaseProductIds;
        List<string> deleteFavouritesBaseProductIdsList;
		/// <summary>
		/// Builds the id batches from the selected rows, replaces any previous delete provider, and
		/// sends one request per batch. Nothing happens when no rows are selected.
		/// </summary>
		private void HandleRightEditModeButtonPressed(object sender, EventArgs e)
		{
			if(productTableView.IndexPathsForSelectedRows != null) { 
                deleteFavouritesBaseProductIds = string.Empty;
                int count = 0;

                if(deleteFavouritesBaseProductIdsList == null){
                    deleteFavouritesBaseProductIdsList = new List<string>();
                }
                foreach(NSIndexPath path in productTableView.IndexPathsForSelectedRows){
                    // The display row is mapped through the source's displayMappingForRow to an
                    // index in the provider's ProductList, and that product's BaseProductId is
                    // appended with a trailing comma.
                    deleteFavouritesBaseProductIds += string.Concat(productProvider.ProductList().ElementAt((productTableView.Source as FavouritesPagedTableViewSource).displayMappingForRow.ElementAt(path.Row)).BaseProductId, ',');
                    // Every 50 ids the batch is closed. For example, 120 selected rows give
                    // batches of 50, 50 and 20, and the counter ends at 3 requests.
                    if (++count == 50){
                        count = 0;
                        deleteFavouritesBaseProductIds = deleteFavouritesBaseProductIds.TrimEnd(',');
                        deleteFavouritesBaseProductIdsList.Add(deleteFavouritesBaseProductIds);
                        deleteFavouritesBaseProductIds = string.Empty; ;
                    }
                }
                // Stores the last, partly filled batch. It still ends in a comma, which is trimmed
                // before sending.
                if(!string.IsNullOrEmpty(deleteFavouritesBaseProductIds)){
                    deleteFavouritesBaseProductIdsList.Add(deleteFavouritesBaseProductIds);
                    deleteFavouritesBaseProductIds = string.Empty;
                }

                if (deleteFavouritesBaseProductIdsList != null){
                    // Any earlier delete provider is detached and cancelled, and the pending count
                    // restarts from zero before the new requests.
                    DestroyDeleteFavouritesProvider();
                    numberOfRequestInProgress = 0;
                        // One provider instance carries every batch; its id property is
                        // overwritten before each Update.
                        deleteFavouritesProvider = 
                            new DeleteFavouriteProvider(string.Empty);
                        
                    // Subscription comes before the first Update so the updating, updated and
                    // error events of every batch are handled.
                    DeleteFavouritesEventHandler(true);
                    foreach (string ids in deleteFavouritesBaseProductIdsList){
                        string trimmedIds = ids.TrimEnd(',');
                        deleteFavouritesProvider.FavouritesBaseProductIds = trimmedIds;
                        // Incremented once per batch sent; the updated and error handlers each
                        // decrement it by one.
                        numberOfRequestInProgress++;
                        deleteFavouritesProvider.Update(true);
                    }
                    // The batches are dropped once all have been handed to the provider.
                    deleteFavouritesBaseProductIdsList = null;
                }
			}
		}

        /// <summary>
        /// While true, ViewToAutoHide returns null so no view auto-hides during the mode-change
        /// animation; the animation's completion sets it back to false.
        /// </summary>
        bool tableViewResizing = false;
		/// <summary>
		/// Leaving edit mode turns editing off, slides the sort/filter view back in and clears the
		/// source's selection list. Entering edit mode turns editing on and slides the view out.
		/// </summary>
		public override void ToggleEditMode(object sender, EventArgs e)
        {   
            this.tableViewResizing = true;
            if(productTableView.Editing) {
                productTableView.SetEditing(false, false);
                this.ResetTableViewFrame(true);
                (productTableView.Source as FavouritesPagedTableViewSource).ResetIndexpathsForSelectedRowsList();
            }
            else {
                productTableView.SetEditing(true, false);
                this.ResetTableViewFrame(false);
            }
            this.UpdateNavBarButtons();
		}

		/// <summary>
		/// Does nothing when section 0 has no rows. Otherwise it remembers the first visible row
		/// and fades a reload of the section over 0.4 s. It then animates the frames for a further
		/// 0.4 s and scrolls back to the remembered row, shifted by OffsetForRow.
		/// </summary>
		private void ResetTableViewFrame(bool ShouldShowSortFilterView){
			NSIndexPath currentVisibleIndexPath = null;
			if (productTableView.NumberOfRowsInSection(0) > 0) {
				NSIndexPath[] visiblePaths = productTableView.IndexPathsForVisibleRows;
				if(visiblePaths != null){
					currentVisibleIndexPath = visiblePaths[0];
				}
				if(ShouldShowSortFilterView){
					UIView.Animate(.4, () => { productTableView.ReloadSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.Fade); },
					               () => { UIView.Animate(.4, () => {
									// Shown: the bar sits at y = 0 and the table starts at its
									// bottom edge. For example, a 44-point bar gives a table
									// starting at 44 and filling the rest of the view.
									sortFilterView.Frame = new CGRect(0, 0, sortFilterView.Frame.Width, sortFilterView.Frame.Height);
									productTableView.Frame = new CGRect(0, sortFilterView.Frame.Bottom, productTableView.Frame.Width, View.Frame.Height - sortFilterView.Frame.Bottom);
									if(productTableView != null && currentVisibleIndexPath != null){
										productTableView.ScrollToRow(NSIndexPath.FromRowSection(OffsetForRow(currentVisibleIndexPath.Row), 0), UITableViewScrollPosition.Top, false);
									}
								}, () => { tableViewResizing = false; });
					});
				}
				else{
					UIView.Animate(.4, () => { productTableView.ReloadSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.Fade); }, 
					               () => { UIView.Animate(.4, () => {
									// Hidden: the bar moves to y = -height, so its bottom is 0 and
									// the table fills the whole view height.
									sortFilterView.Frame = new CGRect(0, -sortFilterView.Frame.Height, sortFilterView.Frame.Width, sortFilterView.Frame.Height);
									productTableView.Frame = new CGRect(0, sortFilterView.Frame.Bottom, productTableView.Frame.Width, View.Frame.Height - sortFilterView.Frame.Bottom);
									if(productTableView != null && currentVisibleIndexPath != null){
										// The scroll is animated only when entering edit mode; the
										// other branch scrolls without animation.
										productTableView.ScrollToRow(NSIndexPath.FromRowSection(OffsetForRow(currentVisibleIndexPath.Row), 0), UITableViewScrollPosition.Top, true);
									}
								}, () => { tableViewResizing = false; });
							});
				}
			}
		}

        /// <summary>
        /// Records whether the three delete handlers are attached, so repeated calls never attach
        /// or detach them twice.
        /// </summary>
        bool DeleteFavouritesEventHandlersAssigned = false;
        int numberOfRequestInProgress = 0;
		/// <summary>
		/// Returns at once when the requested state already holds. It must run while
		/// deleteFavouritesProvider is non-null, because it reads that provider's events.
		/// </summary>
		private void DeleteFavouritesEventHandler(bool shouldSubscribe){
			if(DeleteFavouritesEventHandlersAssigned != shouldSubscribe){
				if(shouldSubscribe){
					deleteFavouritesProvider.ProviderUpdated += HandleDeleteFavouriteProviderUpdated;
					deleteFavouritesProvider.ProviderUpdating += HandleDeleteFavoriteProviderUpdating;
					deleteFavouritesProvider.ProviderUpdateError += HandleDeleteFavouriteProviderUpdateError;
				}
				else{
					deleteFavouritesProvider.ProviderUpdated -= HandleDeleteFavouriteProviderUpdated;
					deleteFavouritesProvider.ProviderUpdating -= HandleDeleteFavoriteProviderUpdating;
					deleteFavouritesProvider.ProviderUpdateError -= HandleDeleteFavouriteProviderUpdateError;
				}
				DeleteFavouritesEventHandlersAssigned = shouldSubscribe;
			}
		}

		DeleteFavouriteProvider deleteFavouritesProvider;

		/// <summary>
		/// Each failed batch shows its own alert. The spinner is hidden only when this reply was
		/// the last one pending.
		/// </summary>
		private void HandleDeleteFavouriteProviderUpdateError(ActionResponse response)
		{
            if (--numberOfRequestInProgress == 0)
			    ShowProgress(false);

            UIAlertView errorAlert = new UIAlertView("Delete favourites", 
                                                       "Sorry. Products were not removed.", 
                                                      null, 
                                                      GroceryResources.OK, 
                                                      null);
            errorAlert.Show();
		}

		/// <summary>
		/// Raised for each batch, so the spinner is shown again for every request.
		/// </summary>
		private void HandleDeleteFavoriteProviderUpdating()
		{
			//Show Spinner
            ShowProgress(true);
		}

		/// <summary>
		/// Reloading runs only when the last pending reply is a success. If the last reply is an
		/// error, the count reaches zero in the error handler, and this block does not run.
		/// </summary>
		private void HandleDeleteFavouriteProviderUpdated(ActionResponse response)
		{
            if(--numberOfRequestInProgress == 0){
			    ShowProgress(false);
		
                // The controller-wide favourites provider is reset and reloaded as well as this
                // screen's own provider.
                groceryController.FavouritesProvider().Reset();
                groceryController.FavouritesProvider().Update(true);

                productProvider.Reset();
                productProvider.Update(true);

                UpdateNavBarButtons();

                // Steps the paged list back a page before the selection list is cleared.
                ReducePageNumber();
                (productTableView.Source as FavouritesPagedTableViewSource).ResetIndexpathsForSelectedRowsList();
            }
		}
		/// <summary>
		/// Detaches the handlers before cancelling, then clears the field, so a later call sees
		/// null and does nothing.
		/// </summary>
		void DestroyDeleteFavouritesProvider()
		{
			if(deleteFavouritesProvider != null){
				DeleteFavouritesEventHandler(false);
				deleteFavouritesProvider.Cancel();
				deleteFavouritesProvider = null;
			}
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Favourites", false);

            // A signed-out user is sent back to the main view controller when the app option hides
            // the favourites screen.
            if (!groceryController.SignedIn() && GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
            {
                AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
            }
		}

        protected override string AnalyticPageName()
        {
            return "Favourites";
        }

        /// <summary>
        /// Saves the visible rows before the base class reloads the table, then recomputes the
        /// why-not-try offsets. It then refreshes the buttons and the empty state, and in edit mode
        /// scrolls back to the saved first row.
        /// </summary>
        protected override void HandleProviderUpdated(ActionResponse response)
        {
            // The previous saved rows are kept when the table reports none visible.
            if(productTableView.IndexPathsForVisibleRows != null) {
                indexpathForVisibleRows = productTableView.IndexPathsForVisibleRows;
            }
            base.HandleProviderUpdated(response);

            CalculateWhyNotTryOffsetForRows();

            this.UpdateNavBarButtons();
            if (productProvider.ProductList() == null || productProvider.ProductList().Count() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }
           
            if (productTableView.Editing)
            {
                ScrollToSpecifiedPosition();
            }
        }

        protected override void HandleProviderUpdating()
        {
            this.RemoveErrorState();
            base.HandleProviderUpdating();
        }

        /// <summary>
        /// With no products and status 2230, the table and sort/filter view are hidden and no alert
        /// is shown. Any other failure shows an alert, and when products already exist the base
        /// error handling also runs. The sort/filter state is reset in every case.
        /// </summary>
        protected override void HandleProviderUpdateError(ActionResponse response)
        {
            this.ShowProgress(show: false);

            sortFilterView.ProviderResultError();

            var showToast = false;
            if (this.productProvider.ProductCount() == 0)
            {
                if (response.ResponseVO.StatusCode == 2230)
                {
                    //There was no error, the product list was just empty.
                    productTableView.Hidden = true;
                    sortFilterView.Hidden = true;
                    ShowErrorState();
                    UpdateNavBarButtons(TableViewMode.Default);
                }
                else
                {
                    RemoveErrorState();
                    showToast = true;
                }
            }
            else
            {
                base.HandleProviderUpdateError(response);
                showToast = true;
            }
            if (showToast)
            {
                // Status codes that AppDelegate marks as retryable get an OK/Retry alert, and the
                // rest get a plain OK alert. The context is SortFilter whenever a sort or filter
                // is applied.
                if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
                {
                    AppDelegate.Instance().ShowOkRetryAlert(response,
                                                            ApiErrorContext.ListFavourites,
                                                            sortFilterView.SortFilterApplied() ? ApplicationContext.SortFilter : ApplicationContext.ListFavourites,
                                                            HandleListFavouritesRetryAlert
                                                            );
                }
                else
                {
                    AppDelegate.Instance().ShowOkAlert(response,
                                                       ApiErrorContext.ListFavourites,
                                                       sortFilterView.SortFilterApplied() ? ApplicationContext.SortFilter : ApplicationContext.ListFavourites,
                                                       HandleListFavouritesNormalAlert);
                }
            }
            sortFilterView.ResetSortFilterState();
        }

        /// <summary>
        /// After the alert is dismissed, the empty state follows the current product count.
        /// </summary>
        void HandleListFavouritesNormalAlert(object sender, UIButtonEventArgs e)
        {
            if (productProvider.ProductCount() == 0)
            {
                this.ShowErrorState();
            }
            else
            {
                this.RemoveErrorState();
            }
        }

        void HandleListFavouritesRetryAlert(object sender, UIButtonEventArgs e)
        {
            // Button index 1 retries the load; any other button only updates the empty state.
            if (e.ButtonIndex == 1)
            {
                productProvider.Retry();
            }
            else
            {
                if (productProvider.ProductCount() == 0)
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
        /// Any existing source is disposed before its replacement is made. The new source receives
        /// this controller as both of its arguments.
        /// </summary>
        protected override UITableViewSource CreateTableViewSource()
        {
            if (productTableView.Source != null)
            {
                productTableView.Source.Dispose();
                productTableView.Source = null;
            }

            return new FavouritesPagedTableViewSource(this, this);
        }

        /// <summary>
        /// Called on row selection changes so the Delete button's enabled state and the left button
        /// title follow the selection.
        /// </summary>
        public void Selected()
        {
            this.UpdateNavBarButtons();
        }

        public void DeSelected()
        {
            this.UpdateNavBarButtons();
        }

		public bool IsInEditMode(){
			return productTableView.Editing;
		}

        /// <summary>
        /// Set by CalculateWhyNotTryOffsetForRows and stays 0 until the first provider update.
        /// </summary>
        int whyNotTryCount = 0;
        public override int WhyNotTryCount()
        {
            return whyNotTryCount;
        }

        /// <summary>
        /// Running count of IsWhyNotTry products up to each list index; it must be filled before
        /// OffsetForRow reads it. The visible-rows array is saved in HandleProviderUpdated and read
        /// by ScrollToSpecifiedPosition.
        /// </summary>
        List<int> whyNotTryOffsetForRows;
		NSIndexPath[] indexpathForVisibleRows;
        protected override UIView ViewToAutoHide()
        {
            // Nothing auto-hides while the mode-change animation runs or while editing.
            if(tableViewResizing || productTableView.Editing){
                return null;
            }
            else
                return base.ViewToAutoHide();
        }

        public override void ResetFrames()
        {
            // The base frame reset is skipped while editing, leaving the frames set by
            // ResetTableViewFrame in place.
            if (!productTableView.Editing)
                base.ResetFrames();
        }


		/// <summary>
		/// Walks ProductList once and stores the running total after each product. For products N,
		/// W, N, W, N (W = IsWhyNotTry) it stores 0, 1, 1, 2, 2 and sets the count to 2.
		/// </summary>
		private void CalculateWhyNotTryOffsetForRows(){
			int localWhyNotTryCount = 0;
			whyNotTryOffsetForRows = new List<int>();
			foreach(ProductEntity p in productProvider.ProductList()){
				if(p.IsWhyNotTry) {
					localWhyNotTryCount++;
				}
				whyNotTryOffsetForRows.Add(localWhyNotTryCount);
			}
            whyNotTryCount = localWhyNotTryCount;
		}

		/// <summary>
		/// In edit mode a row shifts back by its offset, floored at 0; otherwise it shifts forward,
		/// capped at the last row. With offsets 0, 1, 1, 2, 2, row 4 in edit mode gives 4 - 2 = 2.
		/// Outside edit mode, row 2 of 5 gives 3, and row 4 gives 6, which is capped to 4.
		/// </summary>
		int OffsetForRow(int rowid){
			int offset = whyNotTryOffsetForRows[rowid];
			if(productTableView.Editing){
				if((rowid - offset) < 0){
					return 0;
				}
				else{
					return rowid - offset;
				}
			}
			else{
				if((rowid + offset) >= productTableView.NumberOfRowsInSection(0)){
					return (int)productTableView.NumberOfRowsInSection(0) - 1;
				}
				else{
					return rowid + offset;
				}
			}
		}

        /// <summary>
        /// Scrolls to the first saved visible row, clamped to the last row. For example, saved row
        /// 30 in a table now holding 25 rows scrolls to row 24. It does nothing without a saved row
        /// or with an empty table.
        /// </summary>
        public void ScrollToSpecifiedPosition()
        {
            NSIndexPath path = null;
            if (indexpathForVisibleRows != null && indexpathForVisibleRows.Length > 0) {
                path = indexpathForVisibleRows[0];
            }

            if (productTableView != null && path != null && productTableView.NumberOfRowsInSection(0) != 0)
            {
                if (path.Row < productTableView.NumberOfRowsInSection(0))
                {
                    productTableView.ScrollToRow(NSIndexPath.FromRowSection(path.Row, 0), UITableViewScrollPosition.Top, false);
                }
                else
                {
                    productTableView.ScrollToRow(NSIndexPath.FromRowSection(productTableView.NumberOfRowsInSection(0) - 1, 0), UITableViewScrollPosition.Top, false);
                }
            }
        }

        /// <summary>
        /// The edit button's frame values, returned to the base class through EditButtonSize and
        /// EditButtonOrigin.
        /// </summary>
        CGSize editButtonSize = new CGSize(65, 30);
        CGPoint editButtonOrigin = new CGPoint(182, 7);

		public override CGSize EditButtonSize()
		{
			return editButtonSize;
		}

		public override CGPoint EditButtonOrigin()
		{
			return editButtonOrigin;
		}
        public override string ButtonTitle()
        {
            return GroceryResources.Edit;
        }

        void ReleaseDesignerOutlets(){ }
    }
}
