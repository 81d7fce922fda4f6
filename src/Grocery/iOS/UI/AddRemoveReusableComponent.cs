/*
 * Provides a quantity stepper view: a remove button, a quantity label over a background image with
 * an "in basket" caption, and an add button. Initialise builds the subviews and must run before
 * any other member, since the rest dereference the controls it creates. Taps change the local
 * quantity, refresh the label and enable or disable the buttons, then notify the
 * IAddRemoveDelegate. UpdateQuantity lets the owner overwrite quantity and max from outside.
 * SetAddButtonState and SetRemoveButtonState keep each button's bool flag and its Enabled property
 * in step, and clamp them against the 0 floor and the max or 99 ceiling.
 */
using System;
using Foundation;
using Grocery.Resources;
using System.Drawing;
using UIKit;
using Galtatia.iOS.UI;
using Grocery.iOS;
using Galtatia.iOS.Utils;

using Grocery.Common;
using CoreGraphics;
using CoreAnimation;

namespace AddRemoveReuseableComponent
{
	/// <summary>
	/// The Register attribute exposes the class to the Objective-C runtime under this name, and the
	/// IntPtr constructor is used when the runtime creates the instance.
	/// </summary>
	[Register ("AddRemoveReusableComponent")]
	public class AddRemoveReusableComponent : UIView
	{		
        #region Member variables
        UIImageView quantityFieldBackgroundImageView;
        UILabel quantityField;
        UILabel inBasketLabel;
        UIButton addButton;
        UIButton removeButton;
        /// <summary>
        /// Local copy of the count; taps change it directly and UpdateQuantity overwrites it.
        /// </summary>
        int quantity;
		/// <summary>
		/// Upper limit for the count; after SetMax it is never 0.
		/// </summary>
		int max;
		readonly CGSize addButtonSize = new CGSize (55, 31);
		readonly CGSize removeButtonSize = new CGSize (30, 31);		
		IAddRemoveDelegate addRemoveDelegate;	
			
		/// <summary>
		/// These two flags, not the buttons' Enabled property, decide whether a tap changes the
		/// quantity; both start false.
		/// </summary>
		bool removeButtonState;
		bool addButtonState;
        #endregion
		
        #region Constructors
        // Called when created from unmanaged code
		public AddRemoveReusableComponent (IntPtr ptr) : base(ptr)
		{

		}
		
		// Called when created from code
		public AddRemoveReusableComponent ()
		{
		}
        #endregion

        /// <summary>
        /// Set the max. If max for some reason is 0, set it to 99.
        /// </summary>
		void SetMax(int maximum)
		{
			// A maximum of 0 becomes 99, so 0 → 99 and 5 → 5; the separate 99 ceiling in the state
			// checks still applies.
			max = maximum == 0 ? 99 : maximum;
		}
		
