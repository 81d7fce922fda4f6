/*
 * Collects app analytics and sends them through the shared ADMS measurement object. Most public
 * Track methods follow the same order. ClearADMSProperties wipes the previous hit's variables,
 * then the method sets Events, Products and numbered eVars and props, and finally
 * AddStandardProperties adds page, user, device, time and amend-mode values and calls Track to
 * send the hit. Fields carry state from one hit to the next: the current and previous page name,
 * the department/category/subcategory breadcrumb, search details that later basket actions reuse,
 * the pending amend operation and order number, the active filter list and the MVT string.
 * ConfigureAppMeasurement must run before the first hit so that the report suite, tracking server
 * and currency are set.
 */
using System;
using System.Collections.Generic;
using NorleVio.Grocery;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;
using Foundation;
using System.Globalization;
using UIKit;
using NorleVio.Core.Logger;
using CoreTelephony;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	/// <summary>
	/// Used as a process-wide singleton through Instance(). The constructor is protected, so other
	/// code cannot create a second copy except through a subclass.
	/// </summary>
	public class AnalyticsManager : IAnalyticsController
	{
        /// <summary>
        /// Resolved once in the constructor. AddStandardProperties asks it for the signed-in state,
        /// the user id and amend mode on every hit.
        /// </summary>
        protected IGroceryController groceryController;

        /// <summary>
        /// Host passed together with the report suite id when measurement is configured.
        /// </summary>
        protected const string KTRACKING_SERVER = "metrics.shop.example";

		private const string KCURRENCY_CODE = "GBP";
        private const string kShowProducts = "Show products";
        /// <summary>
        /// Filled lazily by Instance(). Because it is protected, a subclass may assign it before
        /// the first Instance() call, and Instance() then returns that object.
        /// </summary>
        protected static AnalyticsManager _instance;

        protected ADMS.ADMS_Measurement ADMSMeasurer;
		protected string appName = string.Empty;
        protected string prop10AppName = string.Empty;
        /// <summary>
        /// Holds the full page name with its " - Groceries iPad" or " - Groceries App" suffix. It
        /// is sent as AppState and eVar14 on every hit unless a swipe/tap name overrides it.
        /// </summary>
        protected string pageName = string.Empty;
        /// <summary>
        /// The page name that was current before the last page change. AddStandardProperties sends
        /// it as eVar15 only when it differs from pageName.
        /// </summary>
        protected string previousPageName = string.Empty;
        /// <summary>
        /// Page name without its device suffix, saved by KeepPreviousPageName so that
        /// TrackBasketPreviousPageName can track it again later.
        /// </summary>
        private string basketPreviousPageName = string.Empty;
        /// <summary>
        /// One-shot page name. AddStandardProperties uses it for a single hit instead of pageName
        /// and then empties it.
        /// </summary>
        protected string specialPageNameInCaseOfSwipeOrTap = string.Empty;
        protected string department = string.Empty;
        protected string category = string.Empty;
        protected string subCategory = string.Empty;
        /// <summary>
        /// Sent as prop4 through getPageTypeNameBasedOnPageType. Only the department, category,
        /// subcategory and product trackers change it, so the value carries over into every later
        /// hit.
        /// </summary>
        protected PageType currentPageType = PageType.PageTypeNil;

        private AmendOpertionType amendOpType = AmendOpertionType.AmendOperationNone;
        /// <summary>
        /// Makes the first basket change after start-up add "scopen" to its events. Nothing in this
        /// class sets it back to true.
        /// </summary>
        private bool isChanegBasketFirstTime = true;
        /// <summary>
        /// When false, the next ClearADMSProperties keeps department, category and subcategory.
        /// ClearADMSProperties then sets it back to true, so the breadcrumb survives exactly one
        /// clear.
        /// </summary>
        private bool clearShopJourneyData = true;
        /// <summary>
        /// Product string built by CreateBasketProductList. It is sent as Products by the
        /// empty-basket and amend-save hits and emptied afterwards.
        /// </summary>
        private string basketItemsListString;
        private string orderNumber;
        /// <summary>
        /// Saved by TrackSearchPage and resent as eVar36 and eVar40 when a basket action happens on
        /// the "Search results" page.
        /// </summary>
        private string charCount;
        private string searchType;
        private string searchTerm;
        /// <summary>
        /// Filter options that are currently switched on, in the order they were added.
        /// TrackFilterAttributeOptions toggles entries and the Generate methods join them.
        /// </summary>
        private List<string> filterOptionsList = new List<string>();

        protected string hardwareName = null;

        private string skipFavouritesHub = string.Empty;
        private string basketBuilder = string.Empty;
        protected string mVTString = string.Empty;
        protected string storeLocationId = string.Empty;
        private string contextCardText = string.Empty;

        #region Initialization
        protected AnalyticsManager() 
		{
            // The grocery controller must already be registered with GroceryIOC, because the first
            // Instance() call resolves it here.
            groceryController = GroceryIOC.Resolve<IGroceryController>();
			ADMSMeasurer = ADMS.ADMS_Measurement.SharedInstance();
            // Builds the hardware string once, so every hit reports the same device model and OS
            // version.
            CreateHardwareNameAndVersion();
		}
        #endregion

        #region Class methods

		/// <summary>
		/// Returns singleton.
		/// </summary>
		public static AnalyticsManager Instance()
		{
			// The first call creates the instance and every later call returns the same one.
			if (_instance == null) _instance = new AnalyticsManager();
			return _instance;
		}

        private void CreateHardwareNameAndVersion()
        {
            IOSDeviceHardware.IOSHardware deviceName = IOSDeviceHardware.Version;
            // Joins the device model with the OS version, in the form "<model> v<system version>".
            // It is sent as eVar56 and copied into prop23.
            hardwareName = deviceName.ToString() + " v" + UIDevice.CurrentDevice.SystemVersion;
        }

        public string VisitorId()
		{
			// Returns whatever VisitorID the measurer currently holds. ConfigureAppMeasurement and
			// every AddStandardProperties call refresh that value.
			return ADMSMeasurer.VisitorID;
		}

        public void SetStoreLocationId(string storeLocationId)
        {
            // Null and empty input are both stored as an empty string, so the field is never null.
            if (string.IsNullOrEmpty(storeLocationId))
            {
                this.storeLocationId = string.Empty;
            }
            else
            {
                this.storeLocationId = storeLocationId;
            }
        }

        public string HardwareNameAndVersion()
        {
            return hardwareName;
        }

		/// <summary>
		/// Configures the app measurement.
		/// </summary>
		/// 
		/// <param name="OmnitureApplicationName">Omniture application name.</param>
		/// <param name="OmnitureProp10Name">Omniture prop10 name.</param>
		/// 
		public virtual void ConfigureAppMeasurement(string OmnitureApplicationName, string OmnitureProp10Name)
		{
            // Kept for AddStandardProperties, which sends it as both eVar9 and prop10 on every
            // hit.
            this.prop10AppName = OmnitureProp10Name;

            // The report suite id comes from the application strings under the analytics key. It
            // is paired with the fixed tracking server.
            ADMSMeasurer.ConfigureMeasurementWithReportSuiteIDs(GroceryIOC.Resolve<IAppOptions>().GetApplicationString(ApplicationString.AnalysticsKey), KTRACKING_SERVER);
			ADMSMeasurer.CurrencyCode = KCURRENCY_CODE;
            ADMSMeasurer.ssl = true;
            ADMSMeasurer.DebugLogging = false;
            // Takes the visitor id from the app delegate. AddStandardProperties repeats this
            // before every hit.
            ADMSMeasurer.VisitorID = AppDelegate.Instance().VerifyExpiryAndSendUVI();
            // Only lifecycle auto-tracking is switched on. Page and action hits are sent only by
            // the Track* methods in this class.
            ADMSMeasurer.SetAutoTrackingOptions(ADMS.ADMS_AutoTrackOptions.Lifecycle);
		}

		protected virtual string CurrencyCode()
		{
			return KCURRENCY_CODE;
		}

        public void KeepPreviousPageName()
        {
            // Strips the device suffix that TrackPageName added. TrackBasketPreviousPageName can
            // then pass the bare name back to TrackPageName, which adds the suffix again without
            // doubling it.
            if (!string.IsNullOrEmpty(pageName))
            {
                if (iOSUtils.IsiPad)
                {
                    basketPreviousPageName = pageName.Replace(" - Groceries iPad", string.Empty);
                }
                else
                {
                    basketPreviousPageName = pageName.Replace(" - Groceries App", string.Empty);
                }
            }
        }

        /// <summary>
        /// Sets pageName without sending a hit and without moving the old name into
        /// previousPageName. A null name leaves the current value unchanged.
        /// </summary>
        public void SetPageName(string name)
        {
            if (null != name)
            {
                //When showing a popup, the UI code does not- and should not know what page they are on. So we set the page name for the popup.
                pageName = name;
            }
        }

        public void TrackBasketPreviousPageName()
        {
            // Does nothing until KeepPreviousPageName has stored a non-empty name.
            if (!string.IsNullOrEmpty(basketPreviousPageName))
            {
                TrackPageName(basketPreviousPageName);
            }
        }

        public void SetDepartmentAndCategory(string department, string category)
        {
            this.department = department;
            this.category = category;
            clearShopJourneyData = false;
        }

        /// <summary>
        /// Empty or null names are ignored, with no clear and no hit. Otherwise the old page
        /// becomes previousPageName and the new name gets the device suffix. For example, "Basket"
        /// becomes "Basket - Groceries App" on iPhone.
        /// </summary>
        public void TrackPageName(string pageName, bool justchecking = false)
        {
            if (!string.IsNullOrEmpty(pageName))
            {
                // Clears the previous hit's variables first. Because clearShopJourneyData is then
                // forced true, a breadcrumb kept by SetDepartmentAndCategory survives only this
                // one hit.
                ClearADMSProperties();
                clearShopJourneyData = true;
                previousPageName = this.pageName;

                string events = string.Empty;
                if (iOSUtils.IsiPad)
                {
                    this.pageName = pageName + " - Groceries iPad";
                    // The justchecking variant applies only on iPad. It adds scView and sends
                    // unavailable and missed-promotion items as Products, so events become
                    // "scView,event10".
                    if (justchecking)
                    {
                        events = "scView,";
                        ADMSMeasurer.Products = GetJustCheckingProducts();
                    }
                }
                else
                {
                    this.pageName = pageName + " - Groceries App";
                }
                ADMSMeasurer.Events = events + "event10";
                AddStandardProperties();
            }
        }

        /// <summary>
        /// Works like TrackPageName, but also saves charCount and searchType. TrackBasketAction
        /// resends them when a basket change happens on the "Search results" page.
        /// </summary>
        public void TrackSearchPage(string pageName, string charCount, string searchType)
        {
            if (!string.IsNullOrEmpty(pageName))
            {
                this.charCount = charCount;
                this.searchType = searchType;

                ClearADMSProperties();
                clearShopJourneyData = true;
                previousPageName = this.pageName;

                string events = string.Empty;
                if (iOSUtils.IsiPad)
                {
                    this.pageName = pageName + " - Groceries iPad";
                }
                else
                {
                    this.pageName = pageName + " - Groceries App";
                }
                ADMSMeasurer.Events = events + "event10";
                ADMSMeasurer.SetEventVar(36, charCount);
                ADMSMeasurer.SetEventVar(40, searchType);

                AddStandardProperties();
            }
        }

		/// <summary>
		/// Tracks the product details.
		/// </summary>
        public void TrackProductDetails(string productId, bool shownFromBasket = false)
        {
            ClearADMSProperties();
            
            // previousPageName only moves forward when there is a current page name to move.
            if(!string.IsNullOrEmpty(pageName))
            {
                previousPageName = pageName;
            }
            if (iOSUtils.IsiPad)
            {
                pageName = "Product details - Groceries iPad";
                // On iPad, opening a product from the basket is reported as a click event with
                // eVar45 instead of a product view.
                if (shownFromBasket)
                {
                    ADMSMeasurer.Events = "event45";
                    ADMSMeasurer.SetEventVar(45, "Basket PDP Click");
                }
                else
                {
                    ADMSMeasurer.Events = "prodView, event10";
                }
            }
            else
            {
                pageName = "Product details - Groceries App";
                ADMSMeasurer.Events = "prodView, event3, event10";
            }
            // These set eVar48 and eVar1 explicitly to empty strings after ClearVars has run.
            ADMSMeasurer.SetEventVar(48, "");
            ADMSMeasurer.SetEventVar(1, "");
            // Products entry in the ";id;;;" form: an empty category, then the id, and no
            // quantity, price or events. For example, id "123" gives ";123;;;".
            ADMSMeasurer.Products = ";" + productId + ";;;";
            currentPageType = PageType.PageTypeProduct;
            AddStandardProperties();
		}

		/// <summary>
		/// Tracks the department.
		/// </summary>
		/// 
		/// <param name="department">Department.</param>
		/// 
		public void TrackDepartment(string department)
		{
			// Starts a new breadcrumb: category and subcategory are emptied so that prop4 shows
			// only the department. No ClearADMSProperties call runs first.
			this.department = department;
			this.category = string.Empty;
            this.subCategory = string.Empty;
            this.currentPageType = PageType.PageTypeDepartment;
            AddStandardProperties();
		}

		/// <summary>
		/// Tracks the category.
		/// </summary>
		/// 
		/// <param name="category">Category.</param>
		/// 
        public void TrackCategory(string category)
		{
            // Keeps the department and replaces the category below it. It does not call
            // ClearADMSProperties before sending.
            this.category = category;
			this.subCategory = string.Empty;
            this.currentPageType = PageType.PageTypeAisle;
            AddStandardProperties();
		}

		/// <summary>
		/// Tracks the subcategory.
		/// </summary>
		/// 
		/// <param name="subcategory">Subcategory.</param>
		/// 
		public void TrackSubcategory(string subcategory)
		{
            // Adds the deepest breadcrumb level to the existing department and category, then
            // sends the hit.
            this.subCategory = subcategory;
            this.currentPageType = PageType.PageTypeShelf;
			AddStandardProperties();
		}

        /// <summary>
        /// Reports a swipe or tap through the one-shot specialPageNameInCaseOfSwipeOrTap, so
        /// pageName and previousPageName stay untouched. On iPad outside the basket the events are
        /// "event45,event10", in the basket view they are "scView,event10", and on iPhone they are
        /// just "event10".
        /// </summary>
        public void TrackSwipeOrTapOfScreenName(string TrackSwipeOrTapOfScreenName, string InvokeActiontype, bool basketView = false)
        {
            ClearADMSProperties();
            string events = string.Empty;
            if (iOSUtils.IsiPad)
            {
                specialPageNameInCaseOfSwipeOrTap = TrackSwipeOrTapOfScreenName + " - Groceries iPad";
                if (basketView)
                {
                    events = "scView,";
                }
                else
                {
                    ADMSMeasurer.SetEventVar(45, "LHN - Drawer");
                    events += "event45,";
                }
            }
            else
            {
                specialPageNameInCaseOfSwipeOrTap = TrackSwipeOrTapOfScreenName + " - Groceries App";
            }
            events += "event10";
            ADMSMeasurer.Events = events;
            // prop19 carries the caller's action type string.
            ADMSMeasurer.SetProp(19, InvokeActiontype);
            AddStandardProperties();
        }

		/// <summary>
		/// Tracks the registration.
		/// </summary>
		public void TrackSucsessfulRegistration()
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event6";
            AddStandardProperties();
		}

        public void TrackSuccessfulSignIn()
        {
            ClearADMSProperties();
            ADMSMeasurer.Events = "event4, event10";
            AddStandardProperties();
        }

		/// <summary>
		/// Tracks the basket view.
		/// </summary>
		/// 
		/// <param name="basketViewType">Basket view type.</param>
		/// 
		public void TrackBasketView(BasketViewType basketViewType)
		{
            ClearADMSProperties();
            // Any value other than GridView is reported as the list view.
            if (basketViewType == BasketViewType.GridView)
			{
                ADMSMeasurer.SetProp(19, "Grid View");
                ADMSMeasurer.SetProp(42, "Basket Grid View");
			}

            else
			{
                ADMSMeasurer.SetProp(19, "List View");
                ADMSMeasurer.SetProp(42, "List Grid View");
			}

            ADMSMeasurer.Events = "event10, scView";
            AddStandardProperties();
		}

		/// <summary>
		/// Tracks a basket action.
		/// </summary>
        public virtual void TrackBasketAction(string productId, string productPosition, string actionType, string byType, string inBasketUpdatePosition = "")
        {			
            // Turns the caller's zero-based position into a one-based one: "0" becomes "1".
            // Convert.ToInt32 returns 0 for null, which gives "1", and throws FormatException for
            // text that is not a number.
            int posVal = Convert.ToInt32(productPosition);
            posVal++;
            productPosition = posVal.ToString();
			// This method does not call ClearADMSProperties. Variables left from the previous hit
			// and the current breadcrumb stay set, and the values below are written on top of
			// them.
			ADMSMeasurer.Products = ";" + productId + ";;;";
            string events = string.Empty;

            // Only the first basket change after start-up prefixes "scopen,". Later calls start
            // directly with actionType.
            if(isChanegBasketFirstTime)
            {
                events = "scopen,";
                isChanegBasketFirstTime = false;
            }
            events += actionType;

            string replaceString = string.Empty;
            // The device suffix is stripped so that the bare page name can be compared with
            // "Product details", "Search" and "Search results".
            if (iOSUtils.IsiPad)
            {
                replaceString = pageName.Replace(" - Groceries iPad", string.Empty);
                if(actionType == "scAdd")
                {
                    events += ",event66";
                }
            }
            else
            {
                replaceString = pageName.Replace(" - Groceries App", string.Empty);
            }

            string productDetails = "PLP - ";
            // Outside the product page, eVar61 becomes "PLP - <page>". On iPhone ",event66" is
            // added, or ",event55" when the page is "Search". For example, iPhone on "Search -
            // Groceries App" with "scAdd" on the first call gives events "scopen,scAdd,event55".
            if (replaceString != "Product details")
            {
                if (!iOSUtils.IsiPad)
                {
                    string event66 = ",event66";
                    if (replaceString == "Search")
                        event66 = ",event55";
                    events += event66;
                }
                productDetails += replaceString;
            }
            else
            {
                // On the product page eVar61 is "PDP", and eVar15 carries the page the user came
                // from.
                productDetails = "PDP";
                ADMSMeasurer.SetEventVar(15, previousPageName);
            }

            // A non-empty inBasketUpdatePosition replaces the computed eVar61 value, whichever
            // page branch ran.
            if(!string.IsNullOrEmpty(inBasketUpdatePosition))
            {
                productDetails = inBasketUpdatePosition;
            }

            // On the search results page the saved search details are resent and ",event55" is
            // added. On iPhone this comes after the ",event66" from the branch above.
            if (replaceString == "Search results")
            {
                ADMSMeasurer.SetEventVar(36, charCount);
                ADMSMeasurer.SetEventVar(40, searchType);
                ADMSMeasurer.SetEventVar(1, searchTerm);
                events += ",event55";
            }

			ADMSMeasurer.SetProp(29, byType);
            ADMSMeasurer.Events = events;
            ADMSMeasurer.SetEventVar(61, productDetails);
            ADMSMeasurer.SetEventVar(38, productPosition);
            AddStandardProperties();
		}

		/// <summary>
		/// Tracks the empty basket.
		/// </summary>
		public void TrackEmptyBasket()
		{
            // The basket snapshot is built before the hit is sent. It goes out as Products and is
            // then emptied, so a later hit cannot reuse it.
            CreateBasketProductList();
            ClearADMSProperties();
            
            ADMSMeasurer.Events = "scRemove, event9";
            ADMSMeasurer.Products = basketItemsListString;
            AddStandardProperties();
            basketItemsListString = string.Empty;
		}

		/// <summary>
		/// Tracks the basket add.
		/// </summary>
        public void TrackBasketAdd(string basketAddPosition)
		{
            ClearADMSProperties();

            ADMSMeasurer.Events = "scAdd, event66";
            ADMSMeasurer.SetEventVar(61, string.Format("Home - {0}", basketAddPosition));
			
            AddStandardProperties();
		}

        public void TrackBasketAddFromPLP(string basketAddPosition, string searchTerm = null)
        {
            ClearADMSProperties();

            // The search term is sent as eVar1 only when one is given. An empty string still
            // counts as given.
            this.ADMSMeasurer.Events = "scAdd, event10, event66";
            if (searchTerm != null)
            {
                ADMSMeasurer.SetEventVar(1, searchTerm);
            }
            ADMSMeasurer.SetEventVar(61, string.Format("PLP - {0}", basketAddPosition));
            AddStandardProperties();
        }

		/// <summary>
		/// Tracks the surcharge message.
		/// </summary>
		public void TrackSurchargeMessage()
		{
            ClearADMSProperties();
			ADMSMeasurer.SetEventVar(33, "Surcharged");
			AddStandardProperties();
		}

        public void CheckoutWithTotalBasketValueLessThanTwentyFive()
        {
            ClearADMSProperties();
            ADMSMeasurer.Events = "event59";
            AddStandardProperties();
        }

		/// <summary>
		/// Tracks the search result.
		/// </summary>
        public virtual void TrackSearchResult(string searchTerm, string charCount, string searchType)
		{
            // Stores the search term so that a later basket action on the results page can resend
            // it as eVar1.
            this.searchTerm = searchTerm;
			ClearADMSProperties();
            string events = "event1,event10";
            ADMSMeasurer.Events = events;
            ADMSMeasurer.SetEventVar(1, searchTerm);
			ADMSMeasurer.SetEventVar(36, charCount);
			ADMSMeasurer.SetEventVar(40, searchType);
			AddStandardProperties();
		}

        public virtual void TrackSearchTerm(string searchTerm)
        {
            // Also stores the term. The hit itself is a click event, with "Search" in eVar45.
            this.searchTerm = searchTerm;
            ClearADMSProperties();
            ADMSMeasurer.SetEventVar(1, searchTerm);
            ADMSMeasurer.SetEventVar(45, "Search");
            ADMSMeasurer.Events = "event45";
            AddStandardProperties();
        }

		/// <summary>
		/// Tracks the no search result.
		/// </summary>
        public virtual void TrackNoSearchResult(string searchTerm, string charCount, string searchType)
		{					
			ClearADMSProperties();
            string events = "event2,event10";
            ADMSMeasurer.Events = events;
            ADMSMeasurer.SetEventVar(1, searchTerm);
			ADMSMeasurer.SetEventVar(36, charCount);
			ADMSMeasurer.SetEventVar(40, searchType);
			AddStandardProperties();
		}

		/// <summary>
		/// Tracks the error.
		/// </summary>
		/// 
		/// <param name="error">Error.</param>
		/// 
        public void TrackError(string error)
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event41";
            ADMSMeasurer.SetEventVar(48, error);
            AddStandardProperties();
		}

		/// <summary>
		/// Tracks the slotbooked.
		/// </summary>
		/// 
		/// <param name="slotTypeID">Slot type I.</param>
        public void TrackSlotbooked(string slotTypeID = "HomeDelivery")
		{
			
			// Sends nothing unless the chosen slot reports a delivery slot as available.
			ChosenSlotEntity chosenSlot =   GroceryIOC.Resolve<ISlotController>().ChosenSlotDetails();               
			if (chosenSlot.IsDeliverySlotAvailable)
			{
				ClearADMSProperties();
                var events = string.Empty;
                // On iPad the events start with "event10,". In amend mode ", event56" is appended
                // to whatever the string holds at that point.
                if (iOSUtils.IsiPad)
                    events = "event10,";

                if (this.groceryController.IsInAmendOrderMode())
                {
                    events += ", event56";
                }
                ADMSMeasurer.Events = events;
                ADMSMeasurer.SetProp(21, "Customer details");

				// Start and end times are formatted with the en-US culture to the pattern
				// yyyyMMdd-HH:mm-HH:mm, for example a 09:00 to 10:00 slot gives
				// "<yyyyMMdd>-09:00-10:00". Both times are read with .Value, which throws
				// InvalidOperationException if either one is null.
				string dateTime = chosenSlot.SlotStartTime.Value.ToString("yyyyMMdd-HH:mm-", CultureInfo.CreateSpecificCulture("en-US")) + chosenSlot.SlotEndTime.Value.ToString("HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                ADMSMeasurer.SetEventVar(6, dateTime);

                // Home delivery slots report the caller's slotTypeID, which defaults to
                // "HomeDelivery". Every other slot type reports "clickandcollect".
                if (chosenSlot.SlotType == SlotType.HomeDelivery)
                {
					ADMSMeasurer.SetEventVar(69, slotTypeID);
				}
				else
				{
					ADMSMeasurer.SetEventVar(69,"clickandcollect");
				}
	            AddStandardProperties();			
			}            
		}

		/// <summary>
		/// Sets the amend opertion type and order number.
		/// </summary>
		/// 
		/// <param name="amendOperationType">Amend operation type.</param>
		/// <param name="orderNumber">Order number.</param>
		/// 
		public void SetAmendOpertionTypeAndOrderNumber(AmendOpertionType amendOperationType, string orderNumber)
		{			
			// Only stores state for TrackAmendRelatedOpertions. An AmendSave also snapshots the
			// basket right away.
			amendOpType = amendOperationType;
			this.orderNumber = orderNumber;
            if (amendOpType == AmendOpertionType.AmendSave)
			{
                CreateBasketProductList();
			}
		}

		/// <summary>
		/// Sets the type of the amend opertion.
		/// </summary>
		/// 
		/// <param name="amendOperationType">Amend operation type.</param>
        public void SetAmendOpertionType(AmendOpertionType amendOperationType)
		{
			// Like SetAmendOpertionTypeAndOrderNumber, but keeps whatever order number is already
			// stored.
			amendOpType = amendOperationType;
            if (amendOpType == AmendOpertionType.AmendSave)
			{
                CreateBasketProductList();
			}
		}

		/// <summary>
		/// Tracks the amend relatedopertions.
		/// </summary>
		public void TrackAmendRelatedOpertions()
		{					
            // Does nothing unless both an amend operation and a non-empty order number are
            // pending. AmendCancel, AmendMakeChange and AmendSave each send their own hit.
            if ((amendOpType != AmendOpertionType.AmendOperationNone) && (string.IsNullOrEmpty(orderNumber) == false))
			{
                if (amendOpType == AmendOpertionType.AmendCancel)
					TrackCancelAmendOrder();
                else if (amendOpType == AmendOpertionType.AmendMakeChange)
					TrackOrderBeingAmendedWithOrderNumber();
                else if (amendOpType == AmendOpertionType.AmendSave)
					TrackAmendOrderBeingSavedWithOrderNumber();

                // The order number is kept after a make-change hit, so that a later save or cancel
                // of the same amendment can still report it as eVar10. After any other operation
                // it is emptied.
                if(amendOpType != AmendOpertionType.AmendMakeChange)
					orderNumber = string.Empty;				
                
                // The operation and the basket snapshot are reset, so the same amend event cannot
                // be sent twice.
                amendOpType = AmendOpertionType.AmendOperationNone;
				basketItemsListString = string.Empty;
			}
		}

        public void TrackOrderBeingAmendedWithOrderNumber()
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event10";

			ADMSMeasurer.SetEventVar(10, orderNumber);
            AddStandardProperties();
		}

        public void TrackCancelAmendOrder()
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event44";
			ADMSMeasurer.SetEventVar(10, orderNumber);
			AddStandardProperties();
		}

        public void TrackAmendOrderBeingSavedWithOrderNumber()
		{
            // Rebuilds the basket snapshot at send time, so Products reflects the basket as it is
            // now, not as it was when the operation was set.
            CreateBasketProductList();
            ClearADMSProperties();

			ADMSMeasurer.Events = "event58";
			ADMSMeasurer.SetEventVar(10, orderNumber);

			ADMSMeasurer.Products = basketItemsListString;
            // Passing true makes the hit report amend mode ("Amend" in eVar41 and prop34) even if
            // the grocery controller no longer reports amend mode.
            AddStandardProperties(true);
		}
		
		/// <summary>
		/// Tracks the cancel order.
		/// </summary>
		/// 
		/// <param name="orderNumber">Order number.</param>
		/// 
        public void TrackCancelOrder(string orderNumber)
		{
			ClearADMSProperties();
			ADMSMeasurer.Events = "event44";
			ADMSMeasurer.SetEventVar(10, orderNumber);
			AddStandardProperties();
		}

		/// <summary>
		/// Tracks the add club card.
		/// </summary>
		/// 
		/// <param name="scanned">If set to <c>true</c> scanned.</param>
		/// 
		public void TrackAddClubCard(bool scanned)
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event42";
            ADMSMeasurer.SetProp(21, "Customer details");
			// eVar40 records how the card number was entered: "Scan" for a scanned card, otherwise
			// "Text".
			ADMSMeasurer.SetEventVar(40, scanned ? "Scan" : "Text");
            AddStandardProperties();
		}

		/// <summary>
		/// Tracks the remove club card.
		/// </summary>
		public void TrackRemoveClubCard()
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event43";
            ADMSMeasurer.SetProp(21, "Customer details");
			AddStandardProperties();
		}

		/// <summary>
		/// Tracks the sign up with sign up type.
		/// </summary>
		/// 
		/// <param name="signUpType">Sign up type.</param>
		/// 
		public void TrackSignUpWithSignUpType(string signUpType)
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event6";
			ADMSMeasurer.SetEventVar(12, signUpType);
			AddStandardProperties();
		}

        public void TrackAnonymousAdd()
		{
            ClearADMSProperties();
			ADMSMeasurer.Events = "event17";
			AddStandardProperties();
		}

        public void TrackHomePageClick(string homePageSubModule)
        {
            ClearADMSProperties();
            ADMSMeasurer.SetEventVar(45, homePageSubModule);
            ADMSMeasurer.Events = "event45";
            AddStandardProperties();
        }

        public void TrackShopAllClick()
        {
            ClearADMSProperties();
            ADMSMeasurer.SetEventVar(45, "Shop all groceries");
            ADMSMeasurer.Events = "event45";
            AddStandardProperties();
        }

        public void TrackTapOnPageFromLHN(string aPageName)
        {
            ClearADMSProperties();
            ADMSMeasurer.SetEventVar(45, aPageName);
            ADMSMeasurer.Events = "event45";
            AddStandardProperties();
        }

        public void TrackTapOnPageFromLHNWithExternalLink(string aPageName, string externalLink)
        {
            ClearADMSProperties();
            ADMSMeasurer.SetEventVar(45, aPageName);
            ADMSMeasurer.SetEventVar(49, externalLink);
            ADMSMeasurer.Events = "event45";
            AddStandardProperties();
        }

        public void TrackTapOnSeasonalFromDashboard()
        {
            ClearADMSProperties();
            ADMSMeasurer.SetEventVar(45, "Seasonal Buylists");
            ADMSMeasurer.Events = "event45";
            AddStandardProperties();
        }

        public void TrackTapOnRealFoodFromDashboard(string externalLink)
        {
            ClearADMSProperties();
            ADMSMeasurer.SetEventVar(45, "Recipes");
            ADMSMeasurer.SetEventVar(49, externalLink);
            ADMSMeasurer.Events = "event45";
            AddStandardProperties();
        }

        /// <summary>
        /// Empty body: calling it sends no hit.
        /// </summary>
        public void TrackTapLHNFromHomePage()
        {          
        }

