/*
 * Static colour and corner-radius values for dashboard views, each built on demand from
 * UIColorExtensions helpers or UIKit constants. Some methods return another method's result, so
 * changing the source changes both. Others repeat the same component values on their own and must
 * be changed together by hand.
 */
using System;
using UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    /// <summary>
    /// Every member is static; the public constructor holds no state and is not needed to use them.
    /// </summary>
    public class DashboardUIColorExtensions
    {
        public DashboardUIColorExtensions()
        {
        }

        #region Background for dashboard table view
        public static UIColor DashboardTableViewBackground()
        {
            return UIColorExtensions.CreateColor(217f, 217f, 225f);
        }
        #endregion

        #region Contextual Cell background
        public static UIColor DashboardContextualCellBackground()
        {
            return UIColor.White;
        }
        #endregion

        #region DashboardContextualCell Populated StateHeaders

        public static UIColor DashboardContextualCellHeaderBackgroundBooked()
        {
            // Shares its component values with DashboardCarouselInfoPanelBackgroundColorSelected
            // and FavouritesArrowColorSelected, which repeat the values rather than calling this
            // method.
            return UIColorExtensions.CreateColor(227, 241, 225);
        }
        
        public static UIColor DashboardContextualCellHeaderBackgroundAmend()
        {
            return UIColorExtensions.CreateColor(254, 250, 219);
        }

        public static UIColor DashboardSpecialOffersHeaderBackground()
        {
            // Returns the loading header colour, so the special offers header always matches it.
            return DashboardContextualCellHeaderBackgroundLoading();
        }

        public static UIColor DashboardContextualCellHeaderBackgroundLoading()
        {
            // The same value also feeds DashboardSpecialOffersHeaderBackground.
            return UIColorExtensions.CreateColor (238, 238, 238);
        }

        #endregion

        #region DashboardContextualCell Table Header Cell
        public static UIColor DashboardContextualCellHeaderBackground()
        {
            // Also returned by DashboardCarouselInfoPanelBackgroundColor, which calls this method
            // directly.
            return UIColorExtensions.GaltatiaPaleBlueColor();
        }
        #endregion

        #region DashboardContextualCell Table Header Cell drop shadows

        public static UIColor DashboardContextualCellHeaderDropShadow1()
        {
            // The first of a pair of header shadow colours; the second pair member uses larger
            // components.
            return UIColorExtensions.CreateColor (178, 178, 178);
        }
        
        public static UIColor DashboardContextualCellHeaderDropShadow2()
        {
            return UIColorExtensions.CreateColor (229, 229, 229);
        }

        #endregion

        #region DashboardContextualCell Table Header Cell label colour
        public static UIColor DashboardContextualCellHeaderColor()
        {
            return UIColorExtensions.CreateColor(0, 83, 159);
        }
        #endregion

        #region Drop shadow under each table cell
        public static UIColor DashboardCellDropShadow()
        {
            // The cell shadows also come as a pair, 152/152/158 and 195/195/202, while the button
            // shadow is a separate value between them.
            return UIColorExtensions.CreateColor(152, 152, 158);
        }
        public static UIColor DashboardButtonDropShadow()
        {
            return UIColorExtensions.CreateColor(102,102,102);
        }
        public static UIColor DashboardCellDropShadow2()
        {
            return UIColorExtensions.CreateColor(195, 195, 202);
        }
        #endregion

        #region Search bar and drop shadow
        public static UIColor DashboardSearchBarShadow()
        {
            // The first of a search bar shadow pair; the second uses larger components, and both
            // keep the last component above the first two.
            return UIColorExtensions.CreateColor(184, 184, 191);
        }

        public static UIColor DashboardSearchBarShadow2()
        {
            return UIColorExtensions.CreateColor(206, 206, 214);
        }
        #endregion

        #region Call to Action cell
        public static UIColor DashboardCTABackground()
        {
            // The primary call-to-action puts TextWhiteColor text on GaltatiaBlue; the Alt pair
            // swaps the roles, using GaltatiaBlue for the text over a light background.
            return UIColorExtensions.GaltatiaBlue();
        }

        public static UIColor DashboardCTABackgroundAlt()
        {
            return UIColorExtensions.CreateColor (237, 237, 247);
        }

        public static UIColor DashboardCTAColor()
        {
            return UIColorExtensions.TextWhiteColor();
        }

        public static UIColor DashboardCTAColorAlt()
        {
            return UIColorExtensions.GaltatiaBlue();
        }
        #endregion

        #region Dashboard Carousel Info Panel
        public static UIColor DashboardCarouselInfoPanelBackgroundColor()
        {
            // Calls the contextual header background, so the unselected info panel follows any
            // change to it.
            return DashboardContextualCellHeaderBackground();
        }

        public static UIColor DashboardCarouselInfoPanelBackgroundColorSelected()
        {
            // Repeats the booked header values instead of calling that method.
            return UIColorExtensions.CreateColor(227f, 241f, 225f);
        }

        public static UIColor FavouritesArrowColorSelected()
        {
            // Uses the same values as the selected info panel, written out as a separate call.
            return UIColorExtensions.CreateColor(227f, 241f, 225f);
        }
        #endregion

        #region Dashboard Favourites Arrow Color
        public static UIColor FavouritesArrowColor()
        {
            // The unselected arrow uses GaltatiaSegmentedBlue rather than the info panel's colour.
            return UIColorExtensions.GaltatiaSegmentedBlue();
        }
        #endregion

        #region UIKit Utilities, consts

        /// <summary>
        /// Corner radius for outer cell on the table view.
        /// </summary>
        /// <returns>The cell outer corner radius.</returns>
        public static float DashboardCellOuterCornerRadius()
        {
            // All three radii are 2.0, but they are kept as separate methods so that each one can
            // change without affecting the others.
            return 2.0f;
        }
            
		/// <summary>
		/// UI item corner radius (Color button + Product cell image)
		/// </summary>
		/// <returns>The cell U Item corner radius.</returns>
		public static float DashboardCellUIItemCornerRadius()
		{
			return 2.0f;
		}
            
		/// <summary>
		/// Button corner radius.
		/// </summary>
		/// <returns>The cell button corner radius.</returns>
		public static float DashboardCellButtonCornerRadius()
		{
			return 2.0f;
		}            


		/// <summary>
		/// Dashboard UI element border color (Image / Color button)
		/// </summary>
		/// <returns>The cell border color.</returns>
		public static UIColor DashboardCellBorderColor()
		{
			return UIColorExtensions.CreateColor(204f, 204f, 204f);
		}

		#endregion

    }
}
