/*
 * Supplies two UIKit table data sources: one for a shop category browser and one for the app's
 * side menu. ShopTableViewSource reads its rows and current hierarchy level from an
 * IShopViewDelegate, and passes header button taps and row selections back to that delegate.
 * GrocerySideMenuTableViewSource lays out three fixed sections of menu rows and can hide rows,
 * which it does by mapping each displayed row to a logical row. Its GetCell and RowSelected both
 * use that mapping to draw each row and to open its screen, external link or login.
 */
using System;
using System.Collections.Generic;
using NorleVio.Clubcard;
using NorleVio.Clubcard.Api.ResponseVOs;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Contracts;
using NorleVio.Grocery.Api.BusinessEntities.ResponseVOs;
using NorleVio.Grocery.Api.ResponseVOs;
using NorleVio.Grocery.Contracts;

using CoreGraphics;
using Foundation;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.Dialog;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using UIKit;

namespace Grocery.iOS
{
	/// <summary>
	/// Gets its row count, row titles and hierarchy level from theSourceDelegate. Taps on the
	/// header buttons and row selections are sent back to that delegate.
	/// </summary>
	public class ShopTableViewSource: UITableViewSource
	{
		
		//Kept track of Hierarchy
		public enum ShopHierarchy{superDepartment = 0,department = 1,aisle = 2}
		//Dependency Injections
		IShopViewDelegate theSourceDelegate;
		/// <summary>
		/// Cached copy of the delegate's level. It is refreshed only in GetHeightForHeader, and
		/// GetCell and RowSelected read whatever value was last cached there.
		/// </summary>
		ShopHierarchy shopHirerachy = ShopHierarchy.superDepartment;
		//Controls
		UIView headerView = new UIView (new CGRect (0,0,0,0));
		/// <summary>
		/// Button that returns to the top category list. Its tap goes to HandleShopAllItemsPressed.
		/// </summary>
		UIButton showAllCategories = new UIButton (UIButtonType.Custom);
		/// <summary>
		/// Button for moving back up one level. Its tap goes to HandleDepartmentPressed.
		/// </summary>
		UIButton subNav = new UIButton (UIButtonType.Custom);
		UILabel presentSelection = new UILabel();
		/// <summary>
		/// Builds and styles the header controls once, so later calls only need to place them. The
		/// delegate is stored first because both button handlers call it.
		/// </summary>
		public ShopTableViewSource (IShopViewDelegate theSourceDelegate)
		{
			this.theSourceDelegate = theSourceDelegate;
			
			//Create Custom Header
			showAllCategories.Frame = new CGRect (0,0,320,44);
			showAllCategories.SetTitle (GroceryResources.Avocado_Shop_all_categories_Header, UIControlState.Normal);
			showAllCategories.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			showAllCategories.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(),UIControlState.Normal);
			
			showAllCategories.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(),UIControlState.Highlighted);
			
			showAllCategories.TitleEdgeInsets = new UIEdgeInsets (0,14,0,0);
			showAllCategories.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			// Wires the button to the handler once here, so the handler is not attached again on
			// each redraw.
			showAllCategories.TouchUpInside += HandleShopAllItemsPressed;
			
