/*
 * Lays out and fills one basket row in a UIKit table: product image, title, guide price, price per
 * quantity, a message panel, substitution and picker-note buttons, and an add/remove quantity
 * control. InitialiseCellWithDelegate must run first, because it creates every subview and stores
 * the delegate that later taps forward to. After that, SetUpFields applies fonts and colours,
 * UpdateCell binds a BasketLineItemEntity and reads live quantities from the resolved
 * IBasketController, and SetMessageLabelSize sizes the message panel from a height the caller
 * supplies. Taps on the image, title, buttons and offers area are passed to the
 * IBasketTableViewSourceInterface together with the product id, the current item or the row index.
 */
using System;
using System.Linq;
using NorleVio.Grocery.Entity;
using Foundation;
using UIKit;
using Galtatia.iOS.UI;
using ObjCRuntime;
using CoreGraphics;
using Grocery.Common;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.Entity.Tactical;
using SDWebImage;

namespace Grocery.iOS
{
	/// <summary>
	/// Acts as the delegate of its AddRemoveReusableComponent, so quantity taps arrive here and are
	/// forwarded with the bound productId.
	/// </summary>
	public class BasketTableViewCell : UITableViewCell, AddRemoveReuseableComponent.IAddRemoveDelegate
	{
		IBasketTableViewSourceInterface basketTableViewSourceInterface;

		/// <summary>
		/// Origin and width of the message label; SetMessageLabelSize shifts it 4 points right and
		/// 2 up inside its background panel.
		/// </summary>
		float productMessageXOrigin = 10.0f;
		float productMessageYOrigin = 121;
		float productMessageWidth = 300;

		UIImageView 
		basketCellBG,
		productMessageBG,
		productImageView,
		rightArrowImage;
	
		/// <summary>
		/// Background panel origin and width, set slightly wider and further left than the label so
		/// the panel edges show around the text.
		/// </summary>
		float productMessageBGXOrigin = 4.75f;
	
		float productMessageBGYOrigin = 121;
	
		float productMessageBGWidth = 311;
		/// <summary>
		/// Row of the item last bound by UpdateCell; the tap handlers send indexPath.Row, so they
		/// depend on UpdateCell having run.
		/// </summary>
		NSIndexPath indexPath;
		UILabel productTitleLabel, productMessage, guidePriceLabel, productPricePerQuantity;
		UIScrollView productTitleScroller;
		UIButton substitutionButton,offersButton, pickerNoteButton;

		/// <summary>
		/// Reuse identifier and nib name shared by table registration and Create.
		/// </summary>
		public static readonly NSString Key = new NSString ("BasketTableViewCell");
		public static readonly UINib Nib = UINib.FromName ("BasketTableViewCell", NSBundle.MainBundle);

		public bool initialised = false;

		public BasketTableViewCell (IntPtr handle) : base (handle)
		{
		}


		#region - IAddRemoveDelegate 

		/// <summary>
		/// Forwards with productId, which is only set by UpdateCell.
		/// </summary>
		public void AddButtonPressed ()
		{
			this.basketCellTableViewSourceInterface.AddButtonPressed (productId);
		}

		public void RemoveButtonPressed ()
		{
			this.basketCellTableViewSourceInterface.RemoveButtonPressed (productId);
		}

		/// <summary>
		/// Passing true hides the control and false shows it.
		/// </summary>
		public void HideAddRemoveView (bool show)
		{
			this.addAndRemoveComponentView.Hidden = show;

		}
		#endregion

		protected void ShowProductDetail (UIGestureRecognizer sender)
		{
			this.basketCellTableViewSourceInterface.ShowProductDetailForIndex (indexPath.Row);
		}

		string productId;
		AddRemoveReuseableComponent.AddRemoveReusableComponent addAndRemoveComponentView;
		IBasketTableViewSourceInterface basketCellTableViewSourceInterface;

		/// <summary>
		/// Loads the nib and casts its first top-level object, so the nib's first object must be
		/// this cell type.
		/// </summary>
		static public BasketTableViewCell Create ()
		{
			return (BasketTableViewCell)Nib.Instantiate (null, null) [0];
		}