		/// <summary>
		/// Initialise the instance of a new component.
		/// </summary>		
		public void Initialise (IAddRemoveDelegate addRemoveDelegate, int quantity, int max, bool iPad = false, bool iPadDetailView = false)
		{			
		
			// Quantity filed and background
            quantityFieldBackgroundImageView = new UIImageView (new CGRect (30, Bounds.Y, 55, 31));
            quantityFieldBackgroundImageView.Image = UIImage.FromBundle("Images/PLP/button_add_remove_item_background.png");
            quantityFieldBackgroundImageView.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin;
            AddSubview (quantityFieldBackgroundImageView);

            quantityFieldBackgroundImageView.IsAccessibilityElement = true;
            
            // Starts at y 8; UpdateQuantity later moves it to y 5 for a zero count or y 0 when the
            // caption shows.
            quantityField = new UILabel (new CGRect (quantityFieldBackgroundImageView.Frame.X, 8, quantityFieldBackgroundImageView.Frame.Size.Width, 19));
            quantityField.TextAlignment = UITextAlignment.Center;
            quantityField.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin;
            AddSubview (quantityField);

			// Sits below the count at y 17 and stays hidden until UpdateQuantity receives a
			// nonzero quantity.
			inBasketLabel = new UILabel (new CGRect (quantityFieldBackgroundImageView.Frame.X, 17, quantityFieldBackgroundImageView.Frame.Size.Width, 10));
            inBasketLabel.TextAlignment = UITextAlignment.Center;
            inBasketLabel.Hidden = true;
            inBasketLabel.Font = UIFontExtensions.HelveticaBoldFont(9);
            inBasketLabel.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin;
            AddSubview(inBasketLabel);
			
            // Add button
            var addButtonImage = UIImage.FromBundle("Images/PLP/button_add_item_enabled.png");
            addButton = UIButtonExtensions.CreateButton(GroceryResources.ADD, UIFontExtensions.HelveticaNeueBoldFont(14), UIColor.White, addButtonSize, addButtonImage);
            addButton.SetBackgroundImage(UIImage.FromBundle("Images/PLP/button_add_item_disabled.png"), UIControlState.Disabled);
            addButton.SetBackgroundImage(UIImage.FromBundle("Images/PLP/button_add_item_pressed.png"), UIControlState.Highlighted);
			addButton.SetTitleColor(UIColorExtensions.GaltatiaUnavailableGrey(), UIControlState.Disabled); 
            addButton.Frame = new CGRect(85, 0, addButton.Frame.Width, addButton.Frame.Height);
            addButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM;

            // Remove button
            var removeButtonImage = UIImage.FromBundle("Images/PLP/button_remove_item_enabled.png");
            removeButton = UIButtonExtensions.CreateButton(string.Empty, UIFontExtensions.HelveticaNeueBoldFont(14), UIColor.White, removeButtonSize, removeButtonImage);
            removeButton.SetBackgroundImage(UIImage.FromBundle("Images/PLP/button_remove_item_disabled.png"), UIControlState.Disabled);
            removeButton.SetBackgroundImage(UIImage.FromBundle("Images/PLP/button_remove_item_pressed.png"), UIControlState.Highlighted);
            removeButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_REMOVE_ITEM;

            AddSubviews(addButton, removeButton);

            // Set colours
            quantityField.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            inBasketLabel.Text = GroceryResources.InBasket;
            inBasketLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                  
            // Must come after both buttons and the quantity label exist, since it sets IDs on
            // them.
            AddAccessibilityIDs();
			// quantity and max have to be stored before the state calls below, because both
			// setters read them.
			this.addRemoveDelegate = addRemoveDelegate;
			this.quantity = quantity;

			SetMax(max);
			
			// Examples with max 5: quantity 0 gives remove off and add on; quantity 5 gives add
			// off and remove on; quantity 3 enables both.
			if (this.quantity == 0){
                SetRemoveButtonState(false);
                SetAddButtonState(true);
            } else if (this.quantity >= this.max || this.quantity >= 99){
                SetAddButtonState(false);
                SetRemoveButtonState(true);
            } else {
                SetAddButtonState(true);
                SetRemoveButtonState(true);
            }
	
			// Add events	
            addButton.TouchUpInside += AddButtonPressed;   			
			removeButton.TouchUpInside += RemoveButtonPressed;   
			
			// The text is set only after the button states, so the label shows the count passed
			// in, not a clamped one.
			quantityField.Text = this.quantity.ToString();
			
			// iPad list layout: the remove button widens by 6, and the quantity widgets start at
			// its right edge and widen by 24 to 79. If the remove button sits at x 0, it ends at
			// 36, the quantity widgets span 36 to 115, and the add button starts at 115 and widens
			// by 7.
			if (iPad && !iPadDetailView)
			{
				removeButton.Frame = new CGRect (removeButton.Frame.X, removeButton.Frame.Y, removeButton.Frame.Width + 6, removeButton.Frame.Height);
				inBasketLabel.Frame = new CGRect (removeButton.Frame.Right, inBasketLabel.Frame.Y, inBasketLabel.Frame.Width + 24, inBasketLabel.Frame.Height);				
                quantityField.Frame = new CGRect (removeButton.Frame.Right, quantityField.Frame.Y, quantityField.Frame.Width + 24, quantityField.Frame.Height);
                quantityFieldBackgroundImageView.Frame = new CGRect (removeButton.Frame.Right, quantityFieldBackgroundImageView.Frame.Y, quantityFieldBackgroundImageView.Frame.Width + 24, quantityFieldBackgroundImageView.Frame.Height);
                addButton.Frame = new CGRect (quantityField.Frame.Right, addButton.Frame.Y, addButton.Frame.Width + 7, addButton.Frame.Height);
			
				// On iOS versions below 7 the caption is pushed down 1 point.
				if (AppDelegate.Instance().IOSVersion < 7){
					inBasketLabel.Frame = new CGRect(inBasketLabel.Frame.X, inBasketLabel.Frame.Y + 1, inBasketLabel.Frame.Width, inBasketLabel.Frame.Height);
				}
			}
			else if (iPad)
			{						
				// The detail view uses the same chain but widens the quantity widgets by 56
				// instead of 24. Non-iPad layouts keep the frames set above.
				if (iPadDetailView)
				{
					removeButton.Frame = new CGRect (removeButton.Frame.X, removeButton.Frame.Y, removeButton.Frame.Width + 6, removeButton.Frame.Height);
					inBasketLabel.Frame = new CGRect (removeButton.Frame.Right, inBasketLabel.Frame.Y, inBasketLabel.Frame.Width + 56, inBasketLabel.Frame.Height);
                    quantityField.Frame = new CGRect (removeButton.Frame.Right, quantityField.Frame.Y, quantityField.Frame.Width + 56, quantityField.Frame.Height);
                    quantityFieldBackgroundImageView.Frame = new CGRect (removeButton.Frame.Right, quantityFieldBackgroundImageView.Frame.Y, quantityFieldBackgroundImageView.Frame.Width + 56, quantityFieldBackgroundImageView.Frame.Height);
                    addButton.Frame = new CGRect (quantityField.Frame.Right, addButton.Frame.Y, addButton.Frame.Width + 7, addButton.Frame.Height);
				
					if (AppDelegate.Instance().IOSVersion < 7)
					{
						inBasketLabel.Frame = new CGRect(inBasketLabel.Frame.X, inBasketLabel.Frame.Y + 1, inBasketLabel.Frame.Width, inBasketLabel.Frame.Height);
					}
				}
			}			
		}
		
