/*
 * Shows a provider's product list in a table and keeps it in step with the provider's events, with
 * subclasses filling in titles, banners, frames and the views that hide on scroll. ViewDidLoad
 * builds the product table and subscribes to the provider; Dispose unsubscribes, cleans up the
 * provider and detaches both table sources. Each full update gets a fresh table source and scrolls
 * to the top. Basket refreshes reload the table but keep the scroll position. A small second table
 * acts as a pop-up weight picker for catch-weight products. Chosen weights are held here per
 * product id and take precedence over the provider's values when adding or removing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Galtatia.Common.Providers;
using NorleVio.Grocery.Contracts;
using NorleVio.Grocery.Entity.Tactical;
using UIKit;
using CoreGraphics;
using NorleVio.Core;
using NorleVio.Core.ActionVOs;
using Galtatia.iOS.UI;
using Grocery.Common;

namespace Grocery.iOS
{	
	public class BaseProductViewController : GroceryViewController, ProductTableViewSource.IProductTableView, ICatchWeightTableViewDelegate, ProductDetailView.IDelegate
	{
		/// <summary>
		/// Source of the product list and its update events; set to null on disposal, after which
		/// the product-list handlers must no longer run.
		/// </summary>
		public IProductProvider productProvider;
		protected UITableView productTableView;
		protected UITableView catchWeightTableView;
		/// <summary>
		/// Weight options of the product whose picker was last opened; the picker table reads them
		/// back through GetCatchWeightList.
		/// </summary>
		protected List<CatchWeight> catchWeightList;
		/// <summary>
		/// Id of the product the picker was last opened for; DidSelectCatchWeight stores the chosen
		/// weight under this id, and ShowCatchWeightForProductWithId uses it to tell a repeat tap
		/// from a tap on another product.
		/// </summary>
		protected string productIdForVisibleCatchWeight;
		/// <summary>
		/// Row last opened in the detail screen; CurrentSelectedProduct looks it up again in the
		/// current list.
		/// </summary>
		protected int selectedProductIndex;
		private EmptyStateView emptyStateView;
		private UIButton editButton;

		public BaseProductViewController(IProductProvider productProvider, string nibName, NSBundle bundle, bool showSearch, bool showBasket) 
			: base(nibName, bundle, showSearch, showBasket, false, false, false)
		{
			this.productProvider = productProvider;
		}

		public BaseProductViewController(IProductProvider productProvider, string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket) 
			: base(nibName, bundle, groceryNavBarView, showSearch, showBasket, false, false, false)
		{
			this.productProvider = productProvider;
		}

		/// <summary>
		/// When true, taps on a product or its offer badge do nothing.
		/// </summary>
		protected bool blockMovingToPDPAndOffer = false;
		/// <summary>
		/// Set just before the code moves the table's content offset in Scrolled, so the scroll
		/// callback that this move triggers is skipped instead of sliding the views a second time.
		/// </summary>
		bool ignoreNext = false;

		/// <summary>
		/// Records whether the handlers are attached, so a repeated add or remove does nothing
		/// instead of subscribing twice or detaching handlers that were never added.
		/// </summary>
		bool providerHandlersAdded = false;
		/// <summary>
		/// Attaches all six provider handlers when add is true and detaches them when it is false,
		/// but only if there is a provider and the requested state differs from the current one.
		/// </summary>
		private void UpdateProviderHandlers(bool add)
		{
			if (productProvider != null && providerHandlersAdded != add)
			{
				if (add)
				{
					productProvider.ProviderUpdated += HandleProviderUpdated;
					productProvider.ProviderUpdating += HandleProviderUpdating;
					productProvider.ProviderBasketRefresh += HandleProviderBasketRefresh;
					productProvider.ProviderItemUpdated += HandleProviderItemUpdated;
					productProvider.ProviderItemUpdating += HandleProviderItemUpdating;
					productProvider.ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					productProvider.ProviderUpdated -= HandleProviderUpdated;
					productProvider.ProviderUpdating -= HandleProviderUpdating;
					productProvider.ProviderBasketRefresh -= HandleProviderBasketRefresh;
					productProvider.ProviderItemUpdated -= HandleProviderItemUpdated;
					productProvider.ProviderItemUpdating -= HandleProviderItemUpdating;
					productProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}
				providerHandlersAdded = add;
			}
		}

		override protected void Dispose (bool disposing)
		{
			// Only the managed path unsubscribes. Doing so before CleanUp and before clearing the
			// reference keeps late provider events from reaching a controller that is being torn
			// down.
			if (disposing) 
			{
				if (productProvider != null)
				{
					UpdateProviderHandlers (false);
					productProvider.CleanUp ();
					productProvider = null;
					productTableView.Source = null;
					catchWeightTableView.Source = null;
				}
			}
			base.Dispose (disposing);
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();

			// Subscribing here rather than in the constructor means events only arrive once the
			// table exists, since every handler reaches into productTableView.
			UpdateProviderHandlers(true);

		    this.View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
            
			productTableView = new UITableView ();
			productTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            productTableView.RegisterClassForCellReuse(typeof(Grocery_ProductListCell), new NSString("Grocery_ProductListCell"));
            
		    productTableView.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			catchWeightTableView = new UITableView ();
			catchWeightTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			catchWeightTableView.BackgroundColor = UIColor.Clear;
			
			this.View.AddSubview (productTableView);

			// The edit button takes its title, size and origin from the virtual methods below,
			// whose defaults are empty. It starts hidden until ShowEditButton is called.
			editButton = GaltatiaButtonExtensions.GaltatiaGreyButton(ButtonTitle(), EditButtonSize());
			editButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
			editButton.Frame = new CGRect(EditButtonOrigin(), EditButtonSize());
			editButton.SetAccessibilityId("edit_btn");
			editButton.Hidden = true;
		}

		public virtual string ButtonTitle()
		{
			return string.Empty;
		} 

		public virtual CGSize EditButtonSize()
		{
			return new CGSize(0, 0);
		} 

		public virtual CGPoint EditButtonOrigin()
		{
			return new CGPoint(0, 0);
		} 

		public UIButton GetEditButton()
		{
			return editButton;
		} 

		/// <summary>
		/// Each call adds the handler again, so calling this twice runs the handler twice per tap.
		/// </summary>
		public void ShowEditButton(System.EventHandler handler)
		{
			editButton.Hidden = false;
			editButton.TouchUpInside += handler;
		}

		public override void ResetTableFrameOnMovingToAmend ()
		{
			var frame = productTableView.Frame;
			// Shortens the table by 72 points; calling it twice shortens it by 144.
			frame.Height -= 72;
			productTableView.Frame = frame;
		}

		protected CGRect TableViewFrame()
		{
			return productTableView.Frame;	
		}

		protected void SetTableViewFrame(CGRect rect)
		{
			productTableView.Frame = rect;	
		}

		protected virtual void HandleProviderUpdateError(ActionResponse response)
		{
			ShowProgress (false, false);
		}

		protected virtual void HandleProviderItemUpdated (int index)
		{
			// A hidden table is not reloaded; it picks up the change on its next full reload.
			if (!productTableView.Hidden)
			{
				var section = 0;
				// Product rows sit in section 1 when a banner is shown and in section 0 otherwise,
				// so the index path has to follow ShouldShowBanner.
				if (ShouldShowBanner()) 
				{
					section++;
				}

				var indexPath = NSIndexPath.FromRowSection (index, section);
				productTableView.ReloadRows (new NSIndexPath[] { indexPath }, UITableViewRowAnimation.None);
														
				//try to reload the previous item too
				var product = productProvider.ProductList ().ElementAt (index);
				// A "why not try" item also reloads the row above it, unless it is the first row.
				if (product.IsWhyNotTry)
				{
					if (index > 0)
					{
						var previousIndexPath = NSIndexPath.FromRowSection (index - 1, section);
						productTableView.ReloadRows (new NSIndexPath[] { previousIndexPath }, UITableViewRowAnimation.None);
					}
				}
			}
		}

		protected virtual void HandleProviderUpdating ()
		{
			ShowProgress (true, false);
		}

		protected virtual void HandleProviderItemUpdating (int index)
		{
		}

		protected virtual void HandleProviderUpdated(ActionResponse response)
		{
			// Every full update replaces the table source and scrolls back to the top. Basket
			// refreshes below keep the offset instead.
			ShowProgress (false, false);

			productTableView.Source = CreateTableViewSource();

			var point = new CGPoint(0, 0);
			productTableView.ReloadData ();
			productTableView.SetContentOffset (point, false);
		}

		protected virtual void HandleProviderBasketRefresh(ActionResponse response)
		{
			if (productProvider.ProductList() != null && productTableView != null)
			{
				// Saving and restoring the offset around ReloadData keeps the list where the user
				// left it while basket quantities change.
				var offset = productTableView.ContentOffset;
				productTableView.ReloadData();
				productTableView.ContentOffset = offset;
			}
		}

		protected virtual UITableViewSource CreateTableViewSource()
		{
			// Disposes the old source before building the new one, so each update leaves only one
			// live source on the table.
			if (productTableView.Source != null) 
			{
				productTableView.Source.Dispose ();
				productTableView.Source = null;
			}
			return new ProductTableViewSource(this);
		}

		protected virtual float HeightOfScetionHeader()
		{
			return 0;
		}

		#region IProductTableSource
		public IProductProvider ProductProvider()
		{
			return productProvider;
		}

		public void DraggingStarted()
		{
			HideCatchWeight ();
		}

		/// <summary>
		/// If Why not try in the range
		/// You will have different value in different view. So set 0 as default value
		/// </summary>
		/// <returns>The not try count.</returns>
		public virtual int WhyNotTryCount()
		{
			return 0;
		}

		public void Scrolled(nfloat lastOffset, nfloat newOffset)
		{
			// Slides the top view by the same distance the table scrolled and keeps the table's
			// top edge on the view's bottom edge. For example, with a 44-point top view at Y=0,
			// scrolling from 100 to 110 moves it to Y=-10. The table then starts at 34 and its
			// bottom edge stays put, and its offset drops by 10 so the rows stay still on screen.
			// The top view is clamped between -44 and 0.
			var viewToAutoHide = ViewToAutoHide ();
			var bottomViewToAutoHide = BottomViewToAutoHide ();
			if (ignoreNext)
			{
				ignoreNext = false;
				return;
			}

			var scrolled = newOffset - lastOffset;
			if (viewToAutoHide != null)
			{
				// Only slides when the content is taller than the table plus the top view and the
				// list has more than 3 entries; with less content, hiding the bar would leave
				// nothing to scroll.
				if (productTableView.ContentSize.Height + HeightOfScetionHeader() >= productTableView.Frame.Height + viewToAutoHide.Frame.Height && 
					productProvider.EntityList() != null && productProvider.EntityList().Count() > 3)
				{
					if (lastOffset < newOffset)
					{
						if (viewToAutoHide.Frame.Top > -viewToAutoHide.Frame.Height)
						{
							// When scrolling down, the bar only hides while the content is past
							// its top. When scrolling up, it only returns while the content is
							// above its bottom limit. This keeps bounce at either end from moving
							// the bar.
							if (productTableView.ContentOffset.Y > 0)
							{
								var frame = new CGRect(viewToAutoHide.Frame.X, viewToAutoHide.Frame.Y - scrolled, viewToAutoHide.Frame.Width, viewToAutoHide.Frame.Height);
								if (frame.Y < -viewToAutoHide.Frame.Height)
								{
									frame.Y = -viewToAutoHide.Frame.Height;
								}
								if (viewToAutoHide.Frame.Y != frame.Y)
								{
									viewToAutoHide.Frame = frame;
									productTableView.Frame = new CGRect(productTableView.Frame.X, frame.Bottom, productTableView.Frame.Width, productTableView.Frame.Bottom - frame.Bottom);
									ignoreNext = true;
									productTableView.ContentOffset = new CGPoint(productTableView.ContentOffset.X, productTableView.ContentOffset.Y - scrolled);
								}
							}
						}
					}
					else if (lastOffset > newOffset)
					{
						if (viewToAutoHide.Frame.Top < 0)
						{
							if (productTableView.ContentOffset.Y < productTableView.ContentSize.Height - productTableView.Frame.Height)
							{
								var frame = new CGRect(viewToAutoHide.Frame.X, viewToAutoHide.Frame.Y - scrolled, viewToAutoHide.Frame.Width, viewToAutoHide.Frame.Height);
								if (frame.Y > 0)
								{
									frame.Y = 0;
								}
								if (viewToAutoHide.Frame.Y != frame.Y)
								{
									viewToAutoHide.Frame = frame;
									productTableView.Frame = new CGRect(productTableView.Frame.X, frame.Bottom, productTableView.Frame.Width, productTableView.Frame.Bottom - frame.Bottom);
									ignoreNext = true;
									productTableView.ContentOffset = new CGPoint(productTableView.ContentOffset.X, productTableView.ContentOffset.Y - scrolled);
								}
							}
						}
					}

					// The bottom view moves the opposite way, by the same amount, clamped between
					// 71 points above the view's bottom edge and the bottom edge itself. It stays
					// put in amend order mode.
					if (bottomViewToAutoHide != null && ShouldHideBottomBanner() && !groceryController.IsInAmendOrderMode())
					{
						var frame = new CGRect(bottomViewToAutoHide.Frame.X, bottomViewToAutoHide.Frame.Y + scrolled, bottomViewToAutoHide.Frame.Width, bottomViewToAutoHide.Frame.Height);

						if (frame.Y < View.Frame.Height - 71)
						{
							frame.Y = View.Frame.Height - 71;
						}

						if (frame.Y > View.Frame.Height)
						{
							frame.Y = View.Frame.Height;
						}

						if (scrolled > 0)
						{
							if (productTableView.ContentOffset.Y > 0)
							{
								bottomViewToAutoHide.Frame = frame;
							}
						}
						else if (scrolled < 0)
						{
							if (productTableView.ContentOffset.Y < productTableView.ContentSize.Height - productTableView.Frame.Height)
							{
								bottomViewToAutoHide.Frame = frame;
							}
						}

						//make sure table doesnt overlap basket
						var tempFrame = productTableView.Frame;
						// The table's height is set to the bottom view's top coordinate, so the
						// list ends where the bottom view begins.
						tempFrame.Height = bottomViewToAutoHide.Frame.Top;
						productTableView.Frame = tempFrame;
					}
				}
			}
		}

		public void ProductSelected(int index)
		{
			// Unavailable products and blocked controllers do nothing on tap, and the open weight
			// picker stays up.
			if (!blockMovingToPDPAndOffer && productProvider.ProductList().ElementAt (index).IsAvailable)
			{
				HideCatchWeight ();

				selectedProductIndex = index; 
				var product = productProvider.ProductList().ElementAt (index);
				var productDetail = new ProductDetailsViewController (new ProductDetailProvider (product), true, SearchRequired(), InBasketFlow());

				productDetail.selectedProductIndex = index;
				NavigationController.PushViewController(productDetail, true);
			}
		}

		public virtual bool InBasketFlow()
		{
			return false;
		}

		protected virtual string AnalyticPageName()
		{
			return string.Empty;
		}

		public void AddProductWithId(string productId, int productIndex)
		{
			HideCatchWeight ();

			ProductEntity product = productProvider.ProductWithId(productId);
			if (product != null)
			{
				// Catch-weight products go in by weight when a non-zero weight is known from the
				// local choice or the provider. A weight of 0 falls through to the plain quantity
				// add below.
				if (product.ProductType == "CatchWeightProduct")
				{
					float weight = CatchWeightForProductWithId(productId);
					if (weight != 0)
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, productIndex.ToString(), "scAdd", "Weight", "");
						GroceryIOC.Resolve<IBasketController>().AddToBasket(product, weight);
						return;
					}
				}
				GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, productIndex.ToString(), "scAdd", "Quantity", "");
				GroceryIOC.Resolve<IBasketController>().AddToBasket(product);

			}
		}	

		public void RemoveProductWithId(string productId, int productIndex)
		{
			HideCatchWeight ();

			ProductEntity product = productProvider.ProductWithId(productId);
			if (product != null)
			{
				// Uses the same rule as AddProductWithId: a non-zero weight removes by weight,
				// otherwise by quantity.
				if (product.ProductType == "CatchWeightProduct")
				{
					float weight = CatchWeightForProductWithId(productId);
					if (weight != 0)
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, productIndex.ToString(), "scRemove", "Weight", "");
						GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(product, weight);
						return;
					}
				}
				GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, productIndex.ToString(), "scRemove", "Quantity", "");
				GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(product);
			}
		}

		public void ShowOfferForProductWithId(string productId)
		{
			// Signed-out users are sent to login. Signed-in users only reach the offer screen when
			// offers are enabled, nothing blocks navigation and the product carries an offer id.
			if (groceryController.SignedIn ()) {
					if (!blockMovingToPDPAndOffer && productProvider.IncludeOffers())
					{
						HideCatchWeight ();

						var product = productProvider.ProductList().Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
						if (product != null && !String.IsNullOrEmpty(product.OfferID))
						{
							var offersViewController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().OffersViewControllerFromProduct(product, SearchRequired(), !SearchRequired(), false);
							NavigationController.PushViewController(offersViewController, true);
						}
					}
			}
			else
			{		
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}

		public void ShowCatchWeightForProductWithId(string productId, CGPoint position)
		{
			var product = productProvider.ProductList().Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
			catchWeightList = product.CatchWeightList;

			// Places the picker near the tapped point. For example, on a 667-point screen a tap at
			// Y=700 gives 700+120 > 667, so the picker sits at 547, above the row. A tap at Y=300
			// places it at 265.
			var temp = position.Y;
			if (temp + 120 > UIScreen.MainScreen.Bounds.Size.Height)
			{
				temp -= 153;//120 + 35 - 2 
			}
			else
			{
				temp -= 35;
			}

			// A tap on a different product moves and rebuilds the picker. A repeat tap on the same
			// product toggles it: it closes if shown and reopens if not.
			if (productIdForVisibleCatchWeight != productId)
			{
				productIdForVisibleCatchWeight = productId;
				if (catchWeightTableView.Superview != null)
				{
					catchWeightTableView.RemoveFromSuperview();
				}			
				
				catchWeightTableView.Frame = new CGRect(12, temp, 137, 91);
				
				View.AddSubview(catchWeightTableView);	
				// The picker is seeded with the weight currently in effect for this product, so it
				// can show the current choice.
				catchWeightTableView.Source = new CatchWeightTableViewSource(this, product.UnitType, CatchWeightForProductWithId(product.ProductId));
				catchWeightTableView.ReloadData();
				catchWeightTableView.FlashScrollIndicators();
			}
			else
			{			
				if (catchWeightTableView.Superview != null)
				{
					catchWeightTableView.RemoveFromSuperview();
				}
				else
				{			
					catchWeightTableView.Frame = new CGRect(12, temp, 137, 91);					
					View.AddSubview(catchWeightTableView);	
					catchWeightTableView.Source = new CatchWeightTableViewSource(this, product.UnitType, CatchWeightForProductWithId(product.ProductId));
					catchWeightTableView.ReloadData();
					catchWeightTableView.FlashScrollIndicators();
				}
			}
		}

		public void ShowCatchWeightForiPadProductWithId(string productId, CGRect position, int index)
		{
		}

		public float CatchWeightForProductWithId(string productId)
		{
			// A weight picked on this screen takes precedence over the provider's value for the
			// same product.
			if(catchWeightDictionary !=null && catchWeightDictionary.ContainsKey(productId))
			{
				return catchWeightDictionary[productId];
			}
			var obj = productProvider.CatchWeightForProductWithId (productId);
			return obj;
		}

		public void UpdateCatchWeightForProductWithId(string productId, float catchWeight)
		{
			// The dictionary is created on the first pick, so until then every lookup goes
			// straight to the provider.
			if (catchWeightDictionary == null)
			{
				catchWeightDictionary = new Dictionary<string, float>();
			}
			catchWeightDictionary[productId] = catchWeight;
		}

		public virtual bool IsPreviousOrder ()
		{
			return false;
		}

		public virtual bool IsMissedOffers ()
		{
			return false;
		}

		#endregion

		#region ICatchWeightTableViewDelegate
		/// <summary>
		/// Weights chosen through the picker, keyed by product id; a later pick for the same id
		/// replaces the earlier one.
		/// </summary>
		protected Dictionary<string,float> catchWeightDictionary=null  ;


		public virtual OfferQualificationStatus getOfferQualificationStatus(){
			return OfferQualificationStatus.Unknown;
		}


		public void DidSelectCatchWeight(double catchWeight)
		{
			// Saves the weight under the product the picker was opened for and reloads the list so
			// the row shows the new weight, then closes the picker.
			UpdateCatchWeightForProductWithId(productIdForVisibleCatchWeight, (float)catchWeight);

			productTableView.ReloadData();

			HideCatchWeight ();
		}

		public List<CatchWeight> GetCatchWeightList()
		{
			return catchWeightList;
		}

		#endregion

		protected void HideCatchWeight()
		{
			if (catchWeightTableView.Superview != null)
			{
				catchWeightTableView.RemoveFromSuperview();
			}
		}

		public ProductEntity CurrentSelectedProduct()
		{
			// Reads the row by position, so it gives a different product if the list has changed
			// since the tap.
			return productProvider.ProductList().ElementAt(selectedProductIndex);
		}

		protected virtual UIView ViewToAutoHide()
		{
			return null;
		}

		protected virtual UIView BottomViewToAutoHide()
		{
			return null;
		}

		protected virtual bool ShouldHideBottomBanner()
		{
			return false;
		}

		#region ProductDetailView.IDelegate
		public virtual int NumberOfSection ()
		{
			return 1;
		}

		public virtual bool ShouldShowBanner ()
		{
			return false;
		}

		public virtual string BannerTitle ()
		{
			return string.Empty;
		}

		public virtual NSAttributedString BannerAttributedTitle()
		{
			return null;
		}

		public virtual string SettingHeaderText() 
		{
			return string.Empty;
		}
		#endregion

		protected virtual void ShowErrorState()
		{
			if (emptyStateView == null) 
			{
				// Built only once while absent, so repeated error calls don't stack views. The
				// message is 320 by 170, with its top 105 points above the view's middle; on a
				// 568-point view that puts it at Y=179.
				var frame = new CGRect(0, View.Frame.Height / 2 - 105, 320, 170);
				emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", View) as EmptyStateView;
				emptyStateView.Initialise(null, Grocery.Resources.GroceryResources.No_Products_Found_Message, null, false, frame);
				View.AddSubview(emptyStateView);
			}
		}

		protected virtual void RemoveErrorState()
		{
			if (emptyStateView != null)
			{
				emptyStateView.RemoveFromSuperview ();
				emptyStateView = null;
			}
		}
	}
}
