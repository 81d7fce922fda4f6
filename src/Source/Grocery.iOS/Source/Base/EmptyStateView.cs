/*
 * Lays out an empty-state panel made of an image, a title, an optional description and a shop
 * button, then shrinks the panel's own height so it ends at the button. Initialise writes to the
 * nib outlets, so they must already be connected before it is called. The button is built in code,
 * and a tap on it sends the app back to the home screen.
 */
using System;
using Foundation;
using CoreGraphics;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("EmptyStateView")]
    public partial class EmptyStateView : UIView
    {
        /// <summary>
        /// A large height bound for measuring the description, which leaves the label's width as
        /// the limit that wraps the text.
        /// </summary>
        private const float DefaultHeight = 1000f;

        #region Constructors
        
        public EmptyStateView (IntPtr handle) : base (handle)
        {
            
        }

        /// <summary>
        /// rect sets the starting frame, but its height is replaced below by the computed layout.
        /// </summary>
        public void Initialise(UIImage emptyImage ,string emptyTitle, string emptyMessage, bool showShop, CGRect rect) {
            
            Frame = rect;
            emptyImageView.Image = emptyImage;
            emptyMessageTitle.Text = emptyTitle;
            emptyMessageDescription.Text = emptyMessage;
            
            // Replaces whatever the shopNowButton outlet held with a new 130 by 30 button, first
            // placed at (95, 140); each call adds another button and another handler.
            shopNowButton = GaltatiaButtonExtensions.GaltatiaBlueButton (GroceryResources.Avocado_MyOrders_Shop_Button_Title, 
                                                               new CGSize(130, 30));
            shopNowButton.Frame = new CGRect (95, 140, shopNowButton.Frame.Width, shopNowButton.Frame.Height);
            shopNowButton.TouchUpInside += HandleShopButtonClicked;
            AddSubview (shopNowButton);

            // With a null or empty message, the description is hidden and the button sits 17
            // points below the bottom of the title.
            if (emptyMessage == string.Empty || emptyMessage == null)
            {
                emptyMessageDescription.Hidden = true;

                CGRect titleLabelFrame = shopNowButton.Frame;                
                titleLabelFrame.Y = emptyMessageTitle.Frame.Height+emptyMessageTitle.Frame.Y+17;
                shopNowButton.Frame = titleLabelFrame;

                CGRect superviewFrame = Frame;
                superviewFrame.Height = titleLabelFrame.Y + titleLabelFrame.Height;
                Frame = superviewFrame;
            }
            else
            {
                // Measures the message at the label's width. For example, a label at Y 60 that
                // measures 40 high becomes 41 high, so the button goes to 41 + 60 + 17 = 118 and
                // the panel ends at 118 + 30 = 148.
                nfloat height = StringHelpers.SizeWithBounds (emptyMessage, 
                                                                 emptyMessageDescription.Font, 
                                                                 new CGSize (emptyMessageDescription.Frame.Width, DefaultHeight)).Height; 
                
                emptyMessageDescription.Hidden = false;

                CGRect labelFrame = emptyMessageDescription.Frame;
                labelFrame.Height = height+1;
                emptyMessageDescription.Frame = labelFrame;

                CGRect titleLabelFrame = shopNowButton.Frame;
                titleLabelFrame.Y = labelFrame.Height + labelFrame.Y + 17;
                shopNowButton.Frame = titleLabelFrame;
                
                CGRect superviewFrame = Frame;
                superviewFrame.Height = titleLabelFrame.Y + titleLabelFrame.Height;
                Frame = superviewFrame;
            }

            // Hiding Shop Now Button
            if (showShop) 
            {
                // Hiding the button does not shrink the panel, because its space was already
                // counted in the height above.
                shopNowButton.Hidden = false; 
            }
            else
            {

                shopNowButton.Hidden = true; 
            }

            // Called last because the button only exists once it has been created above.
            AddAccessibilityIDs();
        }        
        #endregion

        #region Private Methods
        
        void AddAccessibilityIDs() {
            shopNowButton.SetAccessibilityId("shop_now_btn");
            emptyMessageTitle.SetAccessibilityId ("basket_empty_msg");
        }

        /// <summary>
        /// Handles the shop button clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args.</param>
        void HandleShopButtonClicked(object sender, EventArgs e)
        {
            AppDelegate.Instance().ResetToHomeScreen ();
        }
        #endregion
    }
}