		/// <summary>
		/// Acts only when removeButtonState is set. It decrements first, then adjusts the buttons,
		/// then tells the delegate.
		/// </summary>
		public void RemoveButtonPressed(object sender, EventArgs e)
		{		
            if (removeButtonState)
            {              
				// Reaching 0 disables removal, and SetRemoveButtonState forces that whatever
				// argument it gets.
				if ((quantity = (quantity - 1)) <= 0)
				{
					SetRemoveButtonState(false);
				}
				
				// This is true only when the count has just stepped down from max; with max 5,
				// going 5 → 4 re-enables add.
				if(quantity == max - 1)
				{
					SetAddButtonState(true);
				}
					
                quantityField.Text = quantity.ToString();
                // Medium grey is the same colour UpdateQuantity uses while updating or
                // unavailable, so the count looks pending until the owner confirms it.
                quantityField.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                
				addRemoveDelegate.RemoveButtonPressed();
            }
		}
		
		public void AddButtonPressed(object sender, EventArgs e)
		{
            // A signed-out user gets the login screen instead, and the quantity is left unchanged.
            if (GroceryIOC.Resolve<IGroceryController>(null).SignedIn())
            {
                if (addButtonState)
                {
                    // With max 3, going 2 → 3 disables add; the 99 ceiling is not checked here.
                    if ((quantity = (quantity + 1)) == max)
                    {
                        SetAddButtonState(false);
                    }

                    // Going 0 → 1 re-enables the remove button.
                    if (quantity == 1)
                    {
                        SetRemoveButtonState(true);
                    }

                    quantityField.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                    quantityField.Text = quantity.ToString();
                }

                // The delegate is told about the tap even when addButtonState is false and the
                // count did not change.
                addRemoveDelegate.AddButtonPressed();
            }
			else
			{	
				if (iOSUtils.IsiPad)
				{
					// On iPad the modal is closed before login is shown.
					AppDelegate.Instance().CloseModalViewController(false);
				}
				
				GroceryIOC.Resolve<IUserManager>(null).ShowLogin();
			}
		}
		