		/// <summary>
		/// Any LargeImagePath containing this text is treated as having no image, and the bundled
		/// placeholder is shown.
		/// </summary>
		const string noImage = "noimage";
		GaltatiaActivityView groceryActivity;
		/// <summary>
		/// Creates all subviews; SetUpFields, SetMessageLabelSize and UpdateCell dereference them
		/// and so must be called after this. Calling it twice adds a second set of subviews.
		/// </summary>
		public void InitialiseCellWithDelegate (IBasketTableViewSourceInterface basketCellInterface)
		{
			// set up fields
			this.basketCellBG = new UIImageView (new CGRect (this.Bounds.X, this.Bounds.Y, this.Bounds.Size.Width, this.Bounds.Height - 6));
			ContentView.AddSubview (basketCellBG);

			productMessageBG = new UIImageView ();
			ContentView.AddSubview (productMessageBG);

			this.productImageView = new UIImageView (new CGRect (12.0f, 12.0f, 65, 65));
			ContentView.AddSubview (productImageView);
				
			// The title scroller begins 73 points right of the image and 4 points above it, at
			// (85, 8) with a 222x42 area.
			productTitleScroller = new UIScrollView (new CGRect (this.productImageView.Frame.X + 73, this.productImageView.Frame.Y - 4, 222.0f, 42.0f));
			ContentView.AddSubview (productTitleScroller);

			productTitleLabel = new UILabel ();
			productTitleLabel.Lines = 2;

			productTitleScroller.AddSubview (productTitleLabel);


			productMessage = new UILabel ();
			productMessage.IsAccessibilityElement = true;
			productMessage.Lines = 4;
			ContentView.AddSubview (productMessage);

			// Guide price sits 142 points into the title column, at x 227 with width 81, so its
			// right edge is 308; UpdateCell keeps that right edge and narrows the label to fit the
			// text.
			this.guidePriceLabel = new UILabel (
				new CGRect (
					this.productTitleScroller.Frame.X + 142,
					this.productTitleScroller.Frame.Bottom + 2,
					81,
					21)
			);

			this.guidePriceLabel.TextAlignment = UITextAlignment.Right;
			ContentView.AddSubview (this.guidePriceLabel);

			this.productPricePerQuantity = new UILabel (
					new CGRect (
						this.productTitleScroller.Frame.X,
						this.guidePriceLabel.Frame.Y + 2,
						114,
						21)
			);

			this.productPricePerQuantity.TextAlignment = UITextAlignment.Left;
			ContentView.AddSubview (this.productPricePerQuantity);
			substitutionButton = new UIButton (UIButtonType.Custom);
			// Buttons sit 72 points under the image top, at y 84, level with the add/remove
			// control; the note button is 69 points to the right of the substitution button.
			this.substitutionButton.Frame = new CGRect (productImageView.Frame.X, productImageView.Frame.Y + 72, 65, 30);
			this.substitutionButton.Font = UIFontExtensions.HelveticaNeueMediumFont (12);
			this.substitutionButton.SetTitleColor (UIColorExtensions.GaltatiaTextBlue (), UIControlState.Normal);
			ContentView.AddSubview (this.substitutionButton);

			this.substitutionButton.Tag = 1001;


			pickerNoteButton = new UIButton (UIButtonType.Custom);
			pickerNoteButton.Frame = new CGRect (this.substitutionButton.Frame.X + 69, productImageView.Frame.Y + 72, 65, 30);
			this.pickerNoteButton.Font = UIFontExtensions.HelveticaNeueMediumFont (12);
			this.pickerNoteButton.SetTitleColor (UIColorExtensions.GaltatiaTextBlue (), UIControlState.Normal);
			ContentView.AddSubview (pickerNoteButton);

			this.pickerNoteButton.Tag = 1002;

			// Spinner placed over the image centre and shown while a remote image loads.
			groceryActivity = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			groceryActivity.Frame = new CGRect (34, 35, 20, 20);
			ContentView.AddSubview (groceryActivity);

			this.basketCellTableViewSourceInterface = basketCellInterface;
			addAndRemoveComponentView = new AddRemoveReuseableComponent.AddRemoveReusableComponent ();
			addAndRemoveComponentView.Frame = new CGRect (168, 84, 140, 30);

			ContentView.AddSubview (addAndRemoveComponentView);
			// Registers this cell as the component's delegate, so AddButtonPressed and
			// RemoveButtonPressed are called back.
			addAndRemoveComponentView.Initialise (this, 0, 99, false, false);

			productImageView.UserInteractionEnabled = true;
			// Scrolling is off, so the scroller only clips the title; the title label needs
			// interaction enabled for its tap recogniser to fire.
			productTitleScroller.ScrollEnabled = false;
			productTitleLabel.UserInteractionEnabled = true;
			// setup tap recognisers

			var tapRecogniserForImageView = new UITapGestureRecognizer ();
			// Each closure captures its own recogniser so it can pass it to ShowProductDetail; a
			// tap on the image or the title opens the same product detail.
			tapRecogniserForImageView.AddTarget (() => {
				this.ShowProductDetail (tapRecogniserForImageView);
			});
			productImageView.AddGestureRecognizer (tapRecogniserForImageView);

			var tapRecogniserForLabel = new UITapGestureRecognizer ();
			tapRecogniserForLabel.AddTarget (() => {
				this.ShowProductDetail (tapRecogniserForLabel);
			});
			productTitleLabel.AddGestureRecognizer (tapRecogniserForLabel);

			this.substitutionButton.SetTitle ("Sub", UIControlState.Normal);
			// Right insets keep the titles clear of the right part of the button background
			// images.
			this.substitutionButton.TitleEdgeInsets = new UIEdgeInsets (0, 0, 0, 20);
			this.pickerNoteButton.SetTitle ("Note", UIControlState.Normal);
			this.pickerNoteButton.TitleEdgeInsets = new UIEdgeInsets (0, 4, 0, 20);

			substitutionButton.TouchUpInside += SubstitutionButtonTapped;
			pickerNoteButton.TouchUpInside += PickerNoteButtonTapped;

			// productMessageBG has no frame yet, so this button starts empty; SetMessageLabelSize
			// later gives it the panel's frame so that the whole message panel can be tapped.
			offersButton = new UIButton (productMessageBG.Frame);
			offersButton.TouchUpInside += OfferButtonTapped;
			offersButton.IsAccessibilityElement = false;
			ContentView.AddSubview (offersButton);
			offersButton.Hidden = true;

			// Arrow stays hidden until UpdateCell finds a missed-promotion message;
			// SetMessageLabelSize moves it to the panel's lower part.
			UIImageView rightArrow = new UIImageView (new CGRect (231, 152, 21, 26));
			rightArrow.Image = UIImage.FromBundle ("Images/Basket/arrow_right.png");
			rightArrowImage = rightArrow;
			ContentView.AddSubview (rightArrowImage);
			rightArrowImage.Hidden = true;
		}