			subNav.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			subNav.TitleEdgeInsets = new UIEdgeInsets (0,14,0,0);
			subNav.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			subNav.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(),UIControlState.Normal);
			subNav.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Highlighted);
			subNav.SetBackgroundImage(UIImage.FromBundle("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Normal);
			subNav.SetBackgroundImage(UIImage.FromBundle("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Highlighted);
			subNav.TouchUpInside += HandleDepartmentPressed;
			
			presentSelection.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			presentSelection.TextColor = UIColor.White;
			presentSelection.BackgroundColor = UIColor.Clear;
		}
		
		/// <summary>
		/// Takes the sub-navigation button out of the header before asking the delegate to show all
		/// categories.
		/// </summary>
		public void HandleShopAllItemsPressed(object sender, EventArgs e)
		{
			subNav.RemoveFromSuperview();
			theSourceDelegate.ShopAllCategories();
		}
		/// <summary>
		/// Takes the sub-navigation button out of the header, then tells the delegate that the
		/// super department button was pressed.
		/// </summary>
		public void HandleDepartmentPressed(object sender, EventArgs e)
		{
			subNav.RemoveFromSuperview();
			theSourceDelegate.SuperDeparmtentPressed();
		}
		public override nint NumberOfSections (UITableView tableView)
		{
			return 1;
		}
		
		/// <summary>
		/// Shows no rows while the delegate is missing, is updating, or has no range list. This
		/// keeps the table from indexing into a list that is being replaced.
		/// </summary>
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			if( theSourceDelegate != null && !theSourceDelegate.IsUpdating()  && theSourceDelegate.RangeList() != null)
			{
				return theSourceDelegate.RangeList().Count;	
			}
			
			return 0;
		}
		
		/// <summary>
		/// Reuses a cell by its Key, or loads one from the nib and initialises it once. The two
		/// flags passed to UpdateCell depend on the cached level: (true, false) for super
		/// department, (true, true) for aisle, and (false, false) for department.
		/// </summary>
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			var cell = tableView.DequeueReusableCell (ShopTableViewCell.Key) as ShopTableViewCell;
			if (cell == null) {
				cell = tableView.LoadViewFromNib ("ShopTableViewCell") as ShopTableViewCell;
				cell.Initialise ();
				
			}
			// Sets the selection background on every call, so reused cells and new cells look the
			// same. The 20-point insets keep the image corners from stretching.
			cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage(new UIEdgeInsets(20,20,20,20)));
			
			// Clears any selection that is left over whenever a cell is configured.
			tableView.DeselectRow (tableView.IndexPathForSelectedRow, true);
			
			
			if(theSourceDelegate.RangeList() != null)
			{
				if (shopHirerachy == ShopHierarchy.superDepartment) {
					
					cell.UpdateCell (theSourceDelegate.RangeList()[indexPath.Row].Name, true, false);
					return cell;
				}
				else if (shopHirerachy == ShopHierarchy.aisle) {
					
					cell.UpdateCell (theSourceDelegate.RangeList()[indexPath.Row].Name, true, true);
					return cell;
				} 
				else 
				{
					
					cell.UpdateCell (theSourceDelegate.RangeList()[indexPath.Row].Name, false, false);
					return cell;
				}
			}
			return cell;
		}
		
		/// <summary>
		/// Caches the delegate's hierarchy level, then returns 44 points for each header level. For
		/// example, aisle returns 132, which is three 44-point rows. The level is only refreshed
		/// when a range list exists.
		/// </summary>
		public override nfloat GetHeightForHeader (UITableView tableView, nint section)
		{
			if( theSourceDelegate != null )
			{
				if(theSourceDelegate.RangeList() != null)
				{					
					// The delegate's number is cast straight to the enum: 0, 1 and 2 map to the
					// three members. Any other value falls to the default case below and gives a
					// zero-height header.
					this.shopHirerachy = (ShopHierarchy)theSourceDelegate.GetShopHierarchy();
				}
			}
			
			switch(shopHirerachy)
			{
			case ShopHierarchy.superDepartment:
				return 44;
			case ShopHierarchy.department:
				return 88;
			case ShopHierarchy.aisle:
				return 132;
			default:
				return 0;
			}
			
		}
		
		/// <summary>
		/// Always returns the same shared header view. Only its height changes with the level.
		/// </summary>
		public override UIView GetViewForHeader (UITableView tableView, nint section)
		{
			return headerView;
		}
		
		
		/// <summary>
		/// Tells the delegate which row index is about to be selected. It does this before the
		/// table marks the row as selected.
		/// </summary>
		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			theSourceDelegate.RangeSelected(indexPath.Row);
			return indexPath;
		}
		
		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			return 44;
		}
		
		
		/// <summary>
		/// Clears the row highlight at the super department and department levels. At aisle level
		/// on iPad the row stays selected, so the chosen aisle remains marked.
		/// </summary>
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			switch (shopHirerachy) {
			case ShopHierarchy.superDepartment:
				tableView.DeselectRow (indexPath, true);
				break;
			case ShopHierarchy.department:
				tableView.DeselectRow (indexPath, true);
				break;
			default:
				if (!iOSUtils.IsiPad) {
					tableView.DeselectRow (indexPath, true);
				}
				break;
			}
		}
	}
	
	
	
	/// <summary>
	/// Side menu source. Its section and row constants are logical positions. Displayed rows are
	/// converted to them by adding rowDisplay[section, row], so hidden rows are skipped over.
	/// </summary>
	public class GrocerySideMenuTableViewSource : UITableViewSource
	{
		//SECTION
		const int EGroceries = 0;
		/// <summary>
		/// Section indexes must match the order returned by GetViewForHeader and the checks in
		/// GetCell.
		/// </summary>
		const int EGaltatiaApps = 1;
		const int EAboutThisApp = 2;	
		
		//GROCERIES
		const int EHome = 0;
		const int EShopAllGrocery = 1;
		const int EFavourites = 2;
		const int EBuyLists = 3;
		const int ESpecialOffers = 4;
		const int EBookASlot = 5;
		const int EMyOrders = 6;
		
		//GALTATIA APPS
		const int EAddYourClubCard = 0;
		/// <summary>
		/// Logical order in this section follows the numeric values, not the order of declaration:
		/// add-card is 0, store finder 1, real food 2, clothing 3, wine 4, direct 5.
		/// </summary>
		const int ERealFood = 2;
		const int EStoreFinder = 1;
		const int FFClothing = 3;
		const int EWinebythecase = 4;
		const int EDirect = 5;
		
		//ABOUT THIS APP
		const int EHelpAndSupport = 0;
		const int EFeedback = 1;
		
		const string MenuCellHeaderIdentifier = "MenuCellHeader";
		const string MenuCellIdentifier = "MenuCell";
		
		const string ClubCardIconPath = "Images/LHN/clubcard_icon.png";
		const string AddClubCardIconPath = "Images/LHN/add_clubcard_icon.png";
		const string HomeIconPath = "Images/LHN/home_icon.png";
		const string ShopIconPath = "Images/LHN/shop_icon.png";
		const string FavouritesIconPath = "Images/LHN/favourites_icon.png";
		const string BookASlotIconPath = "Images/LHN/book_a_slot_icon.png";
		const string MyOrdersIconPath = "Images/LHN/my_orders_icon.png";
		const string SeasonalBuyListIconPath = "Images/Icons/icon_seasonal_buy_list.png";
		const string SpecialOffersIconPath = "Images/Icons/icon_offers.png";
		const string RealFoodIconPath = "Images/LHN/realfood_icon.png";
		const string ExternalLinkIconPath = "Images/LHN/external_apps_link_icon.png";
		const string StoreFinderIconPath = "Images/LHN/storefinder_icon.png";
		const string FFIconPath = "Images/LHN/icon_ff.png";
		const string WineByCaseIconPath = "Images/LHN/wine_by_case_icon.png";
		const string GaltatiaDirectIconPath = "Images/LHN/direct_icon.png";
		const string HelpIconPath = "Images/LHN/help_icon.png";
		const string FeedBackIconPath = "Images/LHN/icon_feeback.png";
		
		
		
		#region PROTECTED MEMBERS
		/// <summary>
		/// Per section and displayed row, the offset added to reach the logical row. Its 3 x 10
		/// size limits the menu to three sections of at most ten rows each.
		/// </summary>
		protected int[ , ] rowDisplay = new int[3 , 10];
		
		/// <summary>
		/// Per section, how many rows are hidden. NumberOfRowsForSection subtracts it from the
		/// default row count.
		/// </summary>
		protected List<int> reducingFactor = new List<int>(new int[3]);
		
		protected int numberOfSection = 3;
		
		protected int[] defaultNumberOfRowsForSection = new int[] 
			{7, 6, 2};
		
		protected int selectedSection = 0;
		
		protected IGroceryController groceryController;
		
		#endregion PROTECTED MEMBERS
		
		#region OVERRIDED BASE METHODS
		/// <summary>
		/// Default layout: three sections with 7, 6 and 2 logical rows. It can optionally hide some
		/// of them.
		/// </summary>
		public GrocerySideMenuTableViewSource (NSIndexPath[] rowsToSkipped = null) : this (3, new int[]
			{7, 6, 2}, rowsToSkipped)
		{
		}
		
		/// <summary>
		/// The rows array must have at least as many entries as sections, because RowsToBeSkipped
		/// reads one count per section. The skip map is built here, so it is ready before the table
		/// asks for any rows.
		/// </summary>
		public GrocerySideMenuTableViewSource (int sections, int[] rows, NSIndexPath[] rowsToSkipped = null)
		{
			groceryController = GroceryIOC.Resolve<IGroceryController>();
			
			numberOfSection = sections;
			defaultNumberOfRowsForSection = rows;
			RowsToBeSkipped (rowsToSkipped);
			selectedSection = 0;
		}
		
		/// <summary>
		/// Builds rowDisplay and reducingFactor from the index paths to hide. Example: hiding (0,
		/// 2) gives offsets 0, 0, 1, 1, 1, 1, 1 for section 0. Displayed row 2 then maps to logical
		/// row 3, buy lists, and the section shows 6 rows. With null input every offset is 0.
		/// Calling it again overwrites the maps, but the table must then be reloaded.
		/// </summary>
		public void RowsToBeSkipped (NSIndexPath[] rowsToSkipped = null)
		{
			for (int section = 0; section < numberOfSection; section++) {
				
				int noOfRowsToBeSkipped = 0;
				for (int rowIndex = 0; rowIndex < defaultNumberOfRowsForSection[section]; rowIndex++) {
					if (rowsToSkipped != null) {
						foreach (NSIndexPath tempIndex in rowsToSkipped) {
							
							if (tempIndex.Section == section && tempIndex.Row == rowIndex) 
							{
								// A matching row raises the running count and stores it. The break
								// stops later entries from overwriting it.
								rowDisplay[section, rowIndex] = ++noOfRowsToBeSkipped;
								break;
							} 
							else 
							{
								rowDisplay[section, rowIndex] = noOfRowsToBeSkipped;
							}
						}
					} else 
					{
						rowDisplay[section, rowIndex] = noOfRowsToBeSkipped;
					}
				}
				reducingFactor [section] = noOfRowsToBeSkipped;
			}
		}
		
		/// <summary>
		/// True when the last section that was navigated from was Groceries. selectedSection is
		/// only updated when the menu is allowed to close.
		/// </summary>
		public bool IsGrocerySelected ()
		{
			if (selectedSection == EGroceries) 
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Converts the displayed row to a logical row, then opens that row's screen. Most cases
		/// toggle the side menu and then select a new root controller on the app delegate.
		/// </summary>
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			bool closeSideMenu = true;
			switch (indexPath.Section) {
			case EGroceries:
				// Adding the offset turns the displayed row into the logical constants below.
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) 
				{
				case EHome:
					//HOME SCREEN
					AppDelegate.Instance().ToggleSideMenu();
					AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
					break;
				case EShopAllGrocery:
					//SHOP ALL
					AppDelegate.Instance().ToggleSideMenu();
					var showAllGroceryContainerbaseViewController = new ShowAllGroceryContainerbaseViewController();
					AppDelegate.Instance().SelectViewController(showAllGroceryContainerbaseViewController);
					break;
				// The favourites screen is selected whether or not the user is signed in. When
				// signed out, a login is also shown and selectedSection is left unchanged.
				case EFavourites:
					AppDelegate.Instance().ToggleSideMenu();
					if (this.groceryController.SignedIn())
					{
						var favouriteHubViewController = new FavouriteHubViewController();
						AppDelegate.Instance().SelectViewController(favouriteHubViewController);
					}
					else
					{
						var favouriteHubViewController = new FavouriteHubViewController();
						AppDelegate.Instance().SelectViewController(favouriteHubViewController);
						GroceryIOC.Resolve<IUserManager>().ShowLogin();
						
						closeSideMenu = false;
					}
					break;
				case EBuyLists:
					//BUYLISTS
					AppDelegate.Instance().ToggleSideMenu();
					var buyListContainerViewController = new BuyListContainerViewController();
					AppDelegate.Instance().SelectViewController(buyListContainerViewController);
					break;
				case ESpecialOffers:
					//SPECIALOFFERS
					AppDelegate.Instance().ToggleSideMenu();
					var specialOffersContainerViewController  = new SpecialOffersContainerViewController(null);
					AppDelegate.Instance().SelectViewController(specialOffersContainerViewController);
					break;
				// When signed in, booking starts first. The screen shown then depends on amend
				// mode: amend mode opens slot selection for the chosen slot's type, otherwise
				// delivery type selection opens. When signed out, only the login is shown.
				case EBookASlot:
					AppDelegate.Instance().ToggleSideMenu();
					if (this.groceryController.SignedIn())
					{
						AppDelegate.Instance().StartBookingSlot(null);
						if (this.groceryController.IsInAmendOrderMode())
						{
							var chooseDeliverySlotViewController = new ChooseDeliverySlotViewController(GroceryIOC.Resolve<ISlotController>().ChosenSlotDetails().SlotType, 0);
							AppDelegate.Instance().SelectViewController(chooseDeliverySlotViewController);
						}
						else
						{
							var choseDeliveryTypeViewController = new ChoseDeliveryTypeViewController();
							AppDelegate.Instance().SelectViewController(choseDeliveryTypeViewController);
						}
					}
					else
					{
						GroceryIOC.Resolve<IUserManager>().ShowLogin();
						
						closeSideMenu = false;
					}
					break;
				// Unlike favourites, a signed-out user here still has selectedSection updated
				// after the login is shown.
				case EMyOrders:
					//MYORDERS
					AppDelegate.Instance().ToggleSideMenu();
					if (this.groceryController.SignedIn())
					{
						var myOrdersViewController = new MyOrdersViewController();
						AppDelegate.Instance().SelectViewController(myOrdersViewController);
					}
					else
					{
						var myOrdersViewController = new MyOrdersViewController();
						AppDelegate.Instance().SelectViewController(myOrdersViewController);
						GroceryIOC.Resolve<IUserManager>().ShowLogin();
					}
					break;
				}
				break;
			case EGaltatiaApps:
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) 
				{
				case EAddYourClubCard:
					//ADDYOURCLUBCARD
					if(groceryController.Clubcard().ClubcardPostcode == string.Empty || groceryController.Clubcard().ClubcardNumber == string.Empty)
					{
						AppDelegate.Instance().ToggleSideMenu();
						var clubcardRegistrationViewController = new ClubcardRegistrationViewController(null);
						AppDelegate.Instance().SelectViewController(clubcardRegistrationViewController);
					}
					else
					{
						AppDelegate.Instance().ToggleSideMenu();
						var clubcardViewController  = new ClubcardViewController(true);
						AppDelegate.Instance().SelectViewController(clubcardViewController);
					}
					break;
				case EStoreFinder:
					//STOREFINDER
					AppDelegate.Instance().ToggleSideMenu();
					GroceryWebViewController groceryWebViewController = new GroceryWebViewController ("http://www.galtatia.example/store-locator/uk/apps/iphone/", "Store locator", false, false, false);
					AppDelegate.Instance().SelectViewController(groceryWebViewController);
					break;
				//EXTERNAL APPS
				case ERealFood:
				case FFClothing:
				case EWinebythecase:
				case EDirect:
					CreateAlertView (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]);
					AppDelegate.Instance().ToggleSideMenu();
					break;
				}
				break;
			case EAboutThisApp:
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) {
				case EHelpAndSupport:
					//HELPANDSUPPORT
					AppDelegate.Instance().ToggleSideMenu();
					var helpAndAboutViewController = new HelpAndAboutViewController();
					AppDelegate.Instance().SelectViewController(helpAndAboutViewController);
					break;
				// Selects the help screen as the root and then pushes the feedback web page on top
				// of it. Going back from the feedback page therefore lands on help.
				case EFeedback:
					//FEEDBACK
					AppDelegate.Instance().ToggleSideMenu();
					
					HelpAndAboutViewController hAAvc = new HelpAndAboutViewController ();
					AppDelegate.Instance().SelectViewController(hAAvc);
					
					GroceryWebViewController feedbackViewController = new GroceryWebViewController ("https://secure.opinionlab.com/ccc01/o.asp?id=YOUR_OPINIONLAB_ID", GroceryResources.HELP_AND_ABOUT_FEEDBACK_TITLE_NEW, false, true, false);
					GaltatiaAppDelegate.Instance().NavController.PushViewController (feedbackViewController, true);
					break;
				}
				break;
			default:
				//DEFAULT OR HOME
				AppDelegate.Instance().ToggleSideMenu();
				AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
				break;
			}
			// Remembers the section only when navigation completed. Sign-in prompts leave the
			// previous value in place.
			if (closeSideMenu) {
				selectedSection = indexPath.Section;
			}
		}
		
		/// <summary>
		/// Each section dequeues or loads a MenuCell and fills it by logical row. Any section
		/// outside the three known ones returns null.
		/// </summary>
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			//Home section
			if (indexPath.Section == EGroceries) {
				var cell = tableView.DequeueReusableCell (MenuCellIdentifier) as MenuCell;
				if (cell == null) {
					cell = tableView.LoadViewFromNib (MenuCellIdentifier) as MenuCell;
					cell.InitCell ();
					// Set only when a groceries cell is first created. Reused cells keep the
					// setting from that first creation.
					cell.ClipsToBounds = true;
				}
				// Generic accessibility id, which the matching case below overwrites. A logical
				// row with no case keeps it.
				cell.SetAccessibilityId("row_list");
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) 
				{
				case EHome:
					cell.UpdateCell (GroceryResources.Home, HomeIconPath);
					cell.SetAccessibilityId("lhn_home_accessibility_id");
					break;
				case EShopAllGrocery:
					cell.UpdateCell (GroceryResources.Shop_All_Grocery, ShopIconPath);
					cell.SetAccessibilityId("lhn_shopallgrocery_accessibility_id");
					break;
				case EFavourites:
					cell.UpdateCell (GroceryResources.Favourites_title_LHN, FavouritesIconPath);
					cell.SetAccessibilityId("lhn_favourites_accessibility_id");
					break;
				case EBookASlot:
					cell.UpdateCell (GroceryResources.Book_a_slot, BookASlotIconPath);
					cell.SetAccessibilityId("lhn_bookaslot_accessibility_id");
					break;
				case EMyOrders:
					cell.UpdateCell (GroceryResources.My_orders, MyOrdersIconPath);
					cell.SetAccessibilityId("lhn_myorders_accessibility_id");
					break;
				// Uses the cached buy list description as the title when there is one. It falls
				// back to the default resource title when the cache entry is missing or its text
				// is empty.
				case EBuyLists:
					string title = string.Empty;
					BuyListImageCache buyListImageCache = BuyListCacheManager.BuyListCacheForBuyListId("G00004704");
					if ( buyListImageCache != null) {
						title = buyListImageCache.BuylistDescription;
					}
					if (string.IsNullOrEmpty (title)) {
						title = GroceryResources.AVOCADO_BUYLIST_DEFAULT_TITLE;
					}
					
					cell.UpdateCell (title, SeasonalBuyListIconPath);
					cell.SetAccessibilityId("lhn_buylists_accessibility_id");
					
					break;
				case ESpecialOffers:
					cell.UpdateCell (GroceryResources.Avocado_Special_offers, SpecialOffersIconPath);
					cell.SetAccessibilityId("lhn_specialoffers_accessibility_id");
					break;
				}
				
				return cell;
			} else if (indexPath.Section == EGaltatiaApps) {
				var cell = tableView.DequeueReusableCell (MenuCellIdentifier) as MenuCell;
				if (cell == null) {
					cell = tableView.LoadViewFromNib (MenuCellIdentifier) as MenuCell;
					cell.InitCell ();
				}
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) 
				{
				case EAddYourClubCard:
					// Label and icon both switch together on whether card data is available.
					var cellTitle = groceryController.Clubcard().IsClubcardDataAvailable ? GroceryResources.LHN_CLUBCARD_POINTS : GroceryResources.LHN_Add_your_Clubcard;
					var imagePath = groceryController.Clubcard().IsClubcardDataAvailable ? ClubCardIconPath : AddClubCardIconPath;
					cell.UpdateCell (cellTitle, imagePath);
					cell.SetAccessibilityId("lhn_clubcard_accessibility_id");
					break;
				case ERealFood:
					// The extra icon argument marks rows that lead outside the app.
					cell.UpdateCell (GroceryResources.LHN_Real_food, RealFoodIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId("lhn_realfood_accessibility_id");
					break;
				case EStoreFinder:
					cell.UpdateCell (GroceryResources.LHN_Store_finder, StoreFinderIconPath);
					cell.SetAccessibilityId("lhn_storefinder_accessibility_id");
					break;
				case FFClothing:
					cell.UpdateCell (GroceryResources.LHN_Clothing, FFIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId("lhn_clothing_accessibility_id");
					break;
				case EWinebythecase:
					cell.UpdateCell (GroceryResources.LHN_Wine_bythe_case, WineByCaseIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId("lhn_wine_accessibility_id");
					break;
				case EDirect:
					cell.UpdateCell (GroceryResources.LHN_Direct, GaltatiaDirectIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId("lhn_direct_accessibility_id");
					break;
				}
				return cell;
			} else if (indexPath.Section == EAboutThisApp) {
				var cell = tableView.DequeueReusableCell (MenuCellIdentifier) as MenuCell;
				if (cell == null) {
					cell = tableView.LoadViewFromNib (MenuCellIdentifier) as MenuCell;
					cell.InitCell ();
				}
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) 
				{
				case EHelpAndSupport:
					cell.UpdateCell (GroceryResources.LHN_Help_And_Support, HelpIconPath);
					cell.SetAccessibilityId("lhn_help_accessibility_id");
					break;
				case EFeedback:
					cell.UpdateCell (GroceryResources.HELP_AND_ABOUT_FEEDBACK_ON_THIS_APP, FeedBackIconPath);
					cell.SetAccessibilityId("lhn_feedback_accessibility_id");
					break;
				}
				return cell;
			}
			
			return null;
		}
		
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			return NumberOfRowsForSection ((int)section);
		}
		
		/// <summary>
		/// Displayed rows are the default count minus the hidden rows. For example, 7 - 1 = 6.
		/// Sections other than 0 to 2 have no rows. Subclasses can override this.
		/// </summary>
		public virtual int NumberOfRowsForSection (int section)
		{
			switch (section) 
			{
			case 0:
				return defaultNumberOfRowsForSection [section] - reducingFactor [0];
			case 1:
				return defaultNumberOfRowsForSection [section] - reducingFactor [1];
			case 2:
				return defaultNumberOfRowsForSection [section] - reducingFactor [2];
			default:
				return 0;
			}
		}
		
		public override nint NumberOfSections (UITableView tableView)
		{
			return numberOfSection;
		}
		
		/// <summary>
		/// Loads a new header from the nib on each call, without reuse, and sets the section's
		/// title. Unknown sections get no header.
		/// </summary>
		public override UIView GetViewForHeader (UITableView tableView, nint section)
		{
			switch((int)section)
			{
				case EGroceries:
				var cell = tableView.LoadViewFromNib (MenuCellHeaderIdentifier) as MenuCellHeader;
				cell.InitView (GroceryResources.LHN_GROCERIES);
				return cell;
				case EGaltatiaApps:
				var cell2 = tableView.LoadViewFromNib (MenuCellHeaderIdentifier) as MenuCellHeader;
				cell2.InitView (GroceryResources.LHN_OTHER_GALTATIA_APPS);
				return cell2;
				case EAboutThisApp:
				var cell3 = tableView.LoadViewFromNib (MenuCellHeaderIdentifier) as MenuCellHeader;
				cell3.InitView (GroceryResources.LHN_ABOUT_THIS_APP);
				return cell3;
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Every known section uses the same MenuCell height. Any other section gets zero.
		/// </summary>
		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			//Home section
			if (indexPath.Section == 0) {
				return MenuCell.CellHeight;
			} else if (indexPath.Section == 1) {
				return MenuCell.CellHeight;
				//About This App
			} else if (indexPath.Section == 2) {
				return MenuCell.CellHeight;
			} else {
				return 0;
			}
		}
		
		public override nfloat GetHeightForHeader (UITableView tableView, nint sectionIdx)
		{
			switch((int)sectionIdx)
			{
				case EGroceries:
				case EGaltatiaApps:
				case EAboutThisApp:
				return MenuCellHeader.CellHeight;
			}
			return 0;
		}
		
		/// <summary>
		/// Marks the user as signed out using the response, then resets the app to the home screen.
		/// </summary>
		public void HandleLogoutResponse (ActionResponse response)
		{
			groceryController.SetUserSignedOut (response);
			AppDelegate.Instance().ResetToHomeScreen();
		}
		#endregion OVERRIDED BASE METHODS
		
		#region PROTECTED SELECTORS
		/// <summary>
		/// Acts only on button index 1, which is the OK button given after Cancel in
		/// CreateAlertView. It then opens the external address chosen by the alert's tag, which is
		/// the logical row.
		/// </summary>
		protected virtual void AlertViewClicked (object alertView, UIButtonEventArgs b)
		{
			var alert = alertView as UIAlertView;
			if (b.ButtonIndex == 1) {
				long tag = alert.Tag;
				switch (tag)
				{
					case ERealFood: // Realfood
					UIApplication.SharedApplication.OpenUrl (new NSUrl ("http://realfood.galtatia.example"));
					break;
					case FFClothing:
					// Clothing
					UIApplication.SharedApplication.OpenUrl (new NSUrl ("http://www.clothingattesco.example/?utm_source=galtatia_mobile_app&amp;utm_medium=mobile_app&amp;utm_campaign=Grocery_button"));
					break;
					case EWinebythecase:
					// WineByCase
					UIApplication.SharedApplication.OpenUrl (new NSUrl ("http://m.galtatia.example/mt/www.galtatia.example/wine/"));
					break;
					case EDirect:
					//GALTATIA DIRECT
					UIApplication.SharedApplication.OpenUrl (new NSUrl ("http://m.galtatia.example/mt/www.galtatia.example/direct?icid=Avocado_Direct_Homepage_LeftNav"));
					break;
				}
			}
		}
		
		
		/// <summary>
		/// Shows a confirmation that the user is leaving the app. The tag carries the logical row
		/// through to the click handler.
		/// </summary>
		protected virtual void CreateAlertView (int tag)
		{
			var alert = new UIAlertView (string.Empty, 
				GroceryResources.LHN_Alert_Message_leaving_the_App, null, 
				GroceryResources.Cancel, GroceryResources.OK);
			
			alert.Tag = tag;
			alert.Show ();
			// Attached to each new alert, so every alert has exactly one handler.
			alert.Clicked += AlertViewClicked;
		}
		#endregion PROTECTED SELECTORS
	}
}