#region Filter and Sort By
        /// <summary>
        /// Joins the active filter options with ":". For example, ["Organic","Vegan"] gives
        /// "Organic:Vegan", and an empty list gives an empty string.
        /// </summary>
        private string GenerateFilterValueFromList()
        {
            string filterValue = string.Empty;
            for (int i = 0; i < filterOptionsList.Count; i++)
            {
                string tempStr = filterOptionsList[i];
                if (i == 0)
                {
                    filterValue = tempStr;
                }
                else
                {
                    filterValue = filterValue + ":" + tempStr;
                }
            }
            return filterValue;
        }

        /// <summary>
        /// Repeats the constant attribute once per active option, so the result lines up position
        /// by position with GenerateFilterValueFromList. Two options give "Show products:Show
        /// products".
        /// </summary>
        private string GenerateFilterAttribute()
        {
            string filterAttribute = string.Empty;
            for (int i = 0; i < filterOptionsList.Count; i++)
            {
                if (i == 0)
                {
                    filterAttribute = kShowProducts;
                }
                else
                {
                    filterAttribute = filterAttribute + ":" + kShowProducts;
                }
            }
            return filterAttribute;
        }

        /// <summary>
        /// Toggles the option. An option already in the list is removed and sent as a remove event,
        /// and a new one is added and sent as an add event. Each time the joined strings describe
        /// the list after the change.
        /// </summary>
        public void TrackFilterAttributeOptions(string filterOption)
        {
            if (filterOptionsList.IndexOf(filterOption) > -1)
            {
                filterOptionsList.Remove(filterOption);
                TrackFilterRemoveEvent(kShowProducts, filterOption, GenerateFilterAttribute(), GenerateFilterValueFromList());
            }
            else
            {
                filterOptionsList.Add(filterOption);
                TrackFilterAddEvent(kShowProducts, filterOption, GenerateFilterAttribute(), GenerateFilterValueFromList());
            }
        }

        public void TrackClearAllFilters()
        {
            // The list is cleared before the strings are built, so the remove event carries an
            // empty value and empty joined attribute and value strings.
            ClearFilterOptions();
            TrackFilterRemoveEvent(kShowProducts, string.Empty, GenerateFilterAttribute(), GenerateFilterValueFromList());
        }

        public void ClearFilterOptions()
        {
            filterOptionsList.Clear();
        }

        public void TrackFilterApplied(string filterValue)
        {
            ClearADMSProperties();
            ADMSMeasurer.Events = "event72";
            ADMSMeasurer.SetEventVar(70, filterValue);
            AddStandardProperties();
        }

        public void TrackFilterAddEvent(string lastFilterAttribute, string lastFilterValue, string filterAttribute, string filterValue)
        {
            ClearADMSProperties();
            ADMSMeasurer.Events = "event72";
            // iPad sends only the changed value in eVar70. iPhone sends the attribute, the value
            // and both joined lists in eVar70 to eVar73.
            if (iOSUtils.IsiPad)
            {
                ADMSMeasurer.SetEventVar(70, lastFilterValue);
            }

            if (!iOSUtils.IsiPad)
            {
                ADMSMeasurer.SetEventVar(70, lastFilterAttribute);
                ADMSMeasurer.SetEventVar(71, lastFilterValue);
                ADMSMeasurer.SetEventVar(72, filterAttribute);
                ADMSMeasurer.SetEventVar(73, filterValue);
            }
            AddStandardProperties();
        }

        public void TrackFilterRemoveEvent(string lastFilterAttribute, string lastFilterValue, string filterAttribute, string filterValue)
        {
            ClearADMSProperties();
            ADMSMeasurer.Events = "event73";
            ADMSMeasurer.SetEventVar(70, lastFilterAttribute);
            ADMSMeasurer.SetEventVar(71, lastFilterValue);
            ADMSMeasurer.SetEventVar(72, filterAttribute);
            ADMSMeasurer.SetEventVar(73, filterValue);

            AddStandardProperties();
        }

        public void TrackSortOverlay()
        {
            // The sort overlay is tracked as an ordinary page named "PLP Filters".
            TrackPageName("PLP Filters");
        }

        public void TrackSortApplied(string sortOption)
        {
            // Does not call ClearADMSProperties, so variables left from the previous hit are sent
            // along with the sort value.
            ADMSMeasurer.SetEventVar(70, "Sort By " + sortOption);
            ADMSMeasurer.Events = "event72";
            AddStandardProperties();
        }