		void PickerNoteButtonTapped (object sender, EventArgs e)
		{
			// Passes the bound item and an empty rect; the table source decides where the popup
			// appears.
			this.basketCellTableViewSourceInterface.ShowPickerNotePopUP (currentItem, CGRect.Empty, indexPath.Row);

		}

		void SubstitutionButtonTapped (object sender, EventArgs e)
		{

			this.basketCellTableViewSourceInterface.ShowSubstitutionPopUP (currentItem, CGRect.Empty, indexPath.Row);
		}

		/// <summary>
		/// Only styles existing subviews, so it must follow InitialiseCellWithDelegate; UpdateCell
		/// may later replace the title colour and the background image.
		/// </summary>
		public void SetUpFields ()
		{
			guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			guidePriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (19);

			productPricePerQuantity.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			productPricePerQuantity.Font = UIFontExtensions.HelveticaNeueFont (13);

			productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			productTitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
            
			productMessage.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

			productMessage.BackgroundColor = UIColor.White;
			basketCellBG.Image = UIImage.FromBundle ("Images/PLP/product_added_to_basket_panel.png")
                                        .CreateResizableImage (new UIEdgeInsets (5, 5, 5, 5));
		}

		/// <summary>
		/// Grows the height by 1 when it is non-zero, then by 8 more if the result exceeds 35: 20
		/// becomes 21, 34 becomes 35, and 40 becomes 49. A zero height stays zero, which collapses
		/// the panel.
		/// </summary>
		public void SetMessageLabelSize (CGSize messageSize, CGRect cellRect)
		{
			if (messageSize.Height != 0)
				messageSize.Height = messageSize.Height + 1;
			if (messageSize.Height > 35)
				messageSize.Height = messageSize.Height + 8;
			
			productMessageBG.Frame = new CGRect (
                productMessageBGXOrigin,
                productMessageBGYOrigin,
                productMessageBGWidth,
                messageSize.Height);
                
			var bgImage = UIImage.FromBundle ("Images/PLP/panel_yellow_restricted_delivery_stretchable.png")
                                          .CreateResizableImage (new UIEdgeInsets (3, 3, 3, 3));
			productMessageBG.Image = bgImage;
			productMessageBG.BackgroundColor = UIColor.Clear;
			productMessage.BackgroundColor = UIColor.Clear;
			productMessage.Frame = new CGRect (
                productMessageXOrigin + 4,
                productMessageYOrigin - 2,
                productMessageWidth,
                messageSize.Height);


			// Only the size follows cellRect; the origin kept from InitialiseCellWithDelegate is
			// unchanged.
			basketCellBG.Frame = new CGRect (
                basketCellBG.Frame.X,
                basketCellBG.Frame.Y,
                cellRect.Width,
                cellRect.Height
			);

			offersButton.Frame = productMessageBG.Frame;
			// Places the arrow 30 points above the panel bottom; with a height of 49 its y is 121
			// + 49 - 30 = 140.
			rightArrowImage.Frame = new CGRect (240, productMessageYOrigin + messageSize.Height - 30, rightArrowImage.Frame.Width, rightArrowImage.Frame.Height);
		}