        /// <summary>
        /// Replaces the local count and limit with the owner's values and redraws. Medium grey
        /// marks an update in progress or an unavailable item, and dark grey marks a settled count.
        /// </summary>
        public void UpdateQuantity(int quantity, int max, bool updating, bool available)
        {			
			this.quantity = quantity;
				
			SetMax(max);			
				
			if (updating || !available)
            {
                quantityField.TextColor = UIColorExtensions.GaltatiaMediumGrey();
            }
            else
            {
                quantityField.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            }
			
			// For a zero count the number is shown larger (19 at y 5) with no caption. A nonzero
			// count shrinks it to 16 at y 0 and shows the caption underneath.
			if (this.quantity == 0){
                SetRemoveButtonState(false);
                SetAddButtonState(true);

                quantityField.Frame = new CGRect(quantityField.Frame.X, 5, quantityField.Frame.Width, quantityField.Frame.Height);
                quantityField.Font = UIFontExtensions.HelveticaBoldFont(19);
                inBasketLabel.Hidden = true;
            }
            else
            {
                if (this.quantity >= this.max || this.quantity >= 99)
                {
                    SetAddButtonState(false);
                    SetRemoveButtonState(true);
                }
                else
                {
                    SetAddButtonState(true);
                    SetRemoveButtonState(true);
                }

                quantityField.Frame = new CGRect(quantityField.Frame.X, 0, quantityField.Frame.Width, quantityField.Frame.Height);
                inBasketLabel.Hidden = false;
                quantityField.Font = UIFontExtensions.HelveticaBoldFont(16);
            }
			
			quantityField.Text = this.quantity.ToString();
            // The accessibility label joins the count and the caption text with a comma, so the
            // background image reads both.
            quantityFieldBackgroundImageView.AccessibilityLabel = quantityField.Text + "," + inBasketLabel.Text;
        }
		
        /// <summary>
        /// Returns the displayed text rather than the int field. The two match after every path
        /// above, since each path sets the text from quantity.
        /// </summary>
        public string GetQuantity()
        {
            return quantityField.Text;           
        }
		
		/// <summary>
		/// A count of 0 or less always forces the button off. Otherwise the flag and Enabled change
		/// only when the request differs from the current flag.
		/// </summary>
		public void SetRemoveButtonState(bool enable)
		{	
			if (quantity <= 0)
			{
                removeButtonState = false;
				removeButton.Enabled = false;
			}
			else
			{
				if (removeButtonState != enable)
				{
                    removeButtonState = enable;
					removeButton.Enabled = enable;
				}
			}
		}
		
		public void SetAddButtonState(bool enable)
		{				
			// Enabling is allowed only below both max and 99; with max 150 and quantity 99, add is
			// forced off.
			if (quantity < max && quantity < 99)
			{
				if (addButtonState != enable)
                {
                    addButton.Enabled = enable;
                    addButtonState = enable;                    
				}
			}
            else
            {
                addButtonState = false;
                addButton.Enabled = false;
            }
		}

        // Various ids used in tests and fed to accessibility services
        void AddAccessibilityIDs() 
        {
            addButton.SetAccessibilityId("add_btn");
            removeButton.SetAccessibilityId("remove_btn");
            quantityField.SetAccessibilityId("quantityText");			
        }

        /// <summary>
        /// The base is disposed first. The label and image subviews are then disposed and their
        /// fields nulled, so any later use of them finds null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if(inBasketLabel != null)
                {
                    inBasketLabel.Dispose();
                    inBasketLabel = null;
                }

                if(quantityField != null)
                {
                    quantityField.Dispose();
                    quantityField = null;
                }

                if(quantityFieldBackgroundImageView != null)
                {
                    quantityFieldBackgroundImageView.Dispose();
                    quantityFieldBackgroundImageView = null;
                }
            }
        }
	}
}
