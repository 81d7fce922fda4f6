/*
 * Runs the product search screen. Typing in a search bar in the navigation bar shows predictive
 * suggestions, and an empty field shows search history. Ending an edit submits the search through
 * the shared search controller, and the paged sort/filter base class shows the results. A
 * SearchState value decides which views are visible and how the bar is laid out, and ShowState is
 * where it changes. Scanning a barcode pushes a scanner; the scanned code is stored and searched
 * when this view reappears. Provider callbacks set the result title, the empty state, error alerts
 * and analytics that record how each search was made.
 */
#region Using Directives

using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Grocery.Common;
using Grocery.iOS.Addons;
using Galtatia.iOS.UI;
using Grocery.iOS.Components;
using System.Linq;
using System.Globalization;
using Common.Controller;
using Common.Helper;
using Grocery.iOS.Dialog;
using NorleVio.IOS.Core;
using ZXing.Mobile;
using NorleVio.Core.ActionVOs;
using Grocery.Resources;
#endregion

namespace Grocery.iOS
{
	/// <summary>
	/// Acts as the delegate for predictive rows, search history rows and the barcode scanner, so
	/// picks from those tables and scan results come back into this controller.
	/// </summary>
	[Register ("SearchViewController")]
	public class SearchViewController : BaseSortFilterPagedViewController, PredictiveTableViewSource.IPredictiveDelegate, SearchHistoryTableViewSource.ISearchHistoryDelegate, Galtatia.iOS.UI.ScanBarcodeViewController.IDelegate
	{
	    /// <summary>
	    /// Used both to build the Cancel button and to size its frame.
	    /// </summary>
	    readonly CoreGraphics.CGSize CancelButtonSize = new CoreGraphics.CGSize(65, 30);

		/// <summary>
		/// Set by Cancel so that the EditingDidEnd raised when the field resigns does not start a
		/// search; HandleSearchButtonClicked always resets it.
		/// </summary>
		bool closing = false;
		/// <summary>
		/// Becomes true once any provider update returns products, and nothing here resets it.
		/// After that, Cancel goes back to the results instead of popping, and sign-in or sign-out
		/// reruns the search.
		/// </summary>
		bool searchDataAvailable = false;

		UIView barView;
        UIButton cancelBarButton;
		SearchBarView searchBarView;
		/// <summary>
		/// Resolved in ViewDidLoad and cleared in Dispose; it runs the actual search and supplies
		/// the last searched term to Cancel.
		/// </summary>
		ISearchController searchManagerInstance;

		/// <summary>
		/// When true, searches are not run here but handed to the earliest SearchViewController in
		/// the navigation stack. Dispose then also leaves the shared search controller alone.
		/// </summary>
		bool alreadyShowing = false;
		/// <summary>
		/// Drives view visibility in ShowState and the bar layout in UpdateBarView.
		/// </summary>
		private enum SearchState
		{
		    None,
			Predictive,
			Searching,
			Results
		}
		SearchState state = SearchState.None;
		/// <summary>
		/// Set by SearchWithTermWhenAppear and consumed in ViewDidAppear; while set,
		/// HandleTextChanged requests no predictions.
		/// </summary>
		bool searchOnAppear = false;
		/// <summary>
		/// True from issuing a search until the first provider callback; it gates analytics and the
		/// error-handling branch.
		/// </summary>
		bool newSearchStarted = false;
		/// <summary>
		/// Marks that the shown results came from a scan: back then reopens the scanner, and
		/// analytics report "Scan".
		/// </summary>
		bool lastSearchFromBarcode = false;
		/// <summary>
		/// Passed into the next Search call and cleared straight after it.
		/// </summary>
		bool currentSearchFromBarcode = false;
		/// <summary>
		/// Set by the first scan and never reset; it makes SearchRequired return false.
		/// </summary>
		bool barcodeSearch = false;

		/// <summary>
		/// Pending term for ViewDidAppear; a scanned barcode is stored here too.
		/// </summary>
		string searchOnAppearTerm;
		string existingSearchTerm;
		/// <summary>
		/// Term of the last search issued here, reported to analytics.
		/// </summary>
		string currentSearchTerm;

		/// <summary>
		/// Guard flags so each subscription is added or removed once, whatever the call sequence.
		/// </summary>
		bool eventHandlersAdded = false;
		bool resignTextHanderAdded = false;
		/// <summary>
		/// Blocks repeated back presses until ViewDidAppear clears it.
		/// </summary>
		bool isLeaving = false;

		/// <summary>
		/// Analytics inputs: how many characters the user typed and how the search was made
		/// ("Text", "Type Ahead", "Past" or "Scan"). searchedUsing is emptied after a successful
		/// track.
		/// </summary>
		int numberOfCharTypedByuser = 0;
		string searchedUsing = String.Empty;



        /// <summary>
        /// Created lazily by ShowErrorState and dropped by RemoveErrorState.
        /// </summary>
        EmptyStateView emptyStateView;
        const string ShopEmptyImagePath = "Images/PLP/search_empty_icon.png";
        #region Lifecycle

        /// <summary>
        /// When true, the scanner opens at once on first appearance and is pushed without
        /// animation.
        /// </summary>
        bool pushedScanFromHome = false;
        private ZXing.Mobile.MobileBarcodeScanner scanner;

