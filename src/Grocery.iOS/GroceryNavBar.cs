/*
 * Fills a screen's navigation item from flags. The middle shows the search header, the title or
 * the logo, in that order of preference. The right shows a basket bar with the guide price, and
 * the left optionally shows a shop button beside a menu or back button. The basket bar and search
 * header are loaded from nibs once and reused. When the guide price label grows, the right view is
 * resized and the search header shrinks by the same amount. The bar subscribes to the basket
 * controller's updating and updated events on initialisation. DestroyNavBarViews unsubscribes and
 * removes the views, and Dispose also drops every reference.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
	/// <summary>
	/// The navigation bar of a grocery screen: the search header (search field and scan button) or the title or the
	/// logo in the middle, the basket bar with the basket's guide price on the right, and on the left a shop button
	/// beside the menu or back button when asked for. It keeps the basket bar up to date with the basket.
	/// </summary>
	public class GroceryNavBar : IGroceryNavBarView
	{
		#region Constants

		const string SearchHeaderBarNibName = "SearchHeaderBarView";
		const string BasketBarNibName = "BasketBarView";
		const string LogoImage = "Galtatia.UI/TitleBar/header_galtatia_logo.png";
		const string MenuButtonImage = "Galtatia.UI/TitleBar/header_btn_menu.png";
		const string BackButtonImage = "Galtatia.UI/TitleBar/header_btn_back.png";

		const float NavBarHeight = 44f;
		/// <summary>
		/// Starting width of the search header. ResizeSubView later adjusts it by
		/// ChangedGuidePriceLabelWidth.
		/// </summary>
		const float SearchHeaderWidth = 165f;
		// The basket bar's narrowest width: a 66 point guide price label, 15 padding and 20 buffer (BasketBarView).
		const float BasketBarMinimumWidth = 101f;
		const float LeftButtonSpacing = 10f;

		#endregion

		#region Members

		IGroceryViewController groceryViewControllerDelegate;
		UINavigationController navigationController;
		UINavigationItem navigationItem;

		/// <summary>
		/// The last requested layout. The basket and frame handlers read showBasket and showSearch,
		/// so they follow later UpdateNavigationBarButtons calls.
		/// </summary>
		bool showSearch;
		bool showTitle;
		bool showTitleLogo;
		bool showShopButton;
		bool showBasket;

		SearchHeaderBarView searchHeaderBarView;
		BasketBarView basketBarView;
		UIView rightView;
		UIView leftView;
		UIButton shopButton;

		/// <summary>
		/// Keeps the basket events from being subscribed twice or removed when never added;
		/// UpdateBasketHandlers acts only when the wanted state differs.
		/// </summary>
		bool basketHandlersAdded = false;

		#endregion

		#region Constructor

		public GroceryNavBar()
		{
		}

		#endregion

		#region IGroceryNavBarView

		/// <summary>
		/// The left view is built only here, and only with the shop button;
		/// UpdateNavigationBarButtons never builds or removes it. The delegate and navigation item
		/// must be set before the buttons are laid out.
		/// </summary>
		public void InitialiseNavigationBar(IGroceryViewController groceryViewControllerDelegate, UINavigationController navigationController, UINavigationItem navigationItem, bool showSearch, bool showLogo, bool showTitle, bool showShopButton, bool showBasket)
		{
			this.groceryViewControllerDelegate = groceryViewControllerDelegate;
			this.navigationController = navigationController;
			this.navigationItem = navigationItem;
			this.showShopButton = showShopButton;

			if (showShopButton)
			{
				CreateLeftView();
			}

			UpdateNavigationBarButtons(showSearch, showTitle, showLogo, showBasket);
			UpdateBasketHandlers(true);
		}

		public void UpdateNavigationBarButtons(bool showSearch, bool showTitle, bool showTitleLogo, bool showBasket)
		{
			this.showSearch = showSearch;
			this.showTitle = showTitle;
			this.showTitleLogo = showTitleLogo;
			this.showBasket = showBasket;

			// The flags are saved even without a navigation item, so a later ShowSearchHeader uses
			// them.
			if (navigationItem == null)
			{
				return;
			}

			// Hiding the basket clears the right items and drops the right view but keeps
			// basketBarView, so showing it again reuses the loaded nib.
			if (showBasket)
			{
				CreateRightView();
			}
			else if (rightView != null)
			{
				navigationItem.SetRightBarButtonItems(new UIBarButtonItem[0], false);
				rightView.RemoveFromSuperview();
				rightView = null;
			}

			ShowSearchHeader();
		}

		/// <summary>
		/// Puts the middle of the bar back: the search header, else the title, else the logo. A view the screen put
		/// there itself is left alone.
		/// </summary>
		public void ShowSearchHeader()
		{
			if (navigationItem == null)
			{
				return;
			}

			UIView titleView = navigationItem.TitleView;
			// A title view counts as the bar's own when it is empty, the search header, or any
			// image view (the logo). A view of another kind set by the screen is not replaced by
			// the title.
			bool ownTitleView = titleView == null || titleView == searchHeaderBarView || titleView is UIImageView;

			if (showSearch)
			{
				// Resized before it is set, narrowed by however much the basket bar has grown past
				// its minimum.
				SearchHeader().ResizeSubView(ChangedGuidePriceLabelWidth());
				navigationItem.TitleView = SearchHeader();
			}
			else if (showTitle)
			{
				if (ownTitleView)
				{
					navigationItem.TitleView = null;
				}
				navigationItem.Title = groceryViewControllerDelegate.HeaderTitle();
			}
			else if (showTitleLogo)
			{
				// The logo replaces only an empty title view or the search header; an existing
				// image view is kept rather than rebuilt.
				if (titleView == null || titleView == searchHeaderBarView)
				{
					navigationItem.TitleView = new UIImageView(UIImage.FromBundle(LogoImage));
				}
			}
			else if (titleView != null && titleView == searchHeaderBarView)
			{
				// With none of the three modes, only the search header is removed; a title or logo
				// stays.
				navigationItem.TitleView = null;
			}
		}

		/// <summary>
		/// Ends editing on the search header and fits it again to the current basket bar width.
		/// </summary>
		public void ResetNavBar()
		{
			if (searchHeaderBarView != null)
			{
				searchHeaderBarView.EndEditing(true);
				searchHeaderBarView.ResizeSubView(ChangedGuidePriceLabelWidth());
			}
		}

		public void SetTitle(string title)
		{
			// Takes effect only in title mode without search; otherwise the call is ignored.
			if (navigationItem != null && showTitle && !showSearch)
			{
				navigationItem.TitleView = null;
				navigationItem.Title = title;
			}
		}

		/// <summary>
		/// In amend-order mode the bar takes the amend colour.
		/// </summary>
		public void UpdateAmendBarStyle()
		{
			if (navigationController == null)
			{
				return;
			}

			// The mode is read on each call, so the bar changes colour only when this is called
			// again after the mode changes.
			if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
			{
				navigationController.NavigationBar.BarTintColor = UIColorExtensions.GaltatiaYellow();
			}
			else
			{
				navigationController.NavigationBar.BarTintColor = UIColorExtensions.NavBarColour();
			}
		}

		/// <summary>
		/// Worked case: a basket bar 131 wide gives 30. A bar 101 wide or narrower, or no bar at
		/// all, gives 0.
		/// </summary>
		public nfloat ChangedGuidePriceLabelWidth()
		{
			if (basketBarView == null || basketBarView.Frame.Width <= BasketBarMinimumWidth)
			{
				return 0;
			}
			return basketBarView.Frame.Width - BasketBarMinimumWidth;
		}

		public void UpdateBasketGuidePrice()
		{
			if (basketBarView == null)
			{
				return;
			}

			BasketEntity basket = GroceryIOC.Resolve<IBasketController>().Basket();
			// With no basket the bar shows 0.
			basketBarView.BasketUpdated(basket == null ? 0 : basket.BasketGuidePrice);
		}

		public BasketBarView GetBasketBarView()
		{
			return basketBarView;
		}

		/// <summary>
		/// Detaches but keeps the references; the basket handler guard makes a second call
		/// harmless.
		/// </summary>
		public void DestroyNavBarViews()
		{
			UpdateBasketHandlers(false);

			if (basketBarView != null)
			{
				basketBarView.BasketGuidePriceLabelFrameUpdate -= HandleBasketGuidePriceLabelFrameUpdate;
				basketBarView.RemoveFromSuperview();
			}
			if (searchHeaderBarView != null)
			{
				searchHeaderBarView.RemoveFromSuperview();
			}
			if (rightView != null)
			{
				rightView.RemoveFromSuperview();
			}
			if (leftView != null)
			{
				leftView.RemoveFromSuperview();
			}
		}

		/// <summary>
		/// After this the navigation item is null, so the update methods return early.
		/// </summary>
		public void Dispose()
		{
			DestroyNavBarViews();

			if (basketBarView != null)
			{
				basketBarView.Dispose();
				basketBarView = null;
			}
			if (searchHeaderBarView != null)
			{
				searchHeaderBarView.Dispose();
				searchHeaderBarView = null;
			}
			rightView = null;
			leftView = null;
			shopButton = null;
			groceryViewControllerDelegate = null;
			navigationController = null;
			navigationItem = null;
		}

		#endregion

		#region Search header

		private SearchHeaderBarView SearchHeader()
		{
			if (searchHeaderBarView == null)
			{
				// Loaded once; Initialise wires the search press here and the scan press to the
				// screen.
				searchHeaderBarView = UIViewExtensions.LoadViewFromNib(SearchHeaderBarNibName, null) as SearchHeaderBarView;
				searchHeaderBarView.Frame = new CGRect(0, 0, SearchHeaderWidth, NavBarHeight);
				searchHeaderBarView.Initialise(HandleSearchPressed, groceryViewControllerDelegate.HandleScanPressed);
			}
			return searchHeaderBarView;
		}

		/// <summary>
		/// Opens the search screen, keeping the search term of one already in the navigation stack.
		/// </summary>
		private void HandleSearchPressed(object sender, EventArgs e)
		{
			if (navigationController == null)
			{
				return;
			}

			bool keepSearchTerm = false;
			string searchTerm = string.Empty;
			// The first SearchViewController in the stack, from the bottom, supplies the term.
			foreach (UIViewController viewController in navigationController.ViewControllers)
			{
				SearchViewController searchViewController = viewController as SearchViewController;
				if (searchViewController != null)
				{
					searchTerm = searchViewController.LastSearchTerm();
					keepSearchTerm = true;
					break;
				}
			}
			// A new search screen is always pushed, unanimated, even when one is already in the
			// stack.
			navigationController.PushViewController(new SearchViewController(keepSearchTerm, searchTerm, false), false);
		}

		#endregion

		#region Basket bar

		private void CreateRightView()
		{
			// Created once. The price is filled straight away only when signed in; otherwise it
			// waits for the next BasketUpdated.
			if (basketBarView == null)
			{
				basketBarView = UIViewExtensions.LoadViewFromNib(BasketBarNibName, null) as BasketBarView;
				basketBarView.Frame = new CGRect(0, 0, BasketBarMinimumWidth, NavBarHeight);
				basketBarView.Initialise(groceryViewControllerDelegate.BasketButtonPressed);
				basketBarView.BasketGuidePriceLabelFrameUpdate += HandleBasketGuidePriceLabelFrameUpdate;

				IOSViewController viewController = groceryViewControllerDelegate as IOSViewController;
				if (viewController != null)
				{
					// Gives the screen a reference to the same basket bar.
					viewController.basketBarView = basketBarView;
				}

				if (GroceryIOC.Resolve<IGroceryController>().SignedIn())
				{
					UpdateBasketGuidePrice();
				}
			}

			if (rightView == null)
			{
				// Sized from the basket bar; LayoutRightView keeps the two widths in step whenever
				// the label frame changes.
				rightView = new UIView(new CGRect(0, 0, basketBarView.Frame.Width, NavBarHeight));
				rightView.BackgroundColor = UIColor.Clear;
			}
			LayoutRightView();
			// The bar is added and the view handed to the screen on every call, including when
			// both already exist.
			rightView.AddSubview(basketBarView);
			groceryViewControllerDelegate.RightButtonView(rightView);
		}

		private void LayoutRightView()
		{
			// Keeps the right view's position, matches its width to the bar and pins the bar at
			// the origin.
			rightView.Frame = new CGRect(rightView.Frame.X, rightView.Frame.Y, basketBarView.Frame.Width, NavBarHeight);
			basketBarView.Frame = new CGRect(0, 0, basketBarView.Frame.Width, NavBarHeight);
		}

		private void HandleBasketGuidePriceLabelFrameUpdate(CGRect newGuidePriceLabelFrame)
		{
			// Relaid out only while the bar sits inside this right view, not after it has been
			// taken out.
			if (rightView != null && basketBarView.Superview == rightView)
			{
				LayoutRightView();
			}
			if (searchHeaderBarView != null && showSearch)
			{
				searchHeaderBarView.ResizeSubView(ChangedGuidePriceLabelWidth());
			}
		}

		private void UpdateBasketHandlers(bool add)
		{
			if (basketHandlersAdded != add)
			{
				IBasketController basketController = GroceryIOC.Resolve<IBasketController>();
				if (add)
				{
					basketController.BasketUpdating += HandleBasketUpdating;
					basketController.BasketUpdated += HandleBasketUpdated;
				}
				else
				{
					basketController.BasketUpdating -= HandleBasketUpdating;
					basketController.BasketUpdated -= HandleBasketUpdated;
				}
				basketHandlersAdded = add;
			}
		}

		/// <summary>
		/// Ignored while the basket is hidden or the bar does not exist.
		/// </summary>
		private void HandleBasketUpdating()
		{
			if (basketBarView != null && showBasket)
			{
				basketBarView.BasketUpdating();
			}
		}

		/// <summary>
		/// The response is not read; the price comes from the controller's current basket.
		/// </summary>
		private void HandleBasketUpdated(ActionResponse response)
		{
			if (showBasket)
			{
				UpdateBasketGuidePrice();
			}
		}

		#endregion

		#region Left side

		/// <summary>
		/// The menu button (or the back button when the screen was pushed) with the shop button beside it.
		/// </summary>
		private void CreateLeftView()
		{
			UIButton menuButton;
			// More than one controller in the stack means this screen was pushed, so it gets the
			// back button.
			if (navigationController != null && navigationController.ViewControllers.Length > 1)
			{
				menuButton = CreateImageButton(BackButtonImage);
				menuButton.AccessibilityLabel = GroceryResources.Goback;
				menuButton.TouchUpInside += HandleBackPressed;
			}
			else
			{
				menuButton = CreateImageButton(MenuButtonImage);
				menuButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_OPEN_MAIN_MENU;
				menuButton.TouchUpInside += HandleMenuPressed;
			}

			shopButton = GaltatiaButtonExtensions.GaltatiaTextButton(GroceryResources.Avocado_MyOrders_Shop_Button_Title, UIFontExtensions.HelveticaNeueMediumFont(14), UIControlContentHorizontalAlignment.Left);
			// Placed right of the menu button with 10 points between and centred in the 44-point
			// bar. Worked case: a 30-wide menu button and a 40-high shop button give x 40 and y 2.
			shopButton.Frame = new CGRect(menuButton.Frame.Width + LeftButtonSpacing, (NavBarHeight - shopButton.Frame.Height) / 2, shopButton.Frame.Width, shopButton.Frame.Height);
			shopButton.TouchUpInside += HandleShopPressed;

			// As wide as the shop button's right edge. The menu button is not a subview; the
			// screen gets it through navBarLeftButton.
			leftView = new UIView(new CGRect(0, 0, shopButton.Frame.Right, NavBarHeight));
			leftView.BackgroundColor = UIColor.Clear;
			leftView.AddSubview(shopButton);

			IOSViewController viewController = groceryViewControllerDelegate as IOSViewController;
			if (viewController != null)
			{
				viewController.navBarLeftButton = menuButton;
			}
			groceryViewControllerDelegate.LeftButtonView(leftView);
		}

		private UIButton CreateImageButton(string imageName)
		{
			// The button takes the image's own size as its frame.
			UIImage image = UIImage.FromBundle(imageName);
			UIButton button = new UIButton(UIButtonType.Custom);
			button.SetImage(image, UIControlState.Normal);
			button.Frame = new CGRect(0, 0, image.Size.Width, image.Size.Height);
			button.BackgroundColor = UIColor.Clear;
			return button;
		}

		private void HandleMenuPressed(object sender, EventArgs e)
		{
			GaltatiaViewController viewController = groceryViewControllerDelegate as GaltatiaViewController;
			if (viewController != null)
			{
				viewController.OpenSideMenu();
			}
		}

		private void HandleBackPressed(object sender, EventArgs e)
		{
			if (navigationController != null)
			{
				navigationController.PopViewController(true);
			}
		}

		private void HandleShopPressed(object sender, EventArgs e)
		{
			// Replaces the current container with a new shop container through the app delegate.
			GaltatiaAppDelegate.Instance().SelectViewController(new ShowAllGroceryContainerbaseViewController());
		}

		#endregion
	}
}