		BasketLineItemEntity currentItem = null; 




		/// <summary>
		/// Resets the offers button and arrow at the start, because a reused cell may still show
		/// them from a previous item.
		/// </summary>
		public void UpdateCell (BasketLineItemEntity item, NSIndexPath indexPath)
		{
			this.indexPath = indexPath;
			currentItem = item;
			var needToDisableSubstitutionControll = false;
			var needToDisableNotForPersonelShopperControll = false;
			this.rightArrowImage.Hidden = true;
			this.offersButton.Hidden = true;

			// The displayed quantity adds the value of BasketItemUpdateQuantityWithId to the
			// stored basket quantity, so 2 and 1 show as 3.
			int quantityInBasket = GroceryIOC.Resolve<IBasketController>(null).BasketQuantityForProductWithId (item.ProductId);
			var ItemUpdateQuantity = GroceryIOC.Resolve<IBasketController>(null).BasketItemUpdateQuantityWithId (item.ProductId);
			quantityInBasket = quantityInBasket + ItemUpdateQuantity;


			UIImage normalDisplay = null;
			var updating = GroceryIOC.Resolve<IBasketController>(null).IsBasketItemUpdatingWithId (item.ProductId);
			this.addAndRemoveComponentView.UpdateQuantity (quantityInBasket, item.MaximumPurchaseQuantity, updating, item.IsAvailable);

			// Availability chooses the panel image, the title colour and the guide price
			// visibility; available items use a different panel once their quantity is above zero.
			if (item.IsAvailable) {
				this.guidePriceLabel.Hidden = false;
				this.productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
				if (quantityInBasket > 0) {
					normalDisplay = UIImage.FromBundle ("Images/PLP/product_added_to_basket_panel.png")
                                           .CreateResizableImage (new UIEdgeInsets (5, 5, 5, 5));
				
				} else {

					normalDisplay = UIImage.FromBundle ("Images/PLP/product_default_panel.png")
                                           .CreateResizableImage (new UIEdgeInsets (5, 5, 5, 5));
				}
			} else {
				// Unavailable items hide both the substitution and the note buttons unless the app
				// option below hides them anyway.
				needToDisableSubstitutionControll = true;
				needToDisableNotForPersonelShopperControll = true;
				this.guidePriceLabel.Hidden = true;
				this.productTitleLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
				normalDisplay = UIImage.FromBundle ("Images/PLP/product_unavailable_panel.png")
                    .CreateResizableImage (new UIEdgeInsets (5, 5, 5, 5));
			}
			this.basketCellBG.Image = normalDisplay;

		
			productId = item.ProductId;

			var itemMessage = string.Empty;


			// A tooltip alone is shown as it is. A message alone may become the promotion text.
			// When both are present they are joined as "Message. ToolTip.".
			if (string.IsNullOrEmpty (item.Message)) {
				if (!string.IsNullOrEmpty (item.ToolTip))
				{
					itemMessage = item.ToolTip;
					productMessage.Text = itemMessage;
					productMessage.Font = UIFontExtensions.HelveticaNeueFont (13);
				}
				
			}
			else {
				if (string.IsNullOrEmpty (item.ToolTip)) {

					// Builds styled text: the message text before its first period is grey, the
					// period keeps the grey set at construction, and everything after it uses the
					// red link style. Two fixed sentences follow. With no period, the index is the
					// last character, so the red range starts at the end and has length zero.
					if (item.Message.Contains ("missed a promotion. Any") || item.Message.Contains ("missed a promotion"))
					{
						this.offersButton.Hidden = false;
						this.rightArrowImage.Hidden = false;
						var index = item.Message.IndexOf (".");
						if (index < 0)
							index = item.Message.Length - 1;

						var buyBag = new NSMutableAttributedString (String.Empty);
						var regularGreyFont = new UIStringAttributes { ForegroundColor = UIColorExtensions.GaltatiaDarkGrey (), Font = UIFontExtensions.HelveticaNeueRegularFont (13) };
						var regularTextLink = new UIStringAttributes { ForegroundColor = UIColorExtensions.GaltatiaRed (), Font = UIFontExtensions.HelveticaNeueMediumFont (13) };
						var regularRedFont = new UIStringAttributes { ForegroundColor = UIColorExtensions.CreateColor (0, 83, 159), Font = UIFontExtensions.HelveticaNeueRegularFont (13) };
						var part1 = new NSMutableAttributedString (item.Message, regularGreyFont);
						part1.AddAttributes (regularGreyFont, new NSRange (0, index));
						part1.AddAttributes (regularTextLink, new NSRange (index + 1, item.Message.Length - (index + 1)));
						var part2 = new NSMutableAttributedString (" To qualify increase the quantity.", regularGreyFont);
						var part3 = new NSMutableAttributedString ("\nOr add another product to your basket.", regularRedFont);
						buyBag.Append (part1);
						buyBag.Append (part2);
						buyBag.Append (part3);

						var stringAttribute = new UIStringAttributes ();
						var paragraph = new NSMutableParagraphStyle ();
						paragraph.LineSpacing = 1.0f;
						stringAttribute.ParagraphStyle = paragraph;
						var range = new NSRange (0, buyBag.Length);
						buyBag.AddAttributes (stringAttribute, range);
						// itemMessage stays empty on this path, so the capitalising block below
						// leaves this attributed text in place.
						productMessage.AttributedText = buyBag;
							


					}
					else
					{
						itemMessage = item.Message;
						productMessage.Text = itemMessage;
						productMessage.Font = UIFontExtensions.HelveticaNeueFont (13);
					}
				} else {
					// Adding the char ' ' to a string concatenates it, so "A" and "B" give "A.
					// B.".
					itemMessage = item.Message + "." + ' ' + item.ToolTip + ".";
					productMessage.Text = itemMessage;
					productMessage.Font = UIFontExtensions.HelveticaNeueFont (13);
				}
			}

			// Trims the message and upper-cases its first character, so " low stock" becomes "Low
			// stock"; the check ensures First() has a character to read after the trim.
			if (!String.IsNullOrEmpty (itemMessage)) {				
				itemMessage = itemMessage.Trim ();
				var first = itemMessage.First ();
				itemMessage = first.ToString ().ToUpper () + String.Join ("", itemMessage.Skip (1));
				productMessage.Text = itemMessage;
				productMessage.Font = UIFontExtensions.HelveticaNeueFont (13);
			}

			productTitleLabel.Text = item.Name;
			guidePriceLabel.Text = GroceryFormatter.FormatCurrency (item.BasketLineGuidePrice);

			var productGuidePriceSize = StringHelpers.SizeWithoutBounds (this.guidePriceLabel.Text, this.guidePriceLabel.Font);
			var productGuidePriceFrame = this.guidePriceLabel.Frame;
			// Keeps the right edge fixed and sets the width to the measured text; for a
			// 50-point-wide price, x becomes 308 - 50 = 258. The next binding reads this frame's
			// Right, so the edge stays at 308.
			this.guidePriceLabel.Frame = new CGRect (
				productGuidePriceFrame.Right - productGuidePriceSize.Width,
				productGuidePriceFrame.Top,
				productGuidePriceSize.Width,
				productGuidePriceFrame.Height
			); 

			// Removes every parenthesis and space, so "(1.20 per kg)" becomes "1.20perkg"; a null
			// description clears the label.
			if (item.PriceDescription != null) {
				String priceString = item.PriceDescription;
				priceString = priceString.Replace ("(", String.Empty);
				priceString = priceString.Replace (")", String.Empty);
				priceString = priceString.Replace (" ", String.Empty);
				productPricePerQuantity.Text = priceString;
			} else {
				productPricePerQuantity.Text = String.Empty;
			}

			// The spinner is hidden by default and only shown while a remote image is requested;
			// the completion handler hides it again.
			groceryActivity.Alpha = 0;
			if (!String.IsNullOrEmpty (item.LargeImagePath) && !item.LargeImagePath.Contains (noImage)) {
				groceryActivity.Alpha = 1;
				groceryActivity.StartAnimating ();
				productImageView.SetImage (new NSUrl (item.LargeImagePath), HandleSDWebImageCompletionHandler);

			} else {
				productImageView.Image = UIImage.FromBundle ("Images/PLP/image_unvailable_thumbnail_small.png");
			}
			

			addAndRemoveComponentView.SetAddButtonState (item.IsAddEnabled);
			addAndRemoveComponentView.SetRemoveButtonState (item.IsDeleteEnabled);

			// For unavailable items, Remove is enabled whatever IsDeleteEnabled says.
			if (!item.IsAvailable) {
				addAndRemoveComponentView.SetRemoveButtonState (true);
			}

			// The title is measured at the 222-point scroller width and capped at 39 points, which
			// keeps it within the 42-point scroller.
			var productTitleSize = StringHelpers.SizeWithBounds (this.productTitleLabel.Text, this.productTitleLabel.Font, new CGSize (222, 1000));
			var productTitleLabelYOrigin = 0;
			if (productTitleSize.Height > 39) {
				productTitleSize.Height = 39;
			} 
			if (AppDelegate.Instance ().IOSVersion < 7) {
				productTitleLabelYOrigin -= 1;
			}

			// Substitution buttons use the active background only when the option is
			// NoSubstitutions; picker-note buttons are active when a note exists.
			if (item.SubstitutionValue == SubstitutionOption.NoSubstitutions) {
				substitutionButton.SetBackgroundImage (UIImage.FromBundle ("Images/Basket/bg_substitutions_active.png"), UIControlState.Normal);
			} else {
				substitutionButton.SetBackgroundImage (UIImage.FromBundle ("Images/Basket/bg_substitutions_inactive.png"), UIControlState.Normal);
			}

			if (string.IsNullOrEmpty (item.NoteForPersonalShopper)) {
				pickerNoteButton.SetBackgroundImage (UIImage.FromBundle ("Images/Basket/bg_picker_notes_inactive.png"), UIControlState.Normal);		
			} else {
				pickerNoteButton.SetBackgroundImage (UIImage.FromBundle ("Images/Basket/bg_picker_notes_active.png"), UIControlState.Normal);
			}

			productTitleScroller.ContentSize = new CGSize (222, productTitleSize.Height);
			productTitleLabel.Frame = new CGRect (0, productTitleLabelYOrigin, 222, productTitleSize.Height);
			this.AddAccessibilityIDs ();

			// When the app option is set, both buttons are hidden whatever the item's
			// availability.
			if (GroceryIOC.Resolve<IAppOptions>(null).GetApplicationOption (ApplicationOption.HideSubstituteAndPickerNote)) {
				this.substitutionButton.Hidden = true;					
				this.pickerNoteButton.Hidden = true;
			} else {
				this.substitutionButton.Hidden = needToDisableSubstitutionControll;					
				this.pickerNoteButton.Hidden = needToDisableNotForPersonelShopperControll;
			} 

		}