        /// <summary>
        /// Both provider arguments are the ISearchController resolved from the container.
        /// </summary>
        public SearchViewController(bool alreadyShowing, string existingSearchTerm, bool pushedScanFromHome=false) : base(GroceryIOC.Resolve<ISearchController>(), GroceryIOC.Resolve<ISearchController>(), null, null, new GroceryNavBar(), false, true)
		{ 
			this.alreadyShowing = alreadyShowing;
			this.existingSearchTerm = existingSearchTerm;
            this.pushedScanFromHome = pushedScanFromHome;
		}


        /// <summary>
        /// On a launch that goes straight to scanning, the resign handler is detached while the
        /// scanner is pushed. An EditingDidEnd raised during the push is then not taken as a search
        /// submission. The flag is cleared so later appearances behave normally.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            //if scan
            if (pushedScanFromHome)
            {
                AddResignTextHandler(false);
                HandleScanButtonPressed(null, null);
                AddResignTextHandler(true);
                pushedScanFromHome = false;
            }
        }

        /// <summary>
        /// Tracks the page, then runs any deferred search. In the searchOnAppear path the barcode
        /// flag is saved in tmp, because SearchWithTerm clears both barcode flags, and restored
        /// afterwards so back still leads to the scanner.
        /// </summary>
        public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Search", false);
			isLeaving = false;
			if(searchOnAppear)
			{
				// Title-casing shows a term like "baked beans" as "Baked Beans"; a numeric barcode
				// is unchanged.
				searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase (searchOnAppearTerm);
				searchOnAppear = false;
				bool tmp = currentSearchFromBarcode;
				SearchWithTerm (searchOnAppearTerm);
				lastSearchFromBarcode = tmp;
			} else if (currentSearchFromBarcode) {
				searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase (searchOnAppearTerm);
				if (searchBarView.SearchTextField.IsFirstResponder) {
					AddResignTextHandler (false);
					searchBarView.SearchTextField.ResignFirstResponder ();
					AddResignTextHandler (true);
				}
				SearchWithTerm (searchOnAppearTerm);
				lastSearchFromBarcode = true;
			}
		}
		#endregion

		#region Dispose

		/// <summary>
		/// When disposing, drops controller and basket subscriptions and detaches both table
		/// sources before ReleaseDesignerOutlets disposes those tables. The shared search
		/// controller is reset only when this instance ran its own searches.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			Console.WriteLine ("Disposing search");
			if (disposing) {
				Console.WriteLine ("Disposing search for real");
				AddEventHandlers (false);
				GetBasketBarView ().BasketGuidePriceLabelFrameUpdate -= BasketGuidePriceLabelFrameUpdateHandling;
				predictiveTableView.Source = null;
				searchTableView.Source = null;
				if(!alreadyShowing) {
					GroceryIOC.Resolve<ISearchController>().Reset ();
				}
				searchManagerInstance = null;
				ReleaseDesignerOutlets ();
			}

			base.Dispose (disposing);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Tells the base class that a search is needed unless this screen has switched to barcode
		/// results.
		/// </summary>
		public override bool SearchRequired ()
		{
		    return !barcodeSearch;
		}

		/// <summary>
		/// Subscribes or unsubscribes only when the requested state differs from the current one,
		/// so a repeated call cannot attach a handler twice or remove one that is absent.
		/// </summary>
		void AddEventHandlers(bool addHandlers)
		{
			if (eventHandlersAdded != addHandlers) {
				ISearchHistoryController searchHistoryController = GroceryIOC.Resolve<ISearchHistoryController> ();
				IPredictiveSearchController predictiveSearchController = GroceryIOC.Resolve<IPredictiveSearchController> ();
				if (addHandlers) {
					predictiveSearchController.PredictiveItemsUpdated += HandlePredicativeItemsUpdated;
					searchHistoryController.SearchHistoryItemsUpdated += HandleSearchHistoryItemsUpdated;
				} else {
					predictiveSearchController.PredictiveItemsUpdated -= HandlePredicativeItemsUpdated;
					searchHistoryController.SearchHistoryItemsUpdated -= HandleSearchHistoryItemsUpdated;
				}
			    eventHandlersAdded = addHandlers;
			}
		}

		/// <summary>
		/// EditingDidEnd on the field is how a search is submitted: ShouldReturn resigns the field,
		/// which ends editing and calls HandleSearchButtonClicked. Callers detach this around
		/// programmatic resigns that must not search.
		/// </summary>
		void AddResignTextHandler(bool addHandler)
		{
			
			if (resignTextHanderAdded != addHandler) {
				if (addHandler) {
					searchBarView.SearchTextField.EditingDidEnd += HandleSearchButtonClicked;
				} else {
					searchBarView.SearchTextField.EditingDidEnd -= HandleSearchButtonClicked;
				}
				resignTextHanderAdded = addHandler;

			}
		}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            searchManagerInstance = GroceryIOC.Resolve<ISearchController>();
            NavigationItem.TitleView = null;

			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground ();

			// The search bar comes from its own nib and is later placed inside barView by
			// InitialiseBarView.
			searchBarView = UIViewExtensions.LoadViewFromNib ("SearchBarView", View) as SearchBarView;
			searchBarView.Initialise ();

			searchTableView.BackgroundColor = UIColor.Clear;
			predictiveTableView.BackgroundColor = UIColor.Clear;

			InitialiseBarView ();

			// Starting to edit switches to the predictive view, and each text change requests new
			// predictions.
			searchBarView.SearchTextField.EditingDidBegin += HandlePredicateSearchStarted;
			searchBarView.SearchTextField.EditingChanged += HandleTextChanged;
			searchBarView.SearchTextField.RightViewMode = UITextFieldViewMode.Always;
			searchBarView.SearchTextField.RightViewRect (new CGRect (0, 0, 15, 15));
			searchBarView.SearchTextField.SetAccessibilityId("SearcEditText");
			// Return only resigns the field; the search itself follows from the EditingDidEnd
			// handler added just below.
			searchBarView.SearchTextField.ShouldReturn = delegate(UITextField textfield) {
				textfield.ResignFirstResponder (); 
				return true;
			};

			AddResignTextHandler (true);
			AddEventHandlers (true);

			// Opens the keyboard at once. A prefilled term is title-cased and sent for
			// predictions, but it is not searched until editing ends.
			searchBarView.SearchTextField.BecomeFirstResponder ();
			if (!String.IsNullOrEmpty (existingSearchTerm)) {
				searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase (existingSearchTerm);
				HandleTextChanged (null, EventArgs.Empty);
			}

			// Both tables are shortened by 216 points, so a 500-point predictive table becomes
			// 284.
			var predictiveTableViewRect = predictiveTableView.Frame;
			predictiveTableView.Frame = new CoreGraphics.CGRect (predictiveTableViewRect.Left, predictiveTableViewRect.Top, predictiveTableViewRect.Width, predictiveTableViewRect.Height - 216);

			var searchTableViewRect = searchTableView.Frame;
		    // In amend order mode the results table loses only 143 points (216 − 73).
		    if (groceryController.IsInAmendOrderMode ()) {
				searchTableView.Frame = new CoreGraphics.CGRect (searchTableViewRect.Left, searchTableViewRect.Top, searchTableViewRect.Width, searchTableViewRect.Height - 216 + 73);
			} else {
                searchTableView.Frame = new CoreGraphics.CGRect (searchTableViewRect.Left, searchTableViewRect.Top, searchTableViewRect.Width, searchTableViewRect.Height - 216);
			}

			// Fills the history table once on load; later changes arrive through
			// SearchHistoryItemsUpdated.
			HandleSearchHistoryItemsUpdated();

			historyHeaderLabel.Font = UIFontExtensions.HelveticaBoldFont (14);
			historyHeaderLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			historyHeaderLabel.Text = GroceryResources.AVOCADO_SEARCH_HISTORY_HEADER;

			scanButton.SetTitle (GroceryResources.ScanIt, UIControlState.Normal);
			scanButton.SetTitleColor (UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
			scanButton.SetTitleColor (UIColorExtensions.GaltatiaMenuSelectedColour(), UIControlState.Highlighted);
			scanButton.Font = UIFontExtensions.HelveticaNeueMediumFont (14);

			// Scanning is disabled on devices without a camera.
			scanButton.Enabled = DeviceUtility.IsCameraAvailable ();

			scanButton.TouchUpInside += HandleScanButtonPressed;
			scanButton.SetAccessibilityId("scan_btn");
			scanView.AddSubview (scanButton);

			clearHistoryButton.TouchUpInside += HandleClearHistoryPressed;
			clearHistoryButton.SetAccessibilityId("clear_searches_text");

			// The highlighted cancel image is set only when the multiple-languages option is on.
			if (GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.SupportMultipleLanguages)) 
			{
				clearHistoryButton.SetImage (new UIImage ("Images/Search/highlighted_cancel_icon.png"), UIControlState.Highlighted);
			}


			ShowState (SearchState.None);
		}

        /// <summary>
        /// Empties the field and runs the text-changed path, which with empty text returns to the
        /// None state.
        /// </summary>
        void HandleClearText(object sender, EventArgs e)
        {
            searchBarView.SearchTextField.Text = String.Empty;
            HandleTextChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// On the first press after a barcode search, back reopens the scanner instead of leaving.
        /// The flag is cleared so a later press leaves. isLeaving stays set until the view appears
        /// again, so double taps do nothing.
        /// </summary>
        protected override void HandleLeftBarButtonPressed(object sender, EventArgs e)
        {
            if (isLeaving != true)
            {
                isLeaving = true;
                if (lastSearchFromBarcode) {
                    lastSearchFromBarcode = false;
                    HandleScanButtonPressed(sender, e);
                } else {
                    base.HandleLeftBarButtonPressed (sender, e);
                }
            }
        }

        /// <summary>
        /// Entry point used by another SearchViewController after it has popped back to this one.
        /// </summary>
        public void PushScanController()
        {
            HandleScanButtonPressed(null, null);
        }

        /// <summary>
        /// Pushes a new scanner with this controller as its delegate; the push is not animated when
        /// coming straight from home.
        /// </summary>
        async void HandleScanButtonPressed(object sender, EventArgs e)
        {
            GroceryScanViewController scanController = new GroceryScanViewController(this);
            NavigationController.PushViewController(scanController, !pushedScanFromHome);
        }
     


        /// <summary>
        /// UIAlertView puts the cancel button "No" at index 0 and "Yes" at index 1.
        /// </summary>
        void HandleClearHistoryPressed(object sender, EventArgs e)
        {
            UIKit.UIAlertView alert = new UIKit.UIAlertView(string.Empty, GroceryResources.AVOCADO_SEARCH_CLEAR_ALL_HISTORY_MESSAGE, null, GroceryResources.NO, new string[] { GroceryResources.YES });
            alert.Clicked += ClearHistoryConfirmation;
            alert.Show();
        }

        void ClearHistoryConfirmation(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 1)
            {
                GroceryIOC.Resolve<ISearchHistoryController>().ClearSearchHistory();
            }
        }
			
		/// <summary>
		/// Signing in or out reruns the current search so the results are fetched again in the new
		/// session.
		/// </summary>
		protected override void HandleUserSignedIn ()
		{
			base.HandleUserSignedIn ();
			ReloadPreviousSearch ();

		}

        protected override void HandleUserSignedOut()
        {
            base.HandleUserSignedOut();
			ReloadPreviousSearch ();
        }
			
		/// <summary>
		/// Only runs if results were ever received. It searches the text now in the field, not
		/// currentSearchTerm, and keeps the barcode origin of the last search.
		/// </summary>
		void ReloadPreviousSearch()
		{
			if (searchDataAvailable) {
				currentSearchFromBarcode = lastSearchFromBarcode;
				SearchWithTerm (LastSearchTerm ());
			}
		}

		/// <summary>
		/// Beginning to edit hides any progress indicator and shows suggestions.
		/// </summary>
		public void HandlePredicateSearchStarted(object sender, EventArgs e)
		{
			ShowProgress (false, false);
			ShowState (SearchState.Predictive);
		}

		/// <summary>
		/// Queues the search instead of running it; ViewDidAppear performs it and title-cases the
		/// term into the field.
		/// </summary>
		public void SearchWithTermWhenAppear(string searchTerm, bool searchFromBarcode)
		{
			searchOnAppear = true;
			currentSearchFromBarcode = searchFromBarcode;
			searchOnAppearTerm = searchTerm;
		}

		/// <summary>
		/// Either hands the term to the earliest search screen or runs it here. The local path
		/// shows progress, enters Searching, marks a new search and then clears both barcode flags.
		/// A caller that needs lastSearchFromBarcode afterwards must set it after this call, as
		/// ViewDidAppear does.
		/// </summary>
		void SearchWithTerm(string searchTerm)
		{
			if (alreadyShowing) {
				SwapSearchControllers (searchTerm);
			} else {
				ShowProgress (true, false);
				ShowState (SearchState.Searching);
				currentSearchTerm = searchTerm;
				newSearchStarted = true;
				searchManagerInstance.Search (searchTerm, currentSearchFromBarcode);
				currentSearchFromBarcode = false;
				lastSearchFromBarcode = false;
			}
		}

		/// <summary>
		/// Walks the stack from the root and stops at the first controller whose type name matches,
		/// then pops to it without animation, which removes this screen. That screen either opens
		/// the scanner or queues the term for its ViewDidAppear. If no match exists, nothing
		/// happens.
		/// </summary>
		void SwapSearchControllers (string searchTerm)
		{
		    int count = NavigationController.ViewControllers.Count();
            for (int i = 0; i < count; i++)
			{
			    UIViewController controller = NavigationController.ViewControllers [i];
                if (controller.GetType().Name.Equals(typeof(SearchViewController).Name))
				{
                    NavigationController.PopToViewController(controller, false);
                    if (pushedScanFromHome) {
                        (controller as SearchViewController).PushScanController();
                    } else {
                        (controller as SearchViewController).SearchWithTermWhenAppear(searchTerm, currentSearchFromBarcode);
                    }
					break;
				}
			}
		}

		/// <summary>
		/// Returns the field text, or an empty string when the bar or its text is null, for example
		/// before the view loads.
		/// </summary>
		public string LastSearchTerm ()
		{
			string returnValue = String.Empty;
			if (searchBarView != null && searchBarView.SearchTextField != null && searchBarView.SearchTextField.Text != null) {
				returnValue = searchBarView.SearchTextField.Text;
			}
			return returnValue;
		}

		/// <summary>
		/// Runs on EditingDidEnd. If a predictive or history pick has not already set the source,
		/// the search counts as typed: entering "milk" records 4 and "Text". It skips the search
		/// when Cancel caused the resign or the field is empty. Predictions are refreshed before
		/// searching.
		/// </summary>
		public void HandleSearchButtonClicked(object sender, EventArgs e)
		{
			if (String.IsNullOrEmpty(searchedUsing))
			{
				numberOfCharTypedByuser = searchBarView.SearchTextField.Text.Length;
				searchedUsing = "Text";
			}
			if (!closing 
				&& !string.IsNullOrEmpty (searchBarView.SearchTextField.Text)) {
				HandleTextChanged (null, EventArgs.Empty);
				SearchWithTerm (searchBarView.SearchTextField.Text);
			}
			closing = false;
		}

		protected override string AnalyticPageName ()
		{
			return "Search results";
		}

		/// <summary>
		/// Only page 1 (CurrentPage ≤ 1) updates the title and analytics; later pages come from
		/// paging. For example, 42 total products give the title "42" plus the results label.
		/// Results are shown and scrolled to the top only in Searching or Results. If the user went
		/// back to typing, the table stays hidden.
		/// </summary>
		protected override void HandleProviderUpdated(ActionResponse response)
		{ 
			base.HandleProviderUpdated (response);
			if (productProvider.ProductList () != null && productProvider.ProductCount () > 0) {
				searchDataAvailable = true;
				if (((SortFilterPagedProductProvider)productProvider).CurrentPage () <= 1) {
					sortFilterView.Title = ((SortFilterPagedProductProvider)productProvider).TotalProductCount() + " " + GroceryResources.AVOCADO_SEARCH_RESULTS_LABEL;
					if (state == SearchState.Searching || state == SearchState.Results) {
						productTableView.ContentOffset = new CoreGraphics.CGPoint (0, 0);
						ShowState (SearchState.Results);
					} else {
						productTableView.Hidden = true;
						sortFilterView.Hidden = true;
					}
					// Analytics fire once per issued search, not on re-deliveries;
					// newSearchStarted is cleared at the end either way.
					if (newSearchStarted) {
						if (lastSearchFromBarcode)
						{
							searchedUsing = "Scan";
						}
						GroceryIOC.Resolve<IAnalyticsController> ().TrackSearchResult (currentSearchTerm, numberOfCharTypedByuser.ToString(), searchedUsing);
						GroceryIOC.Resolve<IAnalyticsController> ().TrackSearchPage (AnalyticPageName (), numberOfCharTypedByuser.ToString(), searchedUsing);
						searchedUsing = string.Empty;
					}
				}
			} else {
				if (((SortFilterPagedProductProvider)productProvider).CurrentPage () <= 1) {
					sortFilterView.ProviderResultError ();
					if (lastSearchFromBarcode)
					{
						searchedUsing = "Scan";
					}
					GroceryIOC.Resolve<IAnalyticsController> ().TrackNoSearchResult (currentSearchTerm, numberOfCharTypedByuser.ToString(), searchedUsing);
					ShowState(SearchState.Results);
					ShowErrorState ();
					sortFilterView.ResetSortFilterState ();
				} 
			}


			newSearchStarted = false;
		}

		/// <summary>
		/// With no products or a fresh search, status 2230 is shown as an empty result with
		/// analytics. Any other code removes the empty state and goes to the alert path. With
		/// products already loaded, the base class handles the error first and the alert path
		/// follows.
		/// </summary>
		protected override void HandleProviderUpdateError (ActionResponse response)
		{
			ShowProgress (false, false);
			sortFilterView.ProviderResultError ();
			bool govFall = false;
			if (productProvider.ProductCount () == 0 || newSearchStarted) {
				if (response.ResponseVO.StatusCode == 2230) {
					if (lastSearchFromBarcode)
					{
						searchedUsing = "Scan";
					}
					GroceryIOC.Resolve<IAnalyticsController> ().TrackNoSearchResult (currentSearchTerm, numberOfCharTypedByuser.ToString(), searchedUsing);
					GroceryIOC.Resolve<IAnalyticsController> ().TrackSearchPage (AnalyticPageName (), numberOfCharTypedByuser.ToString(), searchedUsing);
					searchedUsing = string.Empty;
					ShowState (SearchState.Results);
					ShowErrorState ();
				} else {
					RemoveErrorState ();
					govFall = true;
				}
			} else {
				base.HandleProviderUpdateError (response);
				govFall = true;
			}
			// Retryable codes get an OK/Retry alert. Others log a failed search and show an OK
			// alert, but a signed-out user getting 2200 first has any modal closed and then gets
			// an alert offering sign-in. Filtered and unfiltered searches report different
			// contexts.
			if(govFall)
			{
				if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ProductSearch, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchFiltered : ApplicationContext.ProductSearch, HandleSearchFailRetryAlert);
				}
				else
				{
					if (lastSearchFromBarcode)
					{
						searchedUsing = "Scan";
					}
					GroceryIOC.Resolve<IAnalyticsController> ().TrackNoSearchResult (currentSearchTerm, numberOfCharTypedByuser.ToString(), searchedUsing);
					GroceryIOC.Resolve<IAnalyticsController> ().TrackSearchPage (AnalyticPageName (), numberOfCharTypedByuser.ToString(), searchedUsing);
					searchedUsing = string.Empty;
					ApiErrorContext errorContext = ApiErrorContext.ProductSearch;
					if(response.ResponseVO.StatusCode == 2200 && ! groceryController.SignedIn())
					{
						errorContext = ApiErrorContext.ProductSearch_Anonymous;
						if(AppDelegate.Instance().ModalNavController != null)
						{
							AppDelegate.Instance().CloseModalViewController(false);
						}
                        AppDelegate.Instance().ShowErrorAlert(response, errorContext, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchFiltered : ApplicationContext.ProductSearch, GroceryResources.OK, new string[]{GroceryResources.Sign_In}, HandleSignInAlert);
					}
					else
					{
						AppDelegate.Instance().ShowOkAlert(response, errorContext, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchFiltered : ApplicationContext.ProductSearch, HandleSearchFailNormalAlert);
					}
				}

			}
			// Runs on every error path so the next callback is not taken as a fresh search and the
			// sort/filter state starts clean.
			newSearchStarted = false;
			sortFilterView.ResetSortFilterState ();
		}

        /// <summary>
        /// After the alert closes, the empty state shows only if nothing is loaded; otherwise the
        /// existing results stay visible.
        /// </summary>
        void HandleSearchFailNormalAlert(object sender, UIButtonEventArgs e)
        {
            if (productProvider.ProductCount() == 0)
            {
                ShowErrorState();
            }
            else
            {
                RemoveErrorState();
            }
        }

        /// <summary>
        /// Button index 1 opens the login screen; any other button just closes the alert.
        /// </summary>
        void HandleSignInAlert(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 1)
            {
                GroceryIOC.Resolve<IUserManager>().ShowLogin();
            }
        }

        /// <summary>
        /// Index 1 asks the provider to fetch again; any other button settles the view as
        /// HandleSearchFailNormalAlert does.
        /// </summary>
        void HandleSearchFailRetryAlert(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 1)
            {
                productProvider.Retry();
            }
            else
            {
                if (productProvider.ProductCount() == 0)
                {
                    ShowErrorState();
                }
                else
                {
                    RemoveErrorState();
                }
            }
        }

        /// <summary>
        /// Non-empty text requests predictions, which arrive in HandlePredicativeItemsUpdated;
        /// empty text returns to the history view.
        /// </summary>
        void HandleTextChanged(object sender, EventArgs e)
		{
			if(!searchOnAppear)
			{
				if (searchBarView.SearchTextField.Text.Length > 0) {
					GroceryIOC.Resolve<IPredictiveSearchController>().PredictiveSearch (searchBarView.SearchTextField.Text);
				} else {
					ShowState (SearchState.None);
				}
			}
		}

		/// <summary>
		/// Creates the source on first use. It moves to Predictive only from None, so suggestions
		/// that arrive after a search has started reload hidden and do not cover the results.
		/// </summary>
		public void HandlePredicativeItemsUpdated()
		{
			if (predictiveTableView.Source == null) {
				predictiveTableView.Source = new PredictiveTableViewSource(this);
			}
			if (state == SearchState.None) {
				ShowState (SearchState.Predictive);
			}
			predictiveTableView.ReloadData ();
		}

		/// <summary>
		/// Reloads history and then rechecks whether the frequent-search section has anything to
		/// show.
		/// </summary>
		public void HandleSearchHistoryItemsUpdated()
		{
			if (searchTableView.Source == null) {
				searchTableView.Source = new SearchHistoryTableViewSource (this);
			}
			searchTableView.ReloadData ();
			CheckSearchHisoryViewShouldShow ();
		}
			
		#endregion

        #region Nav Bar

		/// <summary>
		/// Cancel sits on the right. On the left, a 240×44 container holds the search bar so
		/// UpdateBarView can later put the basket beside it. The basket label subscription added
		/// here is removed in Dispose.
		/// </summary>
		void InitialiseBarView()
		{
			cancelBarButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Cancel, CancelButtonSize);
			cancelBarButton.TouchUpInside += HandleCancelClicked;
			cancelBarButton.Frame = new CGRect(0, 0, CancelButtonSize.Width, CancelButtonSize.Height);
			cancelBarButton.Font = UIFontExtensions.HelveticaNeueMediumFont (14);
			cancelBarButton.SetAccessibilityId ("cancel_search");
			SetRightButton (cancelBarButton);
						

			barView = new UIView(new CGRect(0, 0, 240, 44));
			barView.BackgroundColor = UIColor.Clear;
			barView.AddSubview (searchBarView);
			SetLeftButton (barView);
			GetBasketBarView ().BasketGuidePriceLabelFrameUpdate += BasketGuidePriceLabelFrameUpdateHandling;
		}

		/// <summary>
		/// Places the search bar 10 points right of the basket. In Results its 170-point width
		/// shrinks by the label change plus 12, so a change of 20 gives 138.
		/// </summary>
		private void BasketGuidePriceLabelFrameUpdateHandling(CGRect newBasketGuidePriceLabelFrame){

			nfloat newPadding = this.ChangedGuidePriceLabel () + 12;

			if(state == SearchState.Results)
			    searchBarView.Frame = new CGRect(basketBarView.Frame.Left + basketBarView.Frame.Width + 10, 0, 170 - newPadding, 44);
			else
				searchBarView.Frame = new CGRect(basketBarView.Frame.Left + basketBarView.Frame.Width + 10, 0, 170, 44);
		}

		/// <summary>
		/// Marks closing so the following EditingDidEnd does not search. With no results yet, it
		/// restores the bar colour and pops. Otherwise it puts back the last searched term and
		/// returns to the results.
		/// </summary>
		void HandleCancelClicked(object sender, EventArgs e)
		{
			closing = true;
			if (!searchDataAvailable) {
				if (GaltatiaAppDelegate.Instance().IOSVersion >= 7) {
					NavigationController.NavigationBar.Translucent = false;
					NavigationController.NavigationBar.BarTintColor = DefaultNavigationBackgroundColour;
				} else {
					NavigationController.NavigationBar.SetBackgroundImage (UIImage.FromBundle ("Galtatia.UI/TitleBar/header_background.png"), UIBarMetrics.Default);
				}
				NavigationController.PopViewController (animated: true);
			} else {
				searchBarView.SearchTextField.Text = searchManagerInstance.SearchTerm ();
				searchBarView.SearchTextField.ResignFirstResponder ();
				ShowState (SearchState.Results);
			}
		}

		/// <summary>
		/// None and Predictive remove the basket and give the bar almost the full 240 points.
		/// Searching and Results put the basket at the left, centred at (15, 22), and narrow the
		/// bar after it. The guide price refreshes only for a signed-in user with a basket.
		/// </summary>
		void UpdateBarView()
		{
			if (state == SearchState.None || state == SearchState.Predictive) {
				if (GaltatiaAppDelegate.Instance().IOSVersion >= 7) {
					NavigationController.NavigationBar.Translucent = false;
					NavigationController.NavigationBar.BarTintColor = DefaultNavigationBackgroundColour;
				} else {
					NavigationController.NavigationBar.SetBackgroundImage (UIImage.FromBundle ("Galtatia.UI/TitleBar/header_background.png"), UIBarMetrics.Default);
				}
				basketBarView.RemoveFromSuperview ();
				barView.Frame = new CGRect(0, 0, 240, 44);
				searchBarView.Frame = new CGRect(0, 0, 235, 44);
				SetRightButton (cancelBarButton);
				searchBarView.UpdateState (SearchBarView.SearchBarViewState.NotSearching);

			} else if (state == SearchState.Results || state == SearchState.Searching) {
				showTitle = true;
				searchBarView.UpdateState (SearchBarView.SearchBarViewState.Searching);
				if (GaltatiaAppDelegate.Instance().IOSVersion >= 7) {
					NavigationController.NavigationBar.Translucent = false;
					NavigationController.NavigationBar.BarTintColor = DefaultNavigationBackgroundColour;
				} else {
					NavigationController.NavigationBar.SetBackgroundImage (UIImage.FromBundle ("Galtatia.UI/TitleBar/header_background.png"), UIBarMetrics.Default);
				}
				barView.AddSubview (basketBarView);
				basketBarView.Center = new CGPoint (15, 22);
				basketBarView.Alpha = 1;

				nfloat newPadding = this.ChangedGuidePriceLabel () + 5;
				if(state == SearchState.Results)
				    searchBarView.Frame = new CGRect(basketBarView.Frame.Left + basketBarView.Frame.Width + 10, 0, 170 - newPadding, 44);
				else
					searchBarView.Frame = new CGRect(basketBarView.Frame.Left + basketBarView.Frame.Width + 10, 0, 170, 44);
				
				if (groceryController.SignedIn()) {
					if (GroceryIOC.Resolve<IBasketController>().Basket() != null) {
					    UpdateBasketGuidePrice();
					}
				}

			}
		}

		/// <summary>
		/// Replaces the left container with an empty 30-point view, which drops the search bar from
		/// the navigation bar. The screen then shows the scan result title. Runs on the first scan
		/// only.
		/// </summary>
		public void ChangeLeftBarItem()
		{
			barView = new UIView(new CGRect(0, 0, 30, 44));
				barView.BackgroundColor = UIColor.Clear;
			SetLeftButton (barView);

			NSShadow shadow = new NSShadow ();
			shadow.ShadowColor = UIColor.White;
			shadow.ShadowOffset = new CGSize (0, 0);

			NavigationController.NavigationBar.TitleTextAttributes = new UIStringAttributes {
				ForegroundColor = UIColorExtensions.GaltatiaTitleTextColour (),
				Shadow = shadow,
				Font = UIFontExtensions.GaltatiaBoldFont (23)
			};

			this.Title = GroceryResources.AVOCADO_SCAN_RESULT_TITLE;
		}

		/// <summary>
		/// Dragging is allowed only once a search is running or showing results.
		/// </summary>
		public override bool ShouldAllowLHNDrag()
		{
			return state != SearchState.None && state != SearchState.Predictive;
		}

	    #endregion

		#region State

		/// <summary>
		/// Returns at once when the state is unchanged; otherwise each branch sets every view's
		/// visibility for that state. Searching hides all content while the caller shows progress.
		/// Results leaves any empty-state view in place, so ShowErrorState can follow it. The bar
		/// layout always updates last.
		/// </summary>
		void ShowState(SearchState showState)
		{
			if (state != showState) {
				state = showState;
				if (state == SearchState.None) {
					historyView.Hidden = false;
					CheckSearchHisoryViewShouldShow ();
					scanView.Hidden = false;
					searchTableView.Hidden = false;
					predictiveTableView.Hidden = true;
					productTableView.Hidden = true;
					headerView.Hidden = true;
					sortFilterView.Hidden = true;
					RemoveErrorState ();
					ShowBasket = false;
				} else if (state == SearchState.Predictive) {
					frequentSearchView.Hidden = true;
					historyView.Hidden = true;
					scanView.Hidden = true;
					searchTableView.Hidden = true;
					predictiveTableView.Hidden = false;
					productTableView.Hidden = true;
					headerView.Hidden = true;
					sortFilterView.Hidden = true;
					RemoveErrorState ();
					ShowBasket = false;
				} else if (state == SearchState.Searching) {
					historyView.Hidden = true;
					frequentSearchView.Hidden = true;
					scanView.Hidden = true;
					searchTableView.Hidden = true;
					predictiveTableView.Hidden = true;
					productTableView.Hidden = true;
					headerView.Hidden = true;
					sortFilterView.Hidden = true;
					RemoveErrorState ();
					ShowBasket = false;
				} else if (state == SearchState.Results) {
					historyView.Hidden = true;
					frequentSearchView.Hidden = true;
					scanView.Hidden = true;
					searchTableView.Hidden = true;
					predictiveTableView.Hidden = true;
					productTableView.Hidden = false;
					headerView.Hidden = true;
					sortFilterView.Hidden = false;
					ShowBasket = true;
				}
				UpdateBarView ();
			}
		}

		#endregion

		#region IPredictiveDelegate

		/// <summary>
		/// Records how many characters were typed before the suggestion replaced them: typing "ban"
		/// and picking "bananas" gives 3 and field text "Bananas". Resigning then fires
		/// EditingDidEnd, which searches the new text without overwriting these analytics values.
		/// </summary>
		public void PredictiveTermSelected(string predictiveTerm)
		{
			numberOfCharTypedByuser = searchBarView.SearchTextField.Text.Length;
			searchedUsing = "Type Ahead";
			searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase (predictiveTerm);
			searchBarView.SearchTextField.ResignFirstResponder ();
		}

		#endregion

		#region ISearchHistoryDelegate

		/// <summary>
		/// Same flow as a predictive pick, with the source recorded as "Past".
		/// </summary>
		public void HistoryTermSelected(string historyTerm)
		{
			numberOfCharTypedByuser = searchBarView.SearchTextField.Text.Length;
			searchedUsing = "Past";
			searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase (historyTerm);
			searchBarView.SearchTextField.ResignFirstResponder ();
		}

		#endregion

		#region IDelegate

		/// <summary>
		/// Stores the code as the pending term and marks it as a barcode search. The first scan
		/// also switches the screen to barcode mode. Popping the scanner makes ViewDidAppear run
		/// the search.
		/// </summary>
		public void BarcodeScanned(string barcode)
		{
            searchOnAppearTerm = barcode;
            currentSearchFromBarcode = true;
			if (!barcodeSearch) {
				barcodeSearch = true;
				ShowSearchOption (false);
                ChangeLeftBarItem();
            }
            RemoveErrorState ();

			NavigationController.PopViewController(true);
		}

		/// <summary>
		/// Scanning is never refused.
		/// </summary>
		public bool ShouldScan()
		{
			return true;
		}

		#endregion
        		
		#region ShowErrorState

		/// <summary>
		/// Builds the empty-state view only when none exists, centred vertically: on a 568-point
		/// view it sits at y = 199 and is 170 points tall.
		/// </summary>
		protected override void ShowErrorState()
		{
		    if (emptyStateView == null)
		    {
				searchTableView.Hidden = true;
				predictiveTableView.Hidden = true;
				productTableView.Hidden = true;
				sortFilterView.Hidden = true;

				var productsUnavailableFrame = new CGRect(0, View.Frame.Height / 2 - 85, 320, 170);
				emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", View) as EmptyStateView;
				emptyStateView.Initialise(UIImage.FromBundle (ShopEmptyImagePath), Grocery.Resources.GroceryResources.No_Products_Found_Message, null, false, productsUnavailableFrame);
				View.AddSubview(emptyStateView);
		    }
		}

        /// <summary>
        /// Clearing the reference lets the next ShowErrorState create a fresh view.
        /// </summary>
        protected override void RemoveErrorState()
        {
            if (emptyStateView != null)
            {
                emptyStateView.RemoveFromSuperview();
                emptyStateView = null;
            }
		}

		/// <summary>
		/// The frequent-search section shows only when the history view is visible and there is at
		/// least one history item.
		/// </summary>
		private void CheckSearchHisoryViewShouldShow()
		{
			var searchHistoryController = GroceryIOC.Resolve<ISearchHistoryController>();
			if (historyView.Hidden == true || searchHistoryController.SearchHistoryItems() == null || searchHistoryController.SearchHistoryItems().Count<SearchHistoryItem>() < 1) {
				frequentSearchView.Hidden = true;
			} else {
				frequentSearchView.Hidden = false;
			}
		}

		#endregion


		/// <summary>
		/// Has no body; history is cleared through ClearHistoryConfirmation.
		/// </summary>
		public void ClearHistory()
		{
			
		}

		#region Outlets

		/// <summary>
		/// Nib outlets; ReleaseDesignerOutlets disposes all of them.
		/// </summary>
		[Outlet]
		UIKit.UIButton clearHistoryButton { get; set; }

		[Outlet]
		UIKit.UIView frequentSearchView { get; set; }

		[Outlet]
		UIKit.UIView headerView { get; set; }

		[Outlet]
		UIKit.UILabel historyHeaderLabel { get; set; }

		[Outlet]
		UIKit.UIView historyView { get; set; }

		[Outlet]
		UIKit.UITableView predictiveTableView { get; set; }

		[Outlet]
		UIKit.UILabel resultsLabel { get; set; }

		[Outlet]
		UIKit.UIImageView scanBackgroundImageView { get; set; }

		[Outlet]
		UIKit.UIButton scanButton { get; set; }

		[Outlet]
		UIKit.UIImageView scanButtonBackgroundImage { get; set; }

		[Outlet]
		UIKit.UIView scanView { get; set; }

		[Outlet]
		UIKit.UITableView searchTableView { get; set; }

		/// <summary>
		/// Disposes and nulls each outlet that is set, so a second call does nothing. Dispose calls
		/// it after the table sources have been detached.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (scanButtonBackgroundImage != null) {
				scanButtonBackgroundImage.Dispose ();
				scanButtonBackgroundImage = null;
			}

			if (headerView != null) {
				headerView.Dispose ();
				headerView = null;
			}

			if (historyHeaderLabel != null) {
				historyHeaderLabel.Dispose ();
				historyHeaderLabel = null;
			}

			if (historyView != null) {
				historyView.Dispose ();
				historyView = null;
			}

			if (predictiveTableView != null) {
				predictiveTableView.Dispose ();
				predictiveTableView = null;
			}

			if (resultsLabel != null) {
				resultsLabel.Dispose ();
				resultsLabel = null;
			}

			if (scanBackgroundImageView != null) {
				scanBackgroundImageView.Dispose ();
				scanBackgroundImageView = null;
			}

			if (scanButton != null) {
				scanButton.Dispose ();
				scanButton = null;
			}

			if (scanView != null) {
				scanView.Dispose ();
				scanView = null;
			}

			if (searchTableView != null) {
				searchTableView.Dispose ();
				searchTableView = null;
			}

			if (clearHistoryButton != null) {
				clearHistoryButton.Dispose ();
				clearHistoryButton = null;
			}

			if (frequentSearchView != null) {
				frequentSearchView.Dispose ();
				frequentSearchView = null;
			}
		}

		#endregion
	}
}
