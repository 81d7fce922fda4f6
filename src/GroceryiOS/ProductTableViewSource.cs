/*
 * Feeds a UIKit table of products, taking the section count, banner content and product data from
 * an IProductTableView handler and the provider it returns. When the handler shows a banner,
 * section 0 holds a single banner row and the products move to section 1; otherwise the products
 * sit in section 0. RowsInSection rebuilds displayMappingForRow, which maps each visible row to an
 * index in the provider's list, and the field row count. GetCell and GetHeightForRow then read
 * both. Each product row's background image and height depend on its availability, its why-not-try
 * flag and whether a neighbouring product is unavailable or why-not-try.
 */
using NorleVio.Grocery.Entity.Tactical;
using CoreGraphics;
using Foundation;
using Grocery.Common;
using Grocery.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Galtatia.iOS.UI;
using UIKit;

namespace Grocery.iOS
{
	public class ProductTableViewSource : UITableViewSource
	{
		/*	cell heights		*/
		nfloat lastOffset = 0.0f;
		/// <summary>
		/// Base product row height, also used for every row while the table is editing and for most
		/// unavailable products.
		/// </summary>
		nfloat normalCellheight = 120.0f;
		/// <summary>
		/// Row height for a product with an offer promotion, used as is or with a small addition.
		/// </summary>
		nfloat offerCellheight = 147.0f;

		/// <summary>
		/// Row count from the last CreateProductItemDisplayMapping call, compared against the row
		/// index to spot the final row when looking at the next product.
		/// </summary>
		int numberOfRows = 0;
		/// <summary>
		/// Number of why-not-try products in the provider's list, counted again on each mapping
		/// rebuild.
		/// </summary>
		int whyNotTryCount = 0;

		/// <summary>
		/// Held as a field but reset for every product cell in GetCellFromIndex before being passed
		/// to the cell's UpdateCell.
		/// </summary>
		bool isWNTWithUnavailableOnTop = false;
		protected IProductTableView tableViewSourceHandler; 
        /// <summary>
        /// Row index to provider list index; it is null until RowsInSection first builds it for a
        /// non-empty product list.
        /// </summary>
        public List<int> displayMappingForRow;

		public ProductTableViewSource (IProductTableView tableViewSourceHandler )
		{
			this.tableViewSourceHandler = tableViewSourceHandler;
		}