		/// <summary>
		/// Runs the spinner updates on the main thread because UIKit views may only be changed
		/// there; the image, error and cache type are ignored.
		/// </summary>
		void HandleSDWebImageCompletionHandler (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if (groceryActivity != null) {
				InvokeOnMainThread (() => {
					groceryActivity.Alpha = 0;
					groceryActivity.StopAnimating ();
				}
				);
			}
		}

		/// <summary>
		/// Reached only when the offers button is visible, which UpdateCell allows for
		/// missed-promotion messages.
		/// </summary>
		public void OfferButtonTapped (object sender, EventArgs e)
		{

			basketCellTableViewSourceInterface.ShowOffersViewController (currentItem);
		}

		void HandleSDWebImageDownloaderProgressHandler (int receivedSize, int expectedSize)
		{
			if (groceryActivity != null) {
				InvokeOnMainThread (() => {
					groceryActivity.Alpha = 1;
					groceryActivity.StartAnimating ();
				}
				);
			}
		}

		/// <summary>
		/// Gives the controls fixed identifiers; it is called on every UpdateCell, so a reused cell
		/// keeps the same identifiers.
		/// </summary>
		void AddAccessibilityIDs ()
		{
			
			this.substitutionButton.SetAccessibilityId ("table_cell_substitute_item_btn");
			this.pickerNoteButton.SetAccessibilityId ("table_cell_pickernote_btn");
			this.productImageView.SetAccessibilityId ("pro_img");
			this.productTitleLabel.SetAccessibilityId ("pro_title");
		}

