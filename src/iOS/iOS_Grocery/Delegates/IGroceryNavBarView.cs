using System;
using UIKit;
using CoreGraphics;

namespace Grocery.iOS
{
    /// <summary>
    /// Buttons are set up through the init call and changed later through
    /// UpdateNavigationBarButtons.
    /// </summary>
    public interface IGroceryNavBarView
    {   
        //Init method - pass in references for the callbacks, and os items to hide/show
        void InitialiseNavigationBar(IGroceryViewController groceryViewControllerDelegate, UINavigationController navigationController, UINavigationItem navigationItem, bool showSearch, bool showLogo, bool showTitle, bool showShopButton, bool showBasket);

        //Set the navigation bar
        void ResetNavBar();

        void UpdateAmendBarStyle();

        //Update the buttons based on the properties passed into the conctructor
        void UpdateNavigationBarButtons( bool showSearch, bool showTitle, bool showTitleLogo, bool showBasket );

        //Update the title of the navigation bar
        void SetTitle(string title);

        /// <summary>
        /// Declared without inheriting IDisposable, so a using statement won't accept this type;
        /// call Dispose() explicitly.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Separate from Dispose(), so views can be removed without disposing the bar.
        /// </summary>
        void DestroyNavBarViews();

        void ShowSearchHeader();

        /// <summary>
        /// Returns nfloat, which matches the width of the native platform.
        /// </summary>
        nfloat ChangedGuidePriceLabelWidth();

        void UpdateBasketGuidePrice();

        BasketBarView GetBasketBarView();
    }
}