#endregion
        /// <summary>
        /// Builds a Products string with one ";id;qty;price" entry per unavailable item and then
        /// per missed-promotion item. Entries are separated by commas. For example, two items give
        /// ";A;2;1.00,;B;1;0.00".
        /// </summary>
        private string GetJustCheckingProducts()
        {
            string products = string.Empty;
            ICheckoutController checkoutController = GroceryIOC.Resolve<ICheckoutController>();
            List<JustCheckingProductEntity> unavailableItems = checkoutController.UnavailableItems();
            foreach (JustCheckingProductEntity item in unavailableItems)
            {
                products = products + string.Format(";{0};{1};{2},", item.ID, item.Quantity, GetPrice(item.Price));
            }

            List<JustCheckingProductEntity> missedPromotionItems = checkoutController.MissedPromotionItems();
            foreach (JustCheckingProductEntity item in missedPromotionItems)
            {
                products = products + string.Format(";{0};{1};{2},", item.ID, item.Quantity, GetPrice(item.Price));
            }
            
            
            // Removes the trailing comma from the last entry. With no items the result stays
            // empty.
            products = products.TrimEnd(','); 

            return products;
        }

        /// <summary>
        /// Returns the text between the first character and the first "(". For "X2.49(each)",
        /// IndexOf gives 5, so Substring(1, 4) returns "2.49". Prices without "(" are reported as
        /// "0.00". A "(" at index 0 makes the length -1, and Substring then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string GetPrice(string price)
        {
            if (price.Contains("("))
            {
                return price.Substring(1, price.IndexOf("(") - 1);
            }
            else
            {
                return "0.00";
            }
        }

        #endregion

        #region ADMS Methods
        protected void ClearADMSProperties()
		{
            // The breadcrumb is wiped unless SetDepartmentAndCategory asked for it to be kept.
            // That request covers only this one clear.
            if (clearShopJourneyData)
            {
                department = string.Empty;
                category = string.Empty;
                subCategory = string.Empty;
            }

            specialPageNameInCaseOfSwipeOrTap = string.Empty;
            clearShopJourneyData = true;

            // Clears the measurer's variables so that values from the previous hit are not sent
            // again. Callers set their own values only after this call.
            ADMSMeasurer.ClearVars();
		}

        /// <summary>
        /// Adds the common values to every hit and then sends it. Callers must have set Events,
        /// Products and their own variables before calling, because Track at the end sends whatever
        /// the measurer holds.
        /// </summary>
        public virtual void AddStandardProperties(bool sendAmendModeForcefully = false)
        {
            DateTime nowTime = DateTime.Now;

            ADMSMeasurer.SetEventVar(9, prop10AppName);
            ADMSMeasurer.VisitorID = AppDelegate.Instance().VerifyExpiryAndSendUVI();
            // A pending swipe/tap name wins for this one hit: eVar15 is blanked and the name is
            // used up. Otherwise pageName is sent, and eVar15 is set only when the previous page
            // differs, which keeps a plain refresh from reporting itself as its own previous page.
            if (!string.IsNullOrEmpty(specialPageNameInCaseOfSwipeOrTap))
            {
                ADMSMeasurer.AppState = specialPageNameInCaseOfSwipeOrTap;
                ADMSMeasurer.SetEventVar(14, specialPageNameInCaseOfSwipeOrTap);
                ADMSMeasurer.SetEventVar(15, string.Empty);
                specialPageNameInCaseOfSwipeOrTap = string.Empty;
          }
            else
            {
               ADMSMeasurer.AppState = pageName;
               ADMSMeasurer.SetEventVar(14, pageName);
               if (pageName != previousPageName)
               {		        
                  ADMSMeasurer.SetEventVar(15, previousPageName);
               }
            }		   

            if (groceryController.SignedIn()) 
			{
				ADMSMeasurer.SetEventVar(22, "logged in");

                // A null user id is sent as an empty string.
                var userId = groceryController.UserId() == null ? "" : groceryController.UserId();
				ADMSMeasurer.SetEventVar(24, userId);
			}
			else
			{
				ADMSMeasurer.SetEventVar(22, "anonymous");
				ADMSMeasurer.SetEventVar(24, string.Empty);
			}

            ADMSMeasurer.SetEventVar(56, HardwareNameAndVersion());
            // Display name and short version from the app's Info.plist, joined as "<name>
            // v<version>". It is sent as eVar57 and copied into prop24.
            string bundleName = ((NSString)NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleDisplayName")).ToString() + " v" + ((NSString)NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString")).ToString();
            ADMSMeasurer.SetEventVar(57, bundleName);
            ADMSMeasurer.SetProp(1, department);
            ADMSMeasurer.SetProp(2, category);
            ADMSMeasurer.SetProp(3, subCategory);

            string prop4 = string.Empty;
            // Breadcrumb for eVar4, built only when a department is set. Department "Fresh" with
            // category "Fruit" and no subcategory gives "Fresh > Fruit > ". Without a department
            // the value is empty, even if a category is set.
            if (string.IsNullOrEmpty(department) == false)
            {
                prop4 = department + " > ";
                
                if (string.IsNullOrEmpty(category) == false)
                {
                        prop4 = prop4 + category + " > ";
                }
                if (string.IsNullOrEmpty(subCategory) == false)
                {
                        prop4 += subCategory;
                }
            }
            ADMSMeasurer.SetEventVar(4, prop4);

            ADMSMeasurer.SetProp(4, getPageTypeNameBasedOnPageType(currentPageType));
            ADMSMeasurer.SetProp(10, prop10AppName);

            // Only iPhone sets prop18. Nothing is set for iPad.
            if (iOSUtils.IsiPad)
            {
            }
            else
            {
                ADMSMeasurer.SetProp(18, "iPhone");
            }
            
            // Reads back the device and bundle values just set as eVar56 and eVar57, so each prop
            // matches its eVar exactly.
            ADMSMeasurer.SetProp(23, ADMSMeasurer.GetEventVar(56));
            ADMSMeasurer.SetProp(24, ADMSMeasurer.GetEventVar(57));

            //Added new requirement of sending carrier name
            ADMSMeasurer.SetProp(25, GetCarrierName());

            // The en-US culture keeps hour and day names stable whatever the device locale is.
            // This matters because the weekend test below compares against the English names
            // "Saturday" and "Sunday".
            string time = nowTime.ToString("HH", CultureInfo.CreateSpecificCulture("en-us"));
            ADMSMeasurer.SetProp(30, time);
            
            string day = nowTime.ToString("dddd", CultureInfo.CreateSpecificCulture("en-us"));
            ADMSMeasurer.SetProp(31, day);

            string dayType = null;
            if ("Saturday".Equals(day) || "Sunday".Equals(day))
            {
                dayType = "Weekend";
            }
            else
            {
                dayType = "Weekday";
            }
            ADMSMeasurer.SetProp(32, dayType);
            
            // Amend mode is reported when the caller forces it or the controller reports it.
            // Otherwise eVar41 is "Normal" and prop34 is empty.
            if (sendAmendModeForcefully || groceryController.IsInAmendOrderMode())
            {
                ADMSMeasurer.SetEventVar(41, "Amend");
                ADMSMeasurer.SetProp(34, "Amend");
            }
            else
            {
                ADMSMeasurer.SetEventVar(41, "Normal");
                ADMSMeasurer.SetProp(34, string.Empty);
            }			
            
            var todaysDateTime = nowTime.ToString("yyyyMMdd-HH:mm:ss", CultureInfo.CreateSpecificCulture("en-us"));
            ADMSMeasurer.SetProp(36, todaysDateTime);

            ADMSMeasurer.SetEventVar(46, "eVar46");
            // Sends the string last built by SetMVTString, or an empty string if SetMVTvalues has
            // never run.
            ADMSMeasurer.SetEventVar(50, mVTString);
            
            // Sends the hit using everything set since the last ClearVars.
            ADMSMeasurer.Track();
        }

		/// <summary>
		/// Converts the stored page type to the text sent as prop4. PageTypeNil and any value not
		/// listed here give an empty string.
		/// </summary>
		protected string getPageTypeNameBasedOnPageType(PageType typeOfPage)
		{
			string strPageType = string.Empty;
			switch (typeOfPage) 
			{
			case PageType.PageTypeDepartment:
				//Landing page
				strPageType = "department";
				break;
			case PageType.PageTypeAisle:
				//Category/Subdepartment/Aisle -- intermediary
				strPageType = "aisle";
				break;
			case PageType.PageTypeShelf:
				//Subcategory/shelf browse segment
				strPageType = "shelf";
				break;
			case PageType.PageTypeProduct:
				//Product page
				strPageType = "product";
				break;
			case PageType.PageTypeSearchResults:
				//Search results page
				strPageType = "searchResult";
				break;
			case PageType.PageTypeCheckout:
				//Check out
				strPageType = "checkout";
				break;
            case PageType.PageTypeShoppingList:
                //Shopping list
                strPageType = "Shopping List";
                break;
			}
			return strPageType;
		}

		#endregion

        #region Basket Change MDB
        /// <summary>
        /// Builds ";id;qty;price;" entries for every basket line, with a comma between entries and
        /// none at the end. The controller must return a List&lt;BasketLineItemEntity&gt;: for any
        /// other type the as-cast gives null and basket.Count throws.
        /// </summary>
        public void CreateBasketProductList()
        {
            var basket = GroceryIOC.Resolve<IBasketController>().BasketItems() as List<BasketLineItemEntity>;

            string returnString = string.Empty;
            for (int i = 0; i < basket.Count; i++)
            {
                BasketLineItemEntity item = basket[i];
                var str = string.Format(";{0};{1};{2};", item.ProductId, item.BasketLineQuantity, item.BasketLineGuidePrice);
                if (i != basket.Count - 1)
                    str = str + ",";

                returnString = returnString + str;
            }
            basketItemsListString = returnString;
        }
        #endregion

        #region Surcharge Message - MDB

        public void TrackSubstituteAll(bool substituted)
        {
            // prop28 records the substitution choice for the whole basket.
            ClearADMSProperties();
            if(substituted)
                ADMSMeasurer.SetProp(28, "Substitute All");
            else
                ADMSMeasurer.SetProp(28, "Substitute None");
            
            AddStandardProperties();
        }

        public void TrackSubstituteOne(bool substituted)
        {
            // prop28 records the substitution choice for a single item.
            ClearADMSProperties();
            if(substituted)
                ADMSMeasurer.SetProp(28, "Substitute Item");
            else
                ADMSMeasurer.SetProp(28, "Don't Substitute Item");
            
            AddStandardProperties();
        }

        public void TrackPickerNote(bool added)
        {
            // prop28 records whether a picker note was added or removed.
            ClearADMSProperties();
            if(added)
                ADMSMeasurer.SetProp(28, "Picker Note Added");
            else
                ADMSMeasurer.SetProp(28, "Picker Note Removed");
            
            AddStandardProperties();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Returns the current cellular carrier's name, or an empty string when there is no
        /// provider or no carrier name. The network info object is disposed before returning.
        /// </summary>
        protected string GetCarrierName()
        {
            using (var netInfo = new CTTelephonyNetworkInfo())
            {
                if (netInfo != null && netInfo.SubscriberCellularProvider != null && netInfo.SubscriberCellularProvider.CarrierName != null)
                {
                    return netInfo.SubscriberCellularProvider.CarrierName;
                }
            }
            return string.Empty;
        }
        #endregion

        #region Analytics for MVT

        /// <summary>
        /// Stores the two flags as SFTrue/SFFalse and BBTrue/BBFalse, then rebuilds the MVT string.
        /// An empty context card text keeps the previous one. For example, (true, false, "Deals")
        /// gives "SFTrue,BBFalse,CC:Deals".
        /// </summary>
        public void SetMVTvalues(bool inSkipFavouritesHub, bool inBasketBuilder, string inContextCardText = "")
        {
            if (inSkipFavouritesHub)
                skipFavouritesHub = "SFTrue";
            else
                skipFavouritesHub = "SFFalse";

            if (inBasketBuilder)
                basketBuilder = "BBTrue";
            else
                basketBuilder = "BBFalse";

            if (!string.IsNullOrEmpty(inContextCardText))
            {
                contextCardText = "CC:" + inContextCardText;
            }
            SetMVTString();
        }

        public void SetMVTString()
        {
            // Without context card text only the two flags are joined, for example
            // "SFFalse,BBTrue".
            if (string.IsNullOrEmpty(contextCardText))
            {
                mVTString = skipFavouritesHub + "," + basketBuilder;
            }
            else
            {
                mVTString = skipFavouritesHub + "," + basketBuilder + "," + contextCardText;
            }
        }
        #endregion
    }
}