		#region IDispose implementation

		/// <summary>
		/// Disposes each subview field and sets it to null; any later call to SetUpFields,
		/// SetMessageLabelSize or UpdateCell would then dereference null.
		/// </summary>
		public void Dispose ()
		{
			if (basketCellBG != null) {
				basketCellBG.Dispose ();
				basketCellBG = null;
			}

			if (guidePriceLabel != null) {
				guidePriceLabel.Dispose ();
				guidePriceLabel = null;
			}

			if (productImageView != null) {
				productImageView.Dispose ();
				productImageView = null;
			}

			if (productMessage != null) {
				productMessage.Dispose ();
				productMessage = null;
			}

			if (productMessageBG != null) {
				productMessageBG.Dispose ();
				productMessageBG = null;
			}

			if (productPricePerQuantity != null) {
				productPricePerQuantity.Dispose ();
				productPricePerQuantity = null;
			}

			if (productTitleLabel != null) {
				productTitleLabel.Dispose ();
				productTitleLabel = null;
			}

			if (productTitleScroller != null) {
				productTitleScroller.Dispose ();
				productTitleScroller = null;
			}

			if (substitutionButton != null) {
				substitutionButton.Dispose ();
				substitutionButton = null;
			}

			if (pickerNoteButton != null) {
				pickerNoteButton.Dispose ();
				pickerNoteButton = null;
			}

			if (offersButton != null) {
				offersButton.Dispose ();
				offersButton = null;
			}

			if (rightArrowImage != null) {
				rightArrowImage.Dispose ();
				rightArrowImage = null;
			}
		}



		#endregion


	}
}
