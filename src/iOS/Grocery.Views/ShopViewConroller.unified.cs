/*
 * Drives a three-level shop browser, super-department then department then aisle, in one table
 * with a header that grows by one 44-point row per level. SetupRanges supplies the top list;
 * RangeSelected moves down a level by copying the chosen range's children into departmentList or
 * aisleList, and at aisle level opens a shelf screen or hands the range to the navigation
 * delegate. Every level change goes through UpdateTableViewWithAnimation, which sets displayList
 * and shopHirerachy, redraws the header and reloads the table. The header buttons and the
 * ShopAllCategories and SuperDeparmtentPressed methods climb back up using the lists kept from
 * earlier choices.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using UIKit;
using ObjCRuntime;
using Galtatia.iOS.UI;
using NorleVio.Grocery.RestResults.Tactical;
using Galtatia.iOS.Utils;
using CoreAnimation;
using CoreGraphics;
using Grocery.Common;

namespace Grocery.iOS
{
	[Register("ShopViewConroller")]
	public class ShopViewConroller : UIViewController, IShopViewDelegate
	{
        /// <summary>
        /// The list the table shows now; RangeSelected indexes into it and RangeList returns it.
        /// Null until a non-null list reaches UpdateTableViewWithAnimation.
        /// </summary>
        private List<RangeBase> displayList;
        /// <summary>
        /// The list for each level is kept so the header buttons can go back up without asking for
        /// data again; departmentList and aisleList stay null until a choice at the level above
        /// fills them.
        /// </summary>
        private List<RangeBase> superDepartmentList = null;
        private List<RangeBase> departmentList = null;
        private List<RangeBase> aisleList = null;
		/// <summary>
		/// True from the start of a reload until the CATransaction completion block runs; read
		/// through IsUpdating.
		/// </summary>
		private bool updating = false;

		/// <summary>
		/// Header text for the top level, chosen in ViewDidLoad with a different resource on iPad.
		/// </summary>
		private string shopAllCategories = null;

		/// <summary>
		/// Built in code at zero size; CreateHeaderView and UpdateHeaderView give it its frame.
		/// </summary>
		private UIView headerView = new UIView (new CGRect(0, 0, 0, 0));
        private UIButton showAllCategories = new UIButton (UIButtonType.Custom);
		private UIButton subNav = new UIButton (UIButtonType.Custom);
        private UILabel presentSelection = new UILabel();
        private UIImageView labelBackgroundImage = new UIImageView(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"));
        /// <summary>
        /// When set, aisle choices go to this delegate instead of pushing a shelf screen.
        /// </summary>
        private IShopNavigation shopNavigationDelegate = null;

		public ShopViewConroller () : base ("ShopViewConroller", null)
		{
		}

		// this allows us to set the navigation delegate
		public void SetNavigationDelegate(IShopNavigation theShopNavigationDelegate)
		{
			shopNavigationDelegate = theShopNavigationDelegate;
		}

		/// <summary>
		/// The declaration order gives the ints GetShopHierarchy returns: 0 super-department, 1
		/// department, 2 aisle.
		/// </summary>
		private enum ShopHierarchy
		{
			superDepartment,
			department,
			aisle
		};

		private ShopHierarchy shopHirerachy = ShopHierarchy.superDepartment;

		/// <summary>
		/// Names of the last chosen super-department and department, used as header text and for
		/// analytics.
		/// </summary>
		private string currentSuperDepartment = string.Empty;
		private string currentDepartment = string.Empty;

		[Outlet]
		private UITableView ShopTableView { get; set; }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			this.View.SetAccessibilityId ("browseallgrocery_home_accessibility_id");

			this.View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground ();
            ShopTableView.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			// The header text has to be settled before CreateHeaderView, which copies it into the
			// button and label.
			shopAllCategories = Grocery.Resources.GroceryResources.Avocado_Shop_all_categories_Header;
           
			if (iOSUtils.IsiPad) {
				this.View.BackgroundColor = UIColor.White;
                ShopTableView.BackgroundColor = UIColor.White;
                shopAllCategories = Grocery.Resources.GroceryResources.Avocado_Shop_all_categories;
			}

            CreateHeaderView();

			// The source gets this controller and reads its state through the IShopViewDelegate
			// methods.
			ShopTableView.Source = new ShopTableViewSource (this);
            // An empty footer view keeps the table from drawing separators below the last row.
            ShopTableView.TableFooterView = new UIView(new CGRect(0, 0, 0, 0));

            // Stretches the table to the view's width and keeps its position and height.
            ShopTableView.Frame = new CGRect(ShopTableView.Frame.X, ShopTableView.Frame.Y, View.Frame.Width, ShopTableView.Frame.Height);
		}

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // Both names are set only once the user has chosen a department, so analytics report
            // the last place visited only then.
            if ((!String.IsNullOrEmpty(currentSuperDepartment)) && (!String.IsNullOrEmpty(currentDepartment)))
            {
                // if the user has visited a department and then has clicked on the logo set analytics to show the last deparement visited
                GroceryIOC.Resolve<IAnalyticsController>().SetDepartmentAndCategory(currentSuperDepartment, currentDepartment);
            }

            if (iOSUtils.IsiPad)
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Shop Menu", false);
            }
            else
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Shop", false);
            }
        }

		/// <summary>
		/// Stops animations and detaches, disposes and nulls each header view built in code, then
		/// clears the table's source so it no longer refers to this controller.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				if (ShopTableView != null) {
                    // remove background animations
                    ShopTableView.Layer.RemoveAllAnimations();
				}

				if (headerView != null) {
					headerView.Layer.RemoveAllAnimations ();
					headerView.RemoveFromSuperview ();
					headerView.Dispose ();
					headerView = null;
				}

				if (showAllCategories != null) {
					showAllCategories.Layer.RemoveAllAnimations ();
					showAllCategories.RemoveFromSuperview ();
					showAllCategories.Dispose ();
					showAllCategories = null;
				}

				if (subNav != null) {
					subNav.Layer.RemoveAllAnimations ();
					subNav.RemoveFromSuperview ();
					subNav.Dispose ();
					subNav = null;
				}

				if (presentSelection != null) {
					presentSelection.Layer.RemoveAllAnimations ();
					presentSelection.RemoveFromSuperview ();
					presentSelection.Dispose ();
					presentSelection = null;
				}

				if (labelBackgroundImage != null) {
					labelBackgroundImage.Layer.RemoveAllAnimations ();
					labelBackgroundImage.RemoveFromSuperview ();
					labelBackgroundImage.Dispose ();
					labelBackgroundImage = null;
				}

				if (View != null) {
					View.Layer.RemoveAllAnimations ();
				}

				ShopTableView.Source = null;
			}

			base.Dispose (disposing);
		}

		public void SetupRanges(List<RangeBase> superDptList)
		{
			// Must run before any selection, since RangeSelected indexes superDepartmentList at
			// the top level.
			superDepartmentList = superDptList;

            UpdateTableViewWithAnimation(superDepartmentList, ShopHierarchy.superDepartment);
		}

        /// <summary>
        /// Builds the first one-row header: background image, label with the all-categories text,
        /// and the all-categories button added last so it starts on top of them.
        /// </summary>
        private void CreateHeaderView()
		{
            View.AddSubview (headerView);

			headerView.BackgroundColor = UIColor.White;
			headerView.ClipsToBounds = true;
			View.ClipsToBounds = true;

            // Fixed 320-point width; UpdateHeaderView widens the button to the view on iPad.
            showAllCategories.Frame = new CGRect(0, 0, 320, 44);

            showAllCategories.SetTitle(shopAllCategories, UIControlState.Normal);
			showAllCategories.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
			showAllCategories.SetTitleColor (UIColorExtensions.GaltatiaSubMenuTextColour(), UIControlState.Normal);
			showAllCategories.SetTitleColor (UIColorExtensions.GaltatiaMenuSelectedColour(), UIControlState.Highlighted);
			showAllCategories.TitleEdgeInsets = new UIEdgeInsets (0, 14, 0, 0);
			showAllCategories.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            showAllCategories.SetBackgroundImage (UIImage.FromFile ("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Normal);
            showAllCategories.SetBackgroundImage (UIImage.FromFile ("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Highlighted);
            // Both header buttons only move back up through the lists kept earlier.
            showAllCategories.TouchUpInside += HandleShowAllCategoriesButtonPressed;

			subNav.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
			subNav.TitleEdgeInsets = new UIEdgeInsets (0, 14, 0, 0);
			subNav.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
            subNav.SetTitleColor (UIColorExtensions.GaltatiaSubMenuTextColour(), UIControlState.Normal);
			subNav.SetTitleColor (UIColorExtensions.GaltatiaMenuSelectedColour(), UIControlState.Highlighted);
            subNav.SetBackgroundImage(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Normal);
            subNav.SetBackgroundImage(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Highlighted);
			subNav.TouchUpInside += HandleDepartmentPressed;

			presentSelection.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
			presentSelection.TextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
            presentSelection.BackgroundColor = UIColor.Clear;

			// One 44-point row, the top-level height.
			headerView.Frame = new RectangleF (0, 0, 320, 44 );

            labelBackgroundImage.Frame = new CGRect(0, 0, View.Frame.Width, 44);
            headerView.AddSubview (labelBackgroundImage);
            presentSelection.Text = shopAllCategories;
            presentSelection.Frame = new CGRect(14, 0, View.Frame.Width - 20, 44);
			headerView.AddSubview (presentSelection);
			headerView.AddSubview (showAllCategories);
		}

        /// <summary>
        /// Lays out the header for the current level: 44 points for the top level, 88 for
        /// department, 132 for aisle, with rows for the all-categories button, the super-department
        /// button (aisle only) and the current selection label. AddSubview on a view already in the
        /// header moves it to the front, so the repeated calls set which view covers which.
        /// </summary>
        private void UpdateHeaderView()
        {
            // create the animation block
            UIView.Animate(.3f, () =>
            {
                switch (shopHirerachy)
                {
                    case ShopHierarchy.superDepartment:

                        headerView.Frame = new CGRect(0, 0, View.Frame.Width, 44);

                        labelBackgroundImage.Frame = new CGRect(0, 0, View.Frame.Width, 44);
                        // Bringing the background and label to the front covers the all-categories
                        // button, which stays in the header.
                        headerView.AddSubview (labelBackgroundImage);
                        presentSelection.Text = shopAllCategories;
                        presentSelection.Frame = new CGRect(14, 0, View.Frame.Width - 20, 44);
                        headerView.AddSubview (presentSelection);
                        headerView.ClipsToBounds = true;
                        break;
                    case ShopHierarchy.department:

                        // Department: button in the first row, chosen super-department as a label
                        // in the second.
                        headerView.Frame = new CGRect(0, 0, View.Frame.Width, 44 * 2);
                        headerView.AddSubview (showAllCategories);
                        labelBackgroundImage.Frame = new CGRect (0, 44, View.Frame.Width, 44);
                        headerView.AddSubview (labelBackgroundImage);
                        presentSelection.Text = currentSuperDepartment;
                        presentSelection.Frame = new CGRect (14, 44, View.Frame.Width - 20, 44);
                        headerView.AddSubview (presentSelection);

                        break;
                    case ShopHierarchy.aisle:

                        // Aisle: all-categories button, super-department button and chosen
                        // department label at y 0, 44 and 88.
                        headerView.Frame = new CGRect (0, 0, View.Frame.Width, 44 * 3);
                        headerView.AddSubview (showAllCategories);
                        subNav.Frame = new CGRect (0, 44, View.Frame.Width, 44);
                        subNav.SetTitle (currentSuperDepartment, UIControlState.Normal);
                        headerView.AddSubview (subNav);
                        labelBackgroundImage.Frame = new CGRect (0, 88, View.Frame.Width, 44);
                        headerView.AddSubview (labelBackgroundImage);
                        presentSelection.Text = currentDepartment;
                        presentSelection.Frame = new CGRect (14, 88, View.Frame.Width - 20, 44);
                        headerView.AddSubview (presentSelection);
                        break;
                }
            });


            // The animation block has already set the new frames by this point, so Frame.Height
            // here is the new height; only the width is changed.
            if (iOSUtils.IsiPad)
            {
                // redraw the headerview
                headerView.Frame = new CGRect(0, 0, View.Frame.Width, headerView.Frame.Height);
                showAllCategories.Frame = new CGRect(0, 0, View.Frame.Width, 44);
            }
            else
            {
                // need to recalculate the header view 320 as it may have an animation involved
                headerView.Frame = new CGRect(0, 0, 320, headerView.Frame.Height);
                showAllCategories.Frame = new RectangleF(0, 0, 320, 44);
            }

            // The table keeps its position and height and takes the view's width.
            ShopTableView.Frame = new CGRect(ShopTableView.Frame.X, ShopTableView.Frame.Y, View.Frame.Width, ShopTableView.Frame.Height);
        }

        /// <summary>
        /// Only button index 1 opens the login screen; any other button just closes the alert.
        /// </summary>
        private void HandleSignInAlert(object sender, UIButtonEventArgs e)
        {
			if (e.ButtonIndex == 1)
			{
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
        }

		public void HandleShowAllCategoriesButtonPressed(object sender, EventArgs e)
		{
			// Sets the level and scrolls the table back to the top.
			shopHirerachy = ShopHierarchy.superDepartment;
			UpdateTableViewWithAnimation(superDepartmentList, ShopHierarchy.superDepartment);
            ShopTableView.SetContentOffset(CGPoint.Empty, true);
		}

        public void HandleDepartmentPressed(object sender, EventArgs e)
        {
            // Shows the department list kept from the last super-department choice; if none was
            // chosen the list is null and nothing changes except the level field.
            shopHirerachy = ShopHierarchy.department;
            UpdateTableViewWithAnimation(departmentList, ShopHierarchy.department);
            ShopTableView.SetContentOffset(CGPoint.Empty, true);
        }

        #region Shop View Delegate Methods

		public int GetShopHierarchy()
		{
			return (int)shopHirerachy;
		}

        /// <summary>
        /// An index at or past the end of the shown list or the level's own list sets errorReceived
        /// and sends the app back to the home screen; a range with null children shows an error
        /// alert and leaves the level as it is.
        /// </summary>
        public void RangeSelected(int index)
        {
            bool errorReceived = false;

            switch (shopHirerachy)
            {
                case ShopHierarchy.superDepartment:
                    // At this level displayList is normally superDepartmentList itself, so both
                    // checks guard the same index; with 5 entries, index 5 fails.
                    if ((index >= displayList.Count) || (index >= superDepartmentList.Count))
                    {
                        errorReceived = true;
                    }
                    else
                    {
                        currentSuperDepartment = displayList[index].Name;
                        GroceryIOC.Resolve<IAnalyticsController>().TrackDepartment(currentSuperDepartment);

						RangeBase newRange = superDepartmentList [index];
						if (newRange.Ranges != null)
                        {
                            shopHirerachy = ShopHierarchy.department;
                            // The children are copied into a new list, which the header's
                            // department button returns to later.
                            departmentList = new List<RangeBase>(newRange.Ranges);
                            UpdateTableViewWithAnimation (departmentList, ShopHierarchy.department);
                            ShopTableView.SetContentOffset(CGPoint.Empty, true);
                        }
                        else
                        {
                            GaltatiaAppDelegate.Instance().ShowError (Grocery.Resources.GroceryResources.Error, Grocery.Resources.GroceryResources.Avocado_Shop_Error_Message);
                        }
                    }
                    break;

                case ShopHierarchy.department:
                    if ((index >= displayList.Count) || (index >= departmentList.Count))
                    {
                        errorReceived = true;
                    }
                    else
                    {
                        // The department name is stored before moving down so the header and
                        // analytics can show it.
                        currentDepartment = displayList[index].Name;
                        GroceryIOC.Resolve<IAnalyticsController>().TrackCategory(currentDepartment);

						RangeBase newRange = departmentList [index];
						if (newRange.Ranges != null)
                        {
                            shopHirerachy = ShopHierarchy.aisle;
                            aisleList = new List<RangeBase>(newRange.Ranges);

                            UpdateTableViewWithAnimation (aisleList, ShopHierarchy.aisle);
                            ShopTableView.SetContentOffset(CGPoint.Empty, true);
                        }
                        else
                        {
                            GaltatiaAppDelegate.Instance().ShowError(Grocery.Resources.GroceryResources.Error, Grocery.Resources.GroceryResources.Avocado_Shop_Error_Message);
                        }
                    }
                    break;

                case ShopHierarchy.aisle:
                    // Aisles have no children, so only the shown list is checked.
                    if (index >= displayList.Count)
                    {
                        errorReceived = true;
                    }
                    else
                    {
                        string rangeId = displayList[index].Id;
                        string rangeName = displayList[index].Name;

                        GroceryIOC.Resolve<IAnalyticsController>().TrackSubcategory(rangeName);

                        // Without a navigation delegate this controller must sit in a navigation
                        // controller to push the shelf screen.
                        if (shopNavigationDelegate == null)
                        {
                            UIViewController _shelfVC = GroceryIOC.Resolve<IGroceryViewControllerFactory>().ShelfViewController(rangeId, rangeName);
                            NavigationController.PushViewController(_shelfVC, true);
                        }
                        else
                        {
                            shopNavigationDelegate.RangeSelected(rangeId, rangeName);
                        }
                    }
                    break;
            }

            if (errorReceived)
            {
                AppDelegate.Instance().ResetToHomeScreen ();
            }
        }

		public List<RangeBase> RangeList()
		{
			return displayList;
		}

		public void ShopAllCategories()
		{
            // Same effect as the header buttons, for callers going through IShopViewDelegate.
            shopHirerachy = ShopHierarchy.superDepartment;
            UpdateTableViewWithAnimation(superDepartmentList, ShopHierarchy.superDepartment);
            ShopTableView.SetContentOffset(CGPoint.Empty, true);
		}

		public void SuperDeparmtentPressed()
		{
			shopHirerachy = ShopHierarchy.department;
            UpdateTableViewWithAnimation(departmentList, ShopHierarchy.department);
            ShopTableView.SetContentOffset(CGPoint.Empty, true);
		}

		public bool IsUpdating()
		{
			return updating;
		}

		#endregion


        /// <summary>
        /// A null list is ignored, leaving level, header and table unchanged. Otherwise the state
        /// is set first, then the header is redrawn and section 0 reloaded with a fade inside a
        /// CATransaction, whose completion block clears updating and reloads once more.
        /// </summary>
        private void UpdateTableViewWithAnimation(List<RangeBase> updateList, ShopHierarchy hierarchy)
        {
            if (updateList != null)
            {
                updating = true;

                CATransaction.Begin();
                CATransaction.CompletionBlock = () =>
                    {
                        updating = false;

                        var indexSect = NSIndexSet.FromIndex(0);
                        ShopTableView.ReloadSections(indexSect, UITableViewRowAnimation.Fade);
                        indexSect.Dispose();
                    };


                // Has to come before UpdateHeaderView and the reload, which both read the level
                // and the list.
                shopHirerachy = hierarchy;
                displayList = updateList;
                UpdateHeaderView();

                var indexSet = NSIndexSet.FromIndex(0);
                ShopTableView.ReloadSections(indexSet, UITableViewRowAnimation.Fade);
                indexSet.Dispose();

                CATransaction.Commit();



                // On iPad the preferred size is the header height plus 44 points per row: at aisle
                // level with 6 aisles, 132 + 6 × 44 = 396.
                if (iOSUtils.IsiPad)
                {
                    float dynamicHeaderViewHeight = 44;

                    if (shopHirerachy == ShopHierarchy.department)
                    {
                        dynamicHeaderViewHeight = 88;
                    }
                    else if (shopHirerachy == ShopHierarchy.aisle)
                    {
                        dynamicHeaderViewHeight = 132;
                    }

                    dynamicHeaderViewHeight += displayList.Count() * 44;

                    CGSize newSize = new CGSize(ShopTableView.ContentSize.Width, dynamicHeaderViewHeight);

                    // Only set on iOS 7 or later.
                    if (AppDelegate.Instance().IOSVersion >= 7)
                    {
                        //iOS 7 - use PreferredContentSize
                        // This is needed for the popover to resize correctly after the animation has completed
                        this.PreferredContentSize = newSize;
                    }
                }
            }
        }

		/// <summary>
		/// Disposes the table outlet and nulls it.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (ShopTableView != null) {
				ShopTableView.Dispose ();
				ShopTableView = null;
			}
		}
	}
}
