/*
 * Displays one product row: a cell whose subviews are all built in code, showing the product
 * image, title, split price, message banner, offer badge and a quantity add/remove control.
 * InitialiseCellWithDelegate must run first and once, because every other method uses the views it
 * creates and the source interface it stores. UpdateCell loads a product entity, reads basket
 * state from the basket controller, and saves the product id, shelf id, index path and item. The
 * later tap handlers send these back to the source interface. SetJustCheckingCellBG has to run
 * before SetUpChooseItemFrame and SetMessageLabelSize, since both reload the background from the
 * path it saves.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using SDWebImage;
using Grocery.Common;
using NorleVio.Grocery.Entity.Tactical;
using CoreGraphics;
using MonoTouch.Dialog.Utilities;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	/// <summary>
	/// The cell passes itself to the add/remove component as its delegate. AddButtonPressed and
	/// RemoveButtonPressed then hand the product id on to the source interface.
	/// </summary>
	public class JustCheckingTableCell : UITableViewCell,AddRemoveReuseableComponent.IAddRemoveDelegate
	{
		/// <summary>
		/// This is an invisible custom button laid over the message banner. It is shown only for
		/// missed-promotion messages, and a tap on it opens the offers for currentItem.
		/// </summary>
		private UIButton missedOfferMessageButton;
		private UIImageView justCheckingCellBG;
		private UIImageView productImageView;
		/// <summary>
		/// Scrolling is turned off, so this view only clips the two-line title to a 222 x 42 box.
		/// </summary>
		private UIScrollView productTitleScroller;
		private UILabel productTitleLabel;
		private UIImageView productMessageBG;
		private UIImageView rightArrowImage;
		private UILabel productMessage;
		private UIImageView offerOrNewImageView;
		private UILabel productPrice;
		private UILabel productPricePerQuantity;
		private UIImageView chooseItemBG;
		private UILabel chooseItem;
		private UIImageView chooseItemArrow;


		const string OfferBannerImagePath = "Images/PLP/offer_label.png";
		/// <summary>
		/// This receives every user action from the cell: add, remove, offer tap and choose-item
		/// tap.
		/// </summary>
		IJustCheckingTableViewSourceInterface justCheckingCellTableViewSourceInterface;
		string itemImagePath;
		/// <summary>
		/// SetJustCheckingCellBG saves this path so the layout methods can load the same image
		/// again as a resizable image.
		/// </summary>
		string cellBGPath;
		UIImage productImage;
		/// <summary>
		/// UpdateCell stores these three values, and OnChooseItemTapped sends them back unchanged.
		/// </summary>
		NSIndexPath indexPath;
		string shelfID;
		string productId;

		AddRemoveReuseableComponent.AddRemoveReusableComponent addAndRemoveComponentView;

		/// <summary>
		/// An image URL that contains this text shows the bundled placeholder and is not
		/// downloaded.
		/// </summary>
		const string NoImage = "noimage";
		public bool initialised = false;

		GaltatiaActivityView groceryActivity;
		JustCheckingProductEntity currentItem;

		/// <summary>
		/// The nib is loaded once for the type. Create takes the first top-level object of the nib
		/// and casts it, so that object must be this cell class.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName ("JustCheckingTableCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("JustCheckingTableCell");

		public JustCheckingTableCell (nint handle) : base (handle)
		{
		}

		public static JustCheckingTableCell Create ()
		{
			return (JustCheckingTableCell)Nib.Instantiate (null, null) [0];
		}


		/// <summary>
		/// All frames are computed from Bounds at the time of the call, so the cell must already
		/// have its size. Each call adds a new set of subviews, so it runs once per cell.
		/// </summary>
		public void InitialiseCellWithDelegate(IJustCheckingTableViewSourceInterface justCheckingCellInterface){
			
			justCheckingCellBG = new UIImageView (new CGRect (Bounds.X, Bounds.Y, Bounds.Size.Width, Bounds.Height));
			ContentView.AddSubview(justCheckingCellBG);

			productImageView = new UIImageView(new CGRect(12,12,65,65));
			ContentView.AddSubview(productImageView);

			offerOrNewImageView = new UIImageView(new CGRect(4,4,45,45));
			ContentView.AddSubview(offerOrNewImageView);

			// The title box starts just right of the image: x = 12 + 73 = 85, y = 12 - 4 = 8.
			productTitleScroller = new UIScrollView (new CGRect(productImageView.Frame.X + 73, productImageView.Frame.Y - 4, 222, 42));
			ContentView.AddSubview(productTitleScroller);

			productTitleLabel = new UILabel ();
			productTitleLabel.Lines = 2;
			productTitleScroller.AddSubview(productTitleLabel);

			productMessageBG = new UIImageView();
			// The message banner starts at the bottom edge with zero height. SetMessageLabelSize
			// and ReduceMessageLabelYCoord later give it its size and position.
			productMessageBG.Frame = new CGRect (5, Bounds.Height, Bounds.Width - 9, 0);
			ContentView.AddSubview(productMessageBG);

			productMessage = new UILabel ();
			productMessage.Frame = new CGRect (productMessageBG.Frame.X + 5, Bounds.Height, productMessageBG.Frame.Width - 11, 0);	
			productMessage.Lines = 4;
			productMessage.IsAccessibilityElement = true;
			ContentView.AddSubview(productMessage);

			// The price sits under the title box: x = 85 + 143 = 228 and y = (8 + 42) + 11 = 61.
			// It is right-aligned in 81 pt, so its text ends at x 309.
			productPrice = new UILabel (new CGRect (productTitleScroller.Frame.X + 143, productTitleScroller.Frame.Bottom + 11, 81, 21));
			productPrice.TextAlignment = UITextAlignment.Right;
			ContentView.AddSubview(productPrice);

			// The per-quantity text starts at the title's x, 7 pt above the price (y 54), in a 160
			// pt width that stops before the price.
			productPricePerQuantity = new UILabel (new CGRect (productTitleScroller.Frame.X, productPrice.Frame.Y - 7, 160, 21));
			productPricePerQuantity.TextAlignment = UITextAlignment.Left;
			ContentView.AddSubview(productPricePerQuantity);

			// The choose panel has zero height until SetUpChooseItemFrame runs. UIImageView
			// ignores touches by default, so interaction is enabled here to let its tap recogniser
			// fire.
			chooseItemBG = new UIImageView(new CGRect(5, this.Bounds.Height - 3, Bounds.Width - 9, 0));
			chooseItemBG.UserInteractionEnabled = true;
			ContentView.AddSubview(chooseItemBG);

			chooseItem = new UILabel ();
			chooseItem.UserInteractionEnabled = true;
			chooseItemBG.AddSubview (chooseItem);

			chooseItemArrow = new UIImageView (new CGRect (295, 23, 10, 16));
			chooseItemArrow.Image = UIImage.FromBundle ("Galtatia.UI/General/blue_chevron.png");
			chooseItemBG.AddSubview (chooseItemArrow);

			// The small spinner (34..54) sits over the centre of the 65 pt image, which spans
			// 12..77.
			groceryActivity = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			groceryActivity.Frame = new CGRect (34, 35, 20, 20);
			ContentView.AddSubview(groceryActivity);
			this.BackgroundColor = UIColor.Clear;

			justCheckingCellTableViewSourceInterface = justCheckingCellInterface;

			addAndRemoveComponentView = new AddRemoveReuseableComponent.AddRemoveReusableComponent();
			addAndRemoveComponentView.Frame = new CGRect (168, 85, 140, 32);
			ContentView.AddSubview(addAndRemoveComponentView);

			addAndRemoveComponentView.Initialise(this, 0,99, false,false);

			productImageView.UserInteractionEnabled = true;

			productTitleScroller.ScrollEnabled = false;

			productTitleLabel.UserInteractionEnabled = true;

			UIImageView arrowImage = new UIImageView(new CGRect(196, 154, 21, 26));
			arrowImage.Image = UIImage.FromBundle("Images/Basket/arrow_right.png");
			rightArrowImage = arrowImage;
			ContentView.AddSubview(rightArrowImage);
			rightArrowImage.Hidden = true;
			// The button copies the banner's zero-height starting frame and is added to the cell
			// itself, not to ContentView. It is not an accessibility element, so VoiceOver reads
			// productMessage instead.
			missedOfferMessageButton = new UIButton(UIButtonType.Custom);
			missedOfferMessageButton.Frame = productMessageBG.Frame;
			missedOfferMessageButton.Hidden = false;
			missedOfferMessageButton.IsAccessibilityElement = false;
			missedOfferMessageButton.TouchUpInside+=OfferButtonTapped;
			this.AddSubview(missedOfferMessageButton);
			// A UIKit gesture recogniser belongs to only one view, so the label and its panel each
			// get their own. Both call OnChooseItemTapped.
			var tapRecogniserForChooseItem = new UITapGestureRecognizer();
			tapRecogniserForChooseItem.AddTarget(() => OnChooseItemTapped(tapRecogniserForChooseItem));
			chooseItem.AddGestureRecognizer(tapRecogniserForChooseItem);
			var tapRecogniserForChooseItemBG = new UITapGestureRecognizer();
			tapRecogniserForChooseItemBG.AddTarget(() => OnChooseItemTapped(tapRecogniserForChooseItemBG));
			chooseItemBG.AddGestureRecognizer(tapRecogniserForChooseItemBG);

		}

		/// <summary>
		/// This hides or shows the label and the arrow together. The panel image behind them stays
		/// visible.
		/// </summary>
		public void ShowChooseItemArrow(bool isShow)
		{
			chooseItemArrow.Hidden = !isShow;
			chooseItem.Hidden = !isShow;
		}

		public UILabel ChooseItem{
			get{
				return chooseItem;
			}	
		}

		/// <summary>
		/// This uses the item saved by the most recent UpdateCell, so it reflects whatever row the
		/// cell last showed.
		/// </summary>
		public void OfferButtonTapped (object sender, EventArgs e)
		{
			justCheckingCellTableViewSourceInterface.ShowOffersViewController (currentItem);

		}
		/// <summary>
		/// The white background set here is later replaced with clear by SetUpChooseItemFrame.
		/// </summary>
		public void SetUpChooseItem(string chooseItemText){
			chooseItem.Text = chooseItemText;
			chooseItem.IsAccessibilityElement = true;
			chooseItem.AccessibilityLabel = chooseItemText;
			chooseItem.BackgroundColor = UIColor.White;
			chooseItem.TextColor = UIColorExtensions.GaltatiaTextBlue();
			chooseItem.Font = UIFontExtensions.HelveticaNeueBoldFont(13.0f);
			chooseItem.SetAccessibilityId ("change_lay");


		}
		/// <summary>
		/// The panel takes its y and height from chooseItemFrame at a fixed width of 310. The label
		/// inside it starts 12 pt down and is 10 pt shorter than the panel.
		/// </summary>
		public void SetUpChooseItemFrame(CGRect chooseItemFrame,CGRect cellRect, bool isLastCell){

			chooseItem.BackgroundColor = UIColor.Clear;

			UIImage chooseItemBGImage =  UIImage.FromBundle("Images/PLP/choose_different_panel.png");
			chooseItemBG.Image = chooseItemBGImage;
			chooseItemBG.BackgroundColor = UIColor.Clear;

			chooseItemArrow.Frame = new CGRect(chooseItemArrow.Frame.X, 23, chooseItemArrow.Frame.Width, chooseItemArrow.Frame.Height);

			chooseItemBG.Frame = new CGRect (chooseItemBG.Frame.X, chooseItemFrame.Y, 310, chooseItemFrame.Height);
			// The label is a subview of the panel, so reusing the panel's x (5) places it 5 pt in
			// from the panel's left edge.
			chooseItem.Frame = new CGRect (chooseItemBG.Frame.X, (12), 300, (chooseItemFrame.Height - 10));

			// The last cell's background is 5 pt shorter. For example, a 200 pt cellRect gives a
			// 195 pt background.
			if (isLastCell) {
				justCheckingCellBG.Frame = new CGRect (justCheckingCellBG.Frame.X, justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height-5);
			} else {
				justCheckingCellBG.Frame = new CGRect (justCheckingCellBG.Frame.X, justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height); 
			}

			// The caps (10 top, 3 on the other sides) keep the image's edges fixed while its
			// middle stretches to the new frame.
			UIImage cellBG =  UIImage.FromBundle(cellBGPath).CreateResizableImage(new UIEdgeInsets(10,3,3,3));
			justCheckingCellBG.Image = cellBG;
		}



		public void SetJustCheckingCellBG(string imagePath)
		{
			UIImage cellBG =  UIImage.FromBundle(imagePath);
			cellBGPath = imagePath;
			justCheckingCellBG.Image = cellBG;
		}

		public void SetUpFields() {
			productPrice.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			productPrice.Font = UIFontExtensions.HelveticaNeueBoldFont (19f);

			productPricePerQuantity.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			productPricePerQuantity.Font = UIFontExtensions.HelveticaNeueFont (13f);
		
			productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			productTitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16f);

			productMessage.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			productMessage.BackgroundColor = UIColor.White;
		}

		/// <summary>
		/// A message taller than 35 pt gets 9 pt of padding: 52 becomes 61, while 35 stays 35.
		/// messageSize is a struct copy, so the caller's value does not change.
		/// </summary>
		public void SetMessageLabelSize(CGSize messageSize,CGRect cellRect,bool isLastCell)
		{
			if (messageSize.Height > 35) {
				messageSize.Height += 9;
			}
			productMessageBG.Frame = new CGRect(4.75f,productMessageBG.Frame.Y,productMessageBG.Frame.Width,messageSize.Height);

			var orangeBannerBG = UIImage.FromBundle("Images/PLP/panel_yellow_restricted_delivery_stretchable.png").CreateResizableImage(new UIEdgeInsets(3, 3, 3, 3));

			productMessageBG.Image = orangeBannerBG;

			productMessageBG.BackgroundColor = UIColor.Clear;
			productMessage.BackgroundColor = UIColor.Clear;

			// The label is placed at a fixed y of 119 and a width of 300, whatever its earlier
			// frame was. Only its x moves, by 4 pt from its current value.
			productMessage.Frame = new CGRect(productMessage.Frame.X + 4, 119, 300 , messageSize.Height);

			if (isLastCell) {
				justCheckingCellBG.Frame = new CGRect (justCheckingCellBG.Frame.X, justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height-5);
			} else {
				justCheckingCellBG.Frame = new CGRect (justCheckingCellBG.Frame.X, justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height); 
			}
			// Unlike SetUpChooseItemFrame, this uses 10 pt caps on every side.
			UIImage cellBG =  UIImage.FromBundle(cellBGPath).CreateResizableImage(new UIEdgeInsets(10,10,10,10));
			justCheckingCellBG.Image = cellBG;

			// The tap button covers the banner's width and height, starting at y 125.
			missedOfferMessageButton.Frame = new CGRect(productMessageBG.Frame.X, 125, productMessageBG.Frame.Width, productMessageBG.Frame.Height);
			// The arrow sits 30 pt above the banner's bottom. For a 61 pt height its y is 125 + 61
			// - 30 = 156.
			rightArrowImage.Frame = new CGRect(242, 125 + messageSize.Height - 30  , rightArrowImage.Frame.Width, rightArrowImage.Frame.Height);
		}


		/// <summary>
		/// Only the y of the banner and the label changes, set per section. Section values not
		/// listed here leave both frames as they are.
		/// </summary>
		public void ReduceMessageLabelYCoord(JustCheckingTableViewSource.SectionValue section){
			switch (section) {
			case JustCheckingTableViewSource.SectionValue.ZeroSection:
				// CGRect is a struct, so the frame is copied, changed and assigned back. Setting
				// Frame.Y directly would not compile.
				var productMessageBGFrame = this.productMessageBG.Frame;
				productMessageBGFrame.Y = 95;
				productMessageBG.Frame = productMessageBGFrame;
				
				var productMessageFrame = this.productMessage.Frame;
				productMessageFrame.Y = 95;
				productMessage.Frame = productMessageFrame;
				break;
			case JustCheckingTableViewSource.SectionValue.Unavailable:
				var productMessageBGFrame2 = this.productMessageBG.Frame;
				productMessageBGFrame2.Y = 125;
				productMessageBG.Frame = productMessageBGFrame2;

				var productMessageFrame2 = this.productMessage.Frame;
				productMessageFrame2.Y = 125;
				productMessage.Frame = productMessageFrame2;
				break;
			// Here the label sits 2 pt higher than the banner (123 against 125).
			case JustCheckingTableViewSource.SectionValue.MissedPromotion:
				var productMessageBGFrame3 = this.productMessageBG.Frame;
				productMessageBGFrame3.Y = 125;
				productMessageBG.Frame = productMessageBGFrame3;

				var productMessageFrame3 = this.productMessage.Frame;
				productMessageFrame3.Y = 123;
				productMessage.Frame = productMessageFrame3;
				break;
			}


		}

		public void UpdateCell(JustCheckingProductEntity item,NSIndexPath indexPath, bool inUnavailable)
		{

			// The button is hidden first and shown again only in the missed-promotion branch, so a
			// reused cell does not keep an old tap target.
			missedOfferMessageButton.Hidden = true;

			currentItem = item;

			this.indexPath = indexPath;

			shelfID = item.RestOfShelf;
			offerOrNewImageView.Hidden = true;
			ChooseItem.UserInteractionEnabled = true;

			int basketQuantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId (item.ID);
			int itemIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId (item.ID);
			List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity> itemsForBasket = GroceryIOC.Resolve<IBasketController>().BasketItems() as List<NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity>;

			// A non-negative index means the product is already in the basket. That line item
			// supplies the limit, the availability and the button states.
			if (itemIndex >= 0) {
				NorleVio.Grocery.Entity.Tactical.BasketLineItemEntity itemFromBasket = itemsForBasket [itemIndex];

				// The value for this id is added to the basket quantity. For example, 2 in the
				// basket and 1 from this call shows 3.
				basketQuantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId (item.ID);

				var isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId (item.ID);

				addAndRemoveComponentView.UpdateQuantity(basketQuantity,itemFromBasket.MaximumPurchaseQuantity,isUpdating , itemFromBasket.IsAvailable);
				addAndRemoveComponentView.SetAddButtonState(itemFromBasket.IsAddEnabled);
				addAndRemoveComponentView.SetRemoveButtonState(itemFromBasket.IsDeleteEnabled);


			} else {
				addAndRemoveComponentView.UpdateQuantity(basketQuantity, 99, false, true);
				addAndRemoveComponentView.SetAddButtonState(true);
				addAndRemoveComponentView.SetRemoveButtonState(basketQuantity > 0);
			}
			// Any message that contains "missed a promotion" takes this branch. The text before
			// the first colon is grey, the rest is red, and two fixed sentences follow it.
			if (item.Message.Contains ("missed a promotion: Any")|| item.Message.Contains ("missed a promotion")) {
				var index = item.Message.IndexOf (":");
				var missedPromcode = new NSMutableAttributedString (string.Empty);

				UIStringAttributes healineAttributes = new UIStringAttributes {
					ForegroundColor = UIColorExtensions.GaltatiaDarkGrey(),
					Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f)
				};
				UIStringAttributes missedDetailTitleAttributes = new UIStringAttributes {
					ForegroundColor = UIColorExtensions.GaltatiaRed(),
					Font = UIFontExtensions.HelveticaNeueMediumFont(13.0f)
				};
				UIStringAttributes attemptedPromoTitleAttributes = new UIStringAttributes{
					ForegroundColor =   UIColorExtensions.CreateColor (0f, 83f, 159f),
					Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f)
				};
				UIStringAttributes headLineParaStyle = new UIStringAttributes {
				};
				var paragraphStyle = new NSMutableParagraphStyle();
				paragraphStyle.LineSpacing = 1f;
				headLineParaStyle.ParagraphStyle = paragraphStyle;
				var titleString = item.Message;
				// Swapping one character for one character keeps the length, so the ranges
				// measured on item.Message still line up. For "You missed a promotion: Any 3", the
				// colon is at 22 and red starts at 23.
				titleString = titleString.Replace (":", ".");
				var missedDetailTitleString = new NSMutableAttributedString (titleString, healineAttributes);
				// If there is no colon, index is -1 and the whole message stays grey.
				if (index >= 0) {
					missedDetailTitleString.AddAttributes (healineAttributes, new NSRange (0, index));
					missedDetailTitleString.AddAttributes (missedDetailTitleAttributes, new NSRange (index + 1, item.Message.Length - (index + 1)));
				}
				var attemptedPromoTitleString = new NSMutableAttributedString (" To qualify increase the quantity.", healineAttributes);
				var headLineString = new NSMutableAttributedString ("\nOr add another product to your basket.", attemptedPromoTitleAttributes);
				missedPromcode.Append (missedDetailTitleString);
				missedPromcode.Append (attemptedPromoTitleString);
				missedPromcode.Append (headLineString);
				// The paragraph style with 1 pt line spacing is applied over the full combined
				// string.
				missedPromcode.AddAttributes (headLineParaStyle, new NSRange (0, missedPromcode.Length));
				productMessage.AttributedText = missedPromcode;
				missedOfferMessageButton.Hidden = false;
				rightArrowImage.Hidden=false;
			} else {
				missedOfferMessageButton.Hidden = true;
				rightArrowImage.Hidden=true;
				productMessage.Text = item.Message;
				productMessage.Font = UIFontExtensions.HelveticaNeueFont(13.0f);
			}
			// The price is split at the first '(' into at most two parts. "1.50(75p/kg)" gives
			// "1.50" and "75p/kg". With no '(' there is one part, and both labels show the whole
			// string.
			var prices = item.Price.Split(new[] { '(' }, 2);
			string productPricePerQuantityText = String.Empty;
			string productPriceText = String.Empty;

			if (prices.Length > 1) {
				productPriceText = prices[0];
				var tempPricePerQty = prices[1];
				productPricePerQuantityText = tempPricePerQty.TrimEnd(')');

			} else if(prices.Length > 0) {
				productPriceText = prices[0];
				productPricePerQuantityText = prices[0];
			}

			// When the row is unavailable, both the quantity control and the price are hidden.
			if (!inUnavailable) {
				HideAddRemoveView (false);
				productPrice.Hidden = false;
			} else if (inUnavailable) {
				HideAddRemoveView (true);
				productPrice.Hidden = true;
			}

			productId = item.ID;
			productPricePerQuantity.Text = productPricePerQuantityText;
			productTitleLabel.Text = item.Name;
			productPrice.Text = productPriceText;

			// The spinner stays invisible unless a download starts. The completion handler hides
			// it again.
			groceryActivity.Alpha = 0;
			if(!String.IsNullOrEmpty(item.ImageURL) && !item.ImageURL.Contains(NoImage)){

				groceryActivity.Alpha = 1;
				groceryActivity.StartAnimating();

				productImageView.SetImage(new NSUrl(item.ImageURL), HandleSDWebImageCompletionHandler);
			}else {
				productImageView.Image = UIImage.FromBundle("Images/PLP/image_unvailable_thumbnail_small.png");
			}

			var offerId =item.OfferID;

			// The badge was hidden at the start of UpdateCell, so only items with a non-empty
			// OfferID show it.
			if(!String.IsNullOrEmpty(offerId)){
				offerOrNewImageView.Hidden = false;
				offerOrNewImageView.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(OfferBannerImagePath));
			}

			// The title height is measured at the label's 222 pt width and capped at 39, about two
			// lines. The scroller and the label then both use that height.
			CGSize tempSize = StringHelpers.SizeWithBounds (productTitleLabel.Text, productTitleLabel.Font, new CGSize (222, 1000));

			float yOffset = 0;

			if (tempSize.Height > 39) {
				tempSize.Height = 39;
			}
			// On iOS versions before 7, the title is moved up 1 pt.
			if (AppDelegate.Instance ().IOSVersion < 7f) {
				yOffset -= 1;

			}
			productTitleScroller.ContentSize = new CGSize (222, tempSize.Height);

			productTitleLabel.Frame = new CGRect (0, yOffset, 222, tempSize.Height);

			AddAccessibilityIDs();
		}


		/// <summary>
		/// The spinner is hidden on the main thread, whether or not the download failed.
		/// </summary>
		private void HandleSDWebImageCompletionHandler(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if(groceryActivity != null)
			{
				this.InvokeOnMainThread(() => {
					groceryActivity.Alpha = 0;
					groceryActivity.StopAnimating();
				});
			}
		}

		private void HandleSDWebImageDownloaderProgressHandler(int receivedSize, int expectedSize)
		{
			if(groceryActivity != null)
			{
				this.InvokeOnMainThread(() => {
					groceryActivity.Alpha = 1;
					groceryActivity.StartAnimating();
				});
			}
		}


		/// <summary>
		/// The host prefix is removed from the saved path so it can be compared with uri's
		/// AbsolutePath. On a match, the spinner stops and the image is loaded. A thrown exception
		/// or a null result shows the placeholder.
		/// </summary>
		public void UpdatedImage(Uri uri)
		{
			string temp = itemImagePath.Replace("http://img.galtatia.example", string.Empty);
			if (temp == uri.AbsolutePath)
			{
				groceryActivity.StopAnimating();
				groceryActivity.Alpha = 0;
				
				try
				{
					productImage = ImageLoader.DefaultRequestImage(uri, null);
					
				}
				catch(Exception e)
				{
					productImage = null;
				}
				if(productImage == null)
				{
					productImageView.Image = UIImage.FromBundle("Images/PLP/image_unvailable_thumbnail_small.png");
				}
				else
					productImageView.Image = productImage;
			}
		}

		public void AddButtonPressed()
		{
			justCheckingCellTableViewSourceInterface.AddButtonPressed(productId);
		}

		public void RemoveButtonPressed()
		{
			justCheckingCellTableViewSourceInterface.RemoveButtonPressed(productId);
		}

		/// <summary>
		/// Despite the parameter's name, true hides the component.
		/// </summary>
		public void HideAddRemoveView(bool show)
		{
			addAndRemoveComponentView.Hidden = show;
		}

		/// <summary>
		/// The third argument is always an empty string. The shelf id and index path come from the
		/// last UpdateCell.
		/// </summary>
		protected void OnChooseItemTapped(UIGestureRecognizer sender)
		{
			justCheckingCellTableViewSourceInterface.ShowRestOfShelfForItem(productId, shelfID, string.Empty, indexPath);
		}

		/// <summary>
		/// These ids are set again on every UpdateCell.
		/// </summary>
		private void AddAccessibilityIDs ()
		{
			productImageView.SetAccessibilityId("pro_img");
			productTitleLabel.SetAccessibilityId ("pro_title");
		}


		/// <summary>
		/// Each subview is disposed and its field set to null. The null checks make a second call
		/// do nothing. Methods that use these fields would throw NullReferenceException afterwards,
		/// so this call comes last.
		/// </summary>
		public void Dispose()
		{

			if (productTitleScroller != null) {
				productTitleScroller.Dispose ();
				productTitleScroller = null;
			}
			if (productTitleLabel != null) {
				productTitleLabel.Dispose ();
				productTitleLabel = null;
			}
			if (chooseItem != null) {
				chooseItem.Dispose ();
				chooseItem = null;
			}
			if (chooseItemArrow != null) {
				chooseItemArrow.Dispose ();
				chooseItemArrow = null;
			}
			if (chooseItemBG != null) {
				chooseItemBG.Dispose ();
				chooseItemBG = null;
			}
			if (justCheckingCellBG != null) {
				justCheckingCellBG.Dispose ();
				justCheckingCellBG = null;
			}
			if (offerOrNewImageView != null) {
				offerOrNewImageView.Dispose ();
				offerOrNewImageView = null;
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
			if (productPrice != null) {
				productPrice.Dispose ();
				productPrice = null;
			}
			if (productPricePerQuantity != null) {
				productPricePerQuantity.Dispose ();
				productPricePerQuantity = null;
			}
			if (missedOfferMessageButton != null) {
				missedOfferMessageButton.Dispose ();
				missedOfferMessageButton = null;
			}
			if (rightArrowImage != null) {
				rightArrowImage.Dispose ();
				rightArrowImage = null;
			}
		}
	}
}