		/// <summary>
		/// Asked of the handler on every access, so a provider swapped by the handler is used at
		/// once.
		/// </summary>
		protected IProductProvider ProductProvider { get { return tableViewSourceHandler.ProductProvider(); } }

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
            // With a banner, section 0 is the banner row and section 1 is the products; without
            // one, both sections fall through to the product cell builder.
            if (tableViewSourceHandler.ShouldShowBanner())
            {
				if (indexPath.Section == 0)
                {
					// With no products, section 0 is built by GetCellFromIndex, which returns a
					// placeholder cell for an empty list.
					if(tableViewSourceHandler.ProductProvider().ProductCount() > 0)
                    {
						UITableViewCell cell = tableView.DequeueReusableCell("validityCell");

						// A new banner cell gives its subviews tags: 1 for the banner view, 2 for
						// the label and 3 for the tick image. A reused cell finds them again
						// through these tags.
						if(cell == null)
                        {
							/* Banner */
							cell = new UITableViewCell(UITableViewCellStyle.Default, "validityCell");
							cell.BackgroundColor = UIColor.Clear;

							UIView bannerView = new UIView ();
							bannerView.Tag = 1;
							bannerView.BackgroundColor = UIColorExtensions.GaltatiaYellow ();

							UILabel value = new UILabel ();
							value.Tag = 2;
							value.BackgroundColor = UIColor.Clear;

							// Previous-order banners take priority over missed-offer banners, and
							// both over the plain one-line banner.
							if (tableViewSourceHandler.IsPreviousOrder ())
                            {
								bannerView.Frame = new CGRect (5, 6, 310, 40);
								value.Frame = new CGRect (15, 12, 290, 27);
								value.Font = UIFontExtensions.HelveticaNeueRegularFont (11);
								value.Lines = 2;
								value.Text = tableViewSourceHandler.BannerTitle ();
								value.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
								value.TextAlignment = UITextAlignment.Center;
							}
                            else if(tableViewSourceHandler.IsMissedOffers())
                            {
                                // Each qualification status lays out the banner differently;
                                // GetHeightForRow returns matching heights of 65, 48 or 0.
                                switch(tableViewSourceHandler.getOfferQualificationStatus())
                                {
                                    case OfferQualificationStatus.Unknown:
                                        bannerView.Frame = new CGRect (5, 4, 310, 60);
                                        value.Frame = new CGRect (15, 3, 290, 60);
                                        value.Lines = 3;
                                        value.AttributedText = tableViewSourceHandler.BannerAttributedTitle ();
										value.TextAlignment = UITextAlignment.Left;
                                        break;
                                    case OfferQualificationStatus.OfferQualified:
										bannerView.Frame = new CGRect(5, 4, 310, 44);
										bannerView.BackgroundColor = UIColorExtensions.TextWhiteColor();

										// Tag 3 lets a later OfferMissed update hide this tick
										// without removing it.
										UIImageView imageView = new UIImageView(new CGRect(16, 11, 18, 18));
										imageView.Tag = 3;
										imageView.Image = UIImage.FromBundle("Images/PLP/bg_circle_green_iphone.png");
										bannerView.AddSubview(imageView);

										value.Frame = new CGRect(38, 8, 290, 27);
										value.Font = UIFontExtensions.HelveticaNeueRegularFont(13);
										value.Lines = 0;
                                        CGRect newFrame = value.Frame;
                                        value.TextColor = UIColorExtensions.CreateColor(109, 168, 42);
                                        // Shifts the label from (38, 8) to (44, 11) while keeping
                                        // its 290 by 27 size.
                                        value.Frame = new CGRect(newFrame.X + 6, newFrame.Y + 3, newFrame.Width, newFrame.Height);
                                        
										value.Text = "You have successfully qualified for this offer.";
										value.TextAlignment = UITextAlignment.Left;
                                        break;
                                    case OfferQualificationStatus.OfferMissed:
										bannerView.BackgroundColor = UIColorExtensions.GaltatiaYellow();
										if(bannerView.ViewWithTag(3) != null)
											bannerView.ViewWithTag(3).Hidden = true;
										
										bannerView.Frame = new CGRect(5, 4, 310, 60);
										value.Frame = new CGRect(15, 3, 290, 60);
										value.Lines = 3;
										value.AttributedText = tableViewSourceHandler.BannerAttributedTitle();
										value.TextAlignment = UITextAlignment.Left;
										break;
                                    // No banner content is added for this status, and its row
                                    // height is 0.
                                    case OfferQualificationStatus.AllProductsRemoved:
                                        break;
                                }

                            }
                            else
                            {
								// One-line centred banner, shown in a 31-point row.
								bannerView.Frame = new CGRect (5, 5, 310, 25);
								value.Frame = new CGRect (5, 12, 310, 12);
								value.Font = UIFontExtensions.HelveticaNeueRegularFont (12);
								value.Text = tableViewSourceHandler.BannerTitle ();
								value.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
								value.TextAlignment = UITextAlignment.Center;
							}

							cell.ContentView.AddSubview (bannerView);
							cell.ContentView.AddSubview (value);
							cell.SelectionStyle = UITableViewCellSelectionStyle.None;
						}
                        else if(tableViewSourceHandler.IsMissedOffers())
                        {
							UIView bannerView = cell.ViewWithTag (1);
							UILabel value = (UILabel)cell.ViewWithTag (2);

							switch (tableViewSourceHandler.getOfferQualificationStatus ())
                            {
								case OfferQualificationStatus.Unknown:
									bannerView.Frame = new CGRect (5, 4, 310, 60);
									value.Frame = new CGRect (15, 3, 290, 60);
									value.Lines = 3;
									value.AttributedText = tableViewSourceHandler.BannerAttributedTitle ();
									value.TextAlignment = UITextAlignment.Left;
									break;
								case OfferQualificationStatus.OfferQualified:
									// Builds a fresh cell and adds the reused banner and label
									// straight to it, not to its ContentView.
									cell = new UITableViewCell (UITableViewCellStyle.Default, "validityCell");
									bannerView.Frame = new CGRect (5, 4, 310, 44);
									bannerView.BackgroundColor = UIColorExtensions.TextWhiteColor ();
									if (bannerView.ViewWithTag(3) != null)
										bannerView.ViewWithTag (3).Hidden = false;
									else {
										UIImageView imageView = new UIImageView (new CGRect (16, 11, 18, 18));
										imageView.Image = UIImage.FromBundle ("Images/PLP/bg_circle_green_iphone.png");
										imageView.Tag = 3;
										bannerView.AddSubview (imageView);
									}
									value.Frame = new CGRect (38, 8, 290, 27);
									value.Font = UIFontExtensions.HelveticaNeueRegularFont (13);
									value.Lines = 0;
									CGRect newFrame = value.Frame;
									value.TextColor = UIColorExtensions.CreateColor (109, 168, 42);
									value.Frame = new CGRect (newFrame.X + 6, newFrame.Y + 3, newFrame.Width, newFrame.Height);

									value.Text = "You have successfully qualified for this offer.";
									value.TextAlignment = UITextAlignment.Left;

									cell.AddSubview (bannerView);
									cell.AddSubview (value);
									break;
								case OfferQualificationStatus.OfferMissed:
									bannerView.BackgroundColor = UIColorExtensions.GaltatiaYellow ();
									if (bannerView.ViewWithTag (3) != null)
										bannerView.ViewWithTag (3).Hidden = true;

									bannerView.Frame = new CGRect (5, 4, 310, 60);
									value.Frame = new CGRect (15, 3, 290, 60);
									value.Lines = 3;
									value.AttributedText = tableViewSourceHandler.BannerAttributedTitle ();
									value.TextAlignment = UITextAlignment.Left;
									break;
								case OfferQualificationStatus.AllProductsRemoved:
									// Returns an empty cell for this status, which GetHeightForRow
									// sizes to zero height.
									cell = new UITableViewCell (UITableViewCellStyle.Default, "validityCell");
									break;
							}
						}

						return cell;
                    }
                    else
                    {
						// An empty product list still reaches here in section 0 when a banner is
						// shown, producing a placeholder row.
						return GetCellFromIndex(tableView, indexPath);
					}
				}
                else if (indexPath.Section == 1)
                {
					return GetCellFromIndex(tableView, indexPath);
				}
                else
                {
					//should not reach here
					return null;
				}
			}
            else
            {
				if (indexPath.Section == 0)
                {
					return GetCellFromIndex(tableView, indexPath);
				}
                else if (indexPath.Section == 1)
                {
						return GetCellFromIndex(tableView, indexPath);
				}
                else
                {
					//should not reach here
					return null;
				}
			}
        }

        /// <summary>
        /// Builds one product row, or a placeholder row when the provider has no products. It reads
        /// displayMappingForRow, so RowsInSection must have built the mapping for the current list
        /// first.
        /// </summary>
        public UITableViewCell GetCellFromIndex(UITableView tableView, NSIndexPath indexPath)
        {
			// For an empty list RowsInSection reports five rows; only row 4 shows the not-found
			// message, which puts it near the middle of the blank rows.
			if (ProductProvider.ProductCount() == 0)
            {
				UITableViewCell nilCell = tableView.DequeueReusableCell("nilCell");
				if (nilCell == null)
					nilCell = new UITableViewCell (UITableViewCellStyle.Default, "SuperDepartmentCell");
				nilCell.TextLabel.Text = string.Empty;
				if (indexPath.Row == 4)
					nilCell.TextLabel.Text = GroceryResources.No_Products_Found_Message;
				nilCell.TextLabel.TextAlignment = UITextAlignment.Center;
				nilCell.TextLabel.TextColor = UIColor.FromRGB (0.478f, 0.478f, 0.478f);
				nilCell.TextLabel.Font = UIFont.BoldSystemFontOfSize (16);
				nilCell.BackgroundColor = UIColor.Clear;
				return nilCell;
            }
            else
            {
				// Dequeuing with an index path needs the cell class registered under this
				// identifier; the cast expects a Grocery_ProductListCell.
				Grocery_ProductListCell cell = (Grocery_ProductListCell)tableView.DequeueReusableCell (new NSString ("Grocery_ProductListCell"), indexPath);
				// Cells are reused, so the delegate and styling are set only once per cell
				// instance, guarded by its initialised flag.
				if (!cell.initialised) {
					cell.initialised = true;
					cell.InitialiseCellWithDelegate (tableViewSourceHandler, ProductProvider.IncludeOffers ());

					cell.BackgroundColor = UIColor.Clear;
					cell.ClipsToBounds = true;
				}

				// IsEditable returns false in this class, so selection shows no highlight unless a
				// subclass overrides it.
				if (IsEditable ())
					cell.SelectionStyle = UITableViewCellSelectionStyle.Gray;
				else
					cell.SelectionStyle = UITableViewCellSelectionStyle.None;

                int newValue = indexPath.Row;

                var products = ProductProvider.ProductList();

                // The row goes through the display mapping because hidden why-not-try products
                // leave gaps in the provider list.
                ProductEntity product = products.ElementAt(displayMappingForRow.ElementAt(newValue));
                // The displayed quantity adds the basket quantity and any pending update quantity;
                // any value above 0 selects an "added" panel.
                int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId);
                quantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(product.ProductId);

				// Reset for every cell so a flag from the row drawn before cannot carry over.
				isWNTWithUnavailableOnTop = false;
				bool isPreviousWntSameAsDefault = false;
                
                
                if(product.IsAvailable)
                {
					if (product.IsWhyNotTry)
                    {
						// Row 0 has no product above it, so it gets the ordinary default or added
						// panel.
						if (newValue != 0)
                        {
							// A why-not-try product directly below an unavailable one gets the
							// joined why-not-try panel. For example, rows [unavailable,
							// why-not-try] give row 1 that panel.
							if(!products.ElementAt(displayMappingForRow.ElementAt(newValue - 1)).IsAvailable)
                            {
								isWNTWithUnavailableOnTop = true;
								if (quantity > 0)
									cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_added_panel.png"));
								else
									cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_panel.png"));
							}
                            else
                            {
								if (quantity > 0)
									cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_added_to_basket_panel.png"));
								else
									cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_default_panel.png"));
							}
                        }
                        else
                        {
							if (quantity > 0)
								cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_added_to_basket_panel.png"));
							else
								cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_default_panel.png"));
						}
					}
					else
                    {
						if (quantity > 0)
							cell.SetBackgroundImageTo (UIImage.FromBundle ("Images/PLP/product_added_to_basket_panel.png"));
						else
							cell.SetBackgroundImageTo(UIImage.FromBundle ("Images/PLP/product_default_panel.png"));
					}
				}
				else
                {
                
					// For an unavailable product that is not the last row, the product below
					// decides the panel; the last row always gets the plain unavailable panel.
					if (newValue != products.Count() - 1 && newValue != numberOfRows - 1)
                    {
                        var nextProduct = products.ElementAt(displayMappingForRow.ElementAt(newValue + 1));
                        // The quantity is replaced with the next product's, so panel3 or panel2
                        // reflects whether that why-not-try item is already in the basket.
                        quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(nextProduct.ProductId);
                        quantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(nextProduct.ProductId);
						
                        if (nextProduct.IsWhyNotTry)
                        {
							isPreviousWntSameAsDefault = true;
							if (quantity > 0)
								cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel3.png"));
							else
								cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel2.png"));
						}
						else
							cell.SetBackgroundImageTo(UIImage.FromBundle ("Images/PLP/product_unavailable_panel.png"));
					}
                    else
                    {
						cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel.png"));
					}
				}
			    // Passes the handler's catch weight, the row index and both neighbour flags so the
			    // cell can adjust its own content.
			    cell.UpdateCell(product, tableViewSourceHandler.CatchWeightForProductWithId(product.ProductId), indexPath.Row, isWNTWithUnavailableOnTop, isPreviousWntSameAsDefault);
				cell.SubviewsLayout ();

				// A new grey selected background is assigned on each call, including for reused
				// cells.
				var favSelectedBackgroundView = new UIView ();
                favSelectedBackgroundView.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
				cell.SelectedBackgroundView = favSelectedBackgroundView;


                return cell;
            }
        }

		/// <summary>
		/// The banner, when shown, adds one section in front of the handler's sections.
		/// </summary>
		public override nint NumberOfSections (UITableView tableView)
		{
			var numberOfSection = tableViewSourceHandler.NumberOfSection();

            if (tableViewSourceHandler.ShouldShowBanner())
            {
                numberOfSection++;
            }
	
			return numberOfSection;
		}

		/// <summary>
		/// Only the section after the products gets a 34-point header: section 2 with a banner,
		/// section 1 without.
		/// </summary>
		public override nfloat GetHeightForHeader(UITableView tableView, nint section)
		{
			float h = 0;
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                if (section == 2)
                {
					h = 34;
				}
            }
            else 
            {
				if (section == 1)
                {
					h = 34;
				}
			}
			return h;
		}

		/// <summary>
		/// The section after the products gets the loading header, the products section with a
		/// banner gets none, and every other section gets a zero-height view.
		/// </summary>
		public override UIView GetViewForHeader (UITableView tableView, nint section)
		{
			UIView headerView = null;
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                switch (section)
                {
					case 1:
						break;
					case 2:
						headerView = GetHeader();
						break;
					default:
						headerView = GetEmptyHeader();
						break;
				}
			}
            else
            {
				switch (section)
                {
					case 1:
						headerView = GetHeader();
						break;
                    default:
						headerView = GetEmptyHeader();
						break;
				}
			}

			return headerView;
		}

		/// <summary>
		/// Builds a 320 by 40 clear header holding a small animating activity view centred in it.
		/// Only the activity view is added as a subview.
		/// </summary>
		UIView GetHeader()
		{
            
			CGRect headerFrame = new CGRect (0, 0, 320, 40);
			UIView headerView = new UIView (headerFrame);
			headerView.BackgroundColor = UIColor.Clear;

			var backgroundView = new UIImageView(UIImage.FromBundle ("Images/PLP/product_default_panel.png").CreateResizableImage(new UIEdgeInsets(10,10,10,10)));
			CGRect frame = new CGRect (0, 0, 320, 34);
			backgroundView.Frame = frame;
			GaltatiaActivityView activityView = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
      		CGPoint centerr = backgroundView.Center;
			centerr.Y = centerr.Y + 3;
     		activityView.Center = headerView.Center;
      		activityView.StartAnimating ();
			headerView.AddSubview (activityView);
         
			return headerView;
		}

		/// <summary>
		/// Zero-height header for sections that show nothing above them.
		/// </summary>
		UIView GetEmptyHeader()
		{
			CGRect headerFrame = new CGRect (0, 0, 320, 0);
			UIView headerView = new UIView (headerFrame);
			return headerView;
		}

		/// <summary>
		/// The local numberOfRows hides the field; the product section copies the field after
		/// rebuilding the mapping, so every product row count call rebuilds it.
		/// </summary>
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			int numberOfRows = 0;
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                switch (section)
                {
					case 0:
						numberOfRows = 1;
						break;
					case 1:
						// Five placeholder rows so the empty-list message in row 4 can be shown.
						if (ProductProvider.ProductCount() == 0)
							numberOfRows = ( 5);
                        else
                        {
							CreateProductItemDisplayMapping();
							numberOfRows = this.numberOfRows;
						}
						break;
					case 2:
						numberOfRows = 0;
						break;
				}
			}
            else
            {
				
				// Without a banner, section 0 holds the products and any other section reports
				// zero rows.
				switch (section)
                {
					case 0:
						if (ProductProvider.ProductCount() == 0)
							numberOfRows = (5);
                        else
                        {
							CreateProductItemDisplayMapping();
							numberOfRows = this.numberOfRows;
						}
						break;
					case 2:
						numberOfRows = 0;
						break;
				}
			}
			return numberOfRows;
		}

		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{

			nfloat height = 0.0f;
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                if (indexPath.Section == 0)
                {

                    // Banner heights: 48 when qualified, 0 when all products are removed, 65 when
                    // missed or unknown, 46 for other missed-offer or previous-order banners, and
                    // 31 otherwise.
                    if (tableViewSourceHandler.IsMissedOffers() && tableViewSourceHandler.getOfferQualificationStatus() == OfferQualificationStatus.OfferQualified)
                    {
                        height = 48.0f;
                    }
					else if(tableViewSourceHandler.IsMissedOffers() && tableViewSourceHandler.getOfferQualificationStatus() == OfferQualificationStatus.AllProductsRemoved)
						height = 0.0f;
                    else
                    {
                        if (tableViewSourceHandler.IsMissedOffers () && (tableViewSourceHandler.getOfferQualificationStatus() == OfferQualificationStatus.OfferMissed || tableViewSourceHandler.getOfferQualificationStatus() == OfferQualificationStatus.Unknown))
                        {
							height = 65.0f;
							return height;
						}
						else if (tableViewSourceHandler.IsPreviousOrder () || tableViewSourceHandler.IsMissedOffers ())
							height = 46.0f;
						else
							height = 31.0f;
					}
				}
				else if (indexPath.Section == 1)
                {
					height = GetRowHeightForIndexPath (tableView, indexPath);

				}
			}
            else
            {
				if (indexPath.Section == 0)
                {
					height = GetRowHeightForIndexPath (tableView, indexPath);
				}
			}
		
			return height;
		}
		
        /// <summary>
        /// Works out a product row's height from its own message and offer promotion and from the
        /// availability of the products above or below it. It reads the same mapping as
        /// GetCellFromIndex, so it uses the same row-to-product lookup.
        /// </summary>
        nfloat GetRowHeightForIndexPath (UITableView tableView, NSIndexPath indexPath)
		{
			// While editing, every row uses the base height whatever the product content.
			if (tableView.Editing)
            {
				return normalCellheight;
			} 
            else if (ProductProvider.ProductCount() == 0) 
            {
				// Each of the five empty-list placeholder rows is 44 points high.
				return 44.0f;
			}
            else
            {
                
                int newValue = indexPath.Row;

                var products = ProductProvider.ProductList();
                ProductEntity product = products.ElementAt(displayMappingForRow.ElementAt(newValue));

                string offerPromo = product.OfferPromotion;
                if (product.IsAvailable)
                {

                    string productMessage = product.Message;
                    // A why-not-try product directly below an unavailable one uses taller, joined
                    // layouts.
                    if (product.IsWhyNotTry && newValue != 0 && !products.ElementAt(displayMappingForRow.ElementAt(newValue - 1)).IsAvailable)
                    {
                        if (!string.IsNullOrEmpty(productMessage))
                        {
                            // The outer condition already holds here, so a message in this branch
                            // gives 173.
                            if (product.IsWhyNotTry && !products.ElementAt(displayMappingForRow.ElementAt(newValue - 1)).IsAvailable)
                                return 173;
                            else
                            {
                                if (!string.IsNullOrEmpty(offerPromo))
                                    return 195;
                                else
                                    return 155;
                            }
                        }
                        else
                        {
                            // Without a message: 157 (147 + 10) with an offer promotion, else 120.
                            if (!string.IsNullOrEmpty(offerPromo))
                                return offerCellheight + 10;
                            else
                                return normalCellheight;
                        }
                    }
                    else if (!string.IsNullOrEmpty(productMessage))
                    {
                        // A product with a message is 185 when offers are included and it has a
                        // promotion; otherwise it is 176 for why-not-try and 160 for others.
                        if (ProductProvider.IncludeOffers() && !string.IsNullOrEmpty(offerPromo))
                            return 185;
                        else
                        {
                            if (product.IsWhyNotTry)
                                return 176;
                            else
                                return 160;
                        }
                    }
                    else
                    {
                        // No message: with offers and a promotion, 161 for why-not-try and 147
                        // otherwise; without them, 137 for why-not-try and 120 otherwise.
                        if (ProductProvider.IncludeOffers() && !string.IsNullOrEmpty(offerPromo))
                        {
                            if (product.IsWhyNotTry)
                                return offerCellheight + 14;
                            else
                                return offerCellheight;

                        }
                        else
                        {
                            if (product.IsWhyNotTry)
                                return normalCellheight + 17;
                            else
                                return normalCellheight;
                        }
                    }
                }
                else
                {
                    // An unavailable product shrinks to 88 when the next row is a why-not-try
                    // product, matching the joined panel chosen in GetCellFromIndex.
                    if (newValue != products.Count() - 1 && newValue != numberOfRows - 1)
                    {
                        ProductEntity nextProduct = products.ElementAt(displayMappingForRow.ElementAt(newValue +1 ));
                        if (nextProduct.IsWhyNotTry)
                            return 88;
                        else
                            return normalCellheight;

                    }
                    else
                    {
                        return normalCellheight;
                    }
                }
			}
		}

		public override void DraggingStarted (UIScrollView scrollView)
		{
			// Passes drag starts on to the handler.
			tableViewSourceHandler.DraggingStarted ();
		}

		public override void Scrolled (UIScrollView scrollView)
		{
			// The handler receives the old offset before the field is updated, so it can compare
			// the two to tell scroll direction.
			tableViewSourceHandler.Scrolled (lastOffset, scrollView.ContentOffset.Y);
			lastOffset = scrollView.ContentOffset.Y;
		}

        #region Inner classes
        
        /// <summary>
        /// Supplies everything this source needs from its owner: the product provider, banner state
        /// and text, section count, catch weights, and callbacks for selection, basket changes and
        /// scrolling.
        /// </summary>
        public interface IProductTableView
		{
			IProductProvider ProductProvider();
			void DraggingStarted ();
			void Scrolled (nfloat lastOffset, nfloat newOffset );
            void ProductSelected(int index);
			void AddProductWithId(string productId, int productIndex);
			void RemoveProductWithId(string productId, int productIndex);
			void ShowOfferForProductWithId(string productId);
			void ShowCatchWeightForProductWithId(string productId, CGPoint position);
			float CatchWeightForProductWithId(string productId);
			void UpdateCatchWeightForProductWithId(string productId, float catchWeight);
			int NumberOfSection();
			void ShowCatchWeightForiPadProductWithId(string productId, CGRect position, int index);
			bool ShouldShowBanner();
			string BannerTitle();
			NSAttributedString BannerAttributedTitle();
            int WhyNotTryCount();
			string SettingHeaderText();
			bool IsPreviousOrder ();
            bool IsMissedOffers();
			OfferQualificationStatus getOfferQualificationStatus();
		}
        #endregion

		/// <summary>
		/// Hook for subclasses; false here leaves selection unhighlighted.
		/// </summary>
		protected virtual bool IsEditable()
		{
			return false;
		}

        /// <summary>
        /// Hook for subclasses; true here keeps why-not-try products in the mapping.
        /// </summary>
        protected virtual bool ShouldShowWhyNotTryProducts()
        {
			return true;
		}

        /// <summary>
        /// Rebuilds the row mapping and counts from the provider's current list. With products [A,
        /// W, B] where only W is why-not-try, hiding why-not-try gives mapping [0, 2] and a count
        /// of Count() minus 1. Showing them gives [0, 1, 2] and Count().
        /// </summary>
        void CreateProductItemDisplayMapping()
        {
            whyNotTryCount = 0;
		
            numberOfRows = 0;
            displayMappingForRow = new List<int>();
            int i = 0;
            // A null list leaves the mapping empty; the final row count still comes from the
            // provider's Count().
            if (ProductProvider.ProductList() != null)
            {
                foreach (ProductEntity product in ProductProvider.ProductList())
                {
                    if (product.IsWhyNotTry)
                        whyNotTryCount++;
                    
					if (!ShouldShowWhyNotTryProducts() && product.IsWhyNotTry)
                    {
                        i++;
                        continue;
                    }
                    
                    displayMappingForRow.Add(i);
                    numberOfRows++;
                    i++;
                }
            }
            // The final row count is taken from the provider's Count(), replacing the count kept
            // in the loop.
            if (ShouldShowWhyNotTryProducts())
                numberOfRows = ProductProvider.Count();
            else
                numberOfRows = ProductProvider.Count() - whyNotTryCount;
        }

	}
}
