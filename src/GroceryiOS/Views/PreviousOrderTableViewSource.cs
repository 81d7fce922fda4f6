/*
 * Feeds the favourites hub table. Section 0 is a single top cell, an optional shopping-lists
 * section follows, and the recent-orders section comes last. Whether NumberOfShoppingLists is
 * nonzero decides whether there are three sections or two, and moves the orders from section 2 to
 * section 1, so each override repeats that check. The source keeps no data of its own: every
 * count, row and state comes from the three delegates on each call, and selections are handed back
 * to them.
 */
using System;

using Foundation;
using UIKit;
using CoreGraphics;
using ObjCRuntime;

using Grocery.Resources;
using Galtatia.iOS.UI;


namespace Grocery.iOS
{
	public class PreviousOrderTableViewSource : UITableViewSource
	{
		IPreviousOrderTableViewDelegate previousOrderTableViewDelegate;
		IShoppingListsDelegate shoppingListsDelegate;
		private const string PreviousTableViewHeaderText = "My recent orders";
		IFavouritesUsualsStatusChangeDelegate statusChangeDelegate;

		public PreviousOrderTableViewSource(IPreviousOrderTableViewDelegate previousOrderTableViewDelegate,
			IShoppingListsDelegate inShoppingListsDelegate, IFavouritesUsualsStatusChangeDelegate statusChangeDelegate)
		{
			this.previousOrderTableViewDelegate = previousOrderTableViewDelegate;
			this.shoppingListsDelegate = inShoppingListsDelegate;
			this.statusChangeDelegate = statusChangeDelegate;
		}

        #region implemented abstract members of UITableViewSource


		/// <summary>
		/// With at least one shopping list the sections are top, lists and orders (3). Without any
		/// lists they are top and orders (2).
		/// </summary>
		public override nint NumberOfSections (UITableView tableView)
		{
			if(shoppingListsDelegate.NumberOfShoppingLists() != 0)
			{
				return 3;
			}
			else
			{
				return 2;
			}
		}

		/// <summary>
		/// Row counts must match the branches in GetCell, GetHeightForRow and WillSelectRow, which
		/// index the same rows.
		/// </summary>
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			switch (section)
			{
			case 0:
				return 1;

			case 1:
				if(shoppingListsDelegate.NumberOfShoppingLists() != 0)
				{
					if(shoppingListsDelegate.ShouldShowViewMore())
					{
						// While the list is collapsed, 3 rows means two lists plus the "view more"
						// row. With 7 lists that gives 3 rows before the tap and 7 after it.
						if(!shoppingListsDelegate.IsViewMoreTapped())
						{
							return 3;
						}
						return shoppingListsDelegate.NumberOfShoppingLists();
					}
					return shoppingListsDelegate.NumberOfShoppingLists();
				}
				else
				{
					
					// An orders section whose provider is in Error or Updating has one row, which
					// holds the status cell.
					if(this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Error || this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Updating)
					{
						return 1;
					}
					return this.RowsInOrdersSection();
				}

			case 2:
				
				if(this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Error || this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Updating)
				{
					return 1;
				}
				return this.RowsInOrdersSection();

			default:

				return 0;

			}
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// The top cell is loaded and set up on every call, even when a row from another
			// section is requested.
			FavouriteHubTopViewCell favouriteHubTopViewCell = (FavouriteHubTopViewCell)UIViewExtensions.LoadViewFromNib("FavouriteHubTopViewCell", tableView);
			favouriteHubTopViewCell.InitialiseCellWithDelegate(statusChangeDelegate);

			// Order and list rows share one cell type. The cell is dequeued by Key and loaded from
			// the nib only when nothing can be reused.
			PreviousOrderTableViewCell orderCell = tableView.DequeueReusableCell(PreviousOrderTableViewCell.Key) as PreviousOrderTableViewCell;
			if(orderCell == null)
			{
				orderCell = (PreviousOrderTableViewCell)UIViewExtensions.LoadViewFromNib("PreviousOrderTableViewCell", tableView);
			}

			switch (indexPath.Section)
			{
			case 0:
				favouriteHubTopViewCell.updateCell();
				return favouriteHubTopViewCell;
			case 1:
				if(shoppingListsDelegate.NumberOfShoppingLists() != 0)
				{
					// Row 2 of a collapsed list is the "view more" row. This matches the count of
					// 3 in RowsInSection and the height of 40 in GetHeightForRow.
					if(shoppingListsDelegate.ShouldShowViewMore() && !shoppingListsDelegate.IsViewMoreTapped() && indexPath.Row == 2)
					{
						UITableViewCell viewMoreCell = new UITableViewCell();
						viewMoreCell.TextLabel.Text = GroceryResources.SHOPPINGLIST_VIEWMORE;
						viewMoreCell.TextLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
						viewMoreCell.TextLabel.TextAlignment = UITextAlignment.Center;
						viewMoreCell.TextLabel.TextColor = UIColorExtensions.GaltatiaBlue();
						viewMoreCell.Frame =  new CGRect(viewMoreCell.Frame.X, viewMoreCell.Frame.Y, viewMoreCell.Frame.Width, 40);
						return viewMoreCell;
					}
					else
					{
						// Every other list row maps directly to the delegate's list index by its
						// row number.
						NorleVio.Grocery.Entity.Tactical.ShoppingListEntity shoppingList = shoppingListsDelegate.GetShoppingList(indexPath.Row);
						orderCell.UpdateCell(shoppingList.Name, shoppingList.ItemsCount.ToString(), 
							new UIImageView(UIImage.FromFile("Images/Favourites/last_order_individual_panel.png")), CellType.ShoppingListCell);
					}
				}
				else
				{
					// An orders provider in Error or Updating gets the status cell without the
					// empty flag. An empty order list gets it with the flag. Both take the single
					// row that RowsInSection reports.
					if (this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Error ||  this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Updating)
					{
						UITableViewCell orderErrorCell = this.GetPreviousOrderErrorCell(tableView, false);
						return orderErrorCell;
					}

					if (this.previousOrderTableViewDelegate.GetPreviousOrders().Count == 0)
					{
						UITableViewCell orderErrorCell = this.GetPreviousOrderErrorCell(tableView, true);
						return orderErrorCell;
					}

					orderCell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate,
						previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, new UIImageView(UIImage.FromFile("Images/Favourites/last_order_individual_panel.png")), CellType.OrderCell);
					// The last visible order is drawn again with the bottom-panel image. With 5
					// orders, row 4 gets it. Because RowsInOrdersSection caps at 5, with 8 orders
					// row 4 is also the last one drawn.
					if (indexPath.Row == this.RowsInSection(tableView, indexPath.Section) - 1)
					{
						orderCell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate,
							previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, new UIImageView(UIImage.FromFile("Images/Favourites/last_order_bottom_panel.png")), CellType.OrderCell);
					}
				}
				break;
			case 2:
				if (this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Error ||
					this.previousOrderTableViewDelegate.PendingOrderProviderState() == Galtatia.Common.Providers.ProviderState.Updating)
				{
					UITableViewCell orderErrorCell = this.GetPreviousOrderErrorCell(tableView, false);
					return orderErrorCell;
				}

				if (this.previousOrderTableViewDelegate.GetPreviousOrders().Count == 0)
				{
					UITableViewCell orderErrorCell = this.GetPreviousOrderErrorCell(tableView, true);
					return orderErrorCell;
				}

				orderCell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate,
					previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, new UIImageView(UIImage.FromFile("Images/Favourites/last_order_individual_panel.png")), CellType.OrderCell);
				if (indexPath.Row == this.RowsInSection(tableView, indexPath.Section) - 1)
				{
					orderCell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate,
						previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, new UIImageView(UIImage.FromFile("Images/Favourites/last_order_bottom_panel.png")), CellType.OrderCell);
				}
				break;
			}

			return orderCell;
		}

		/// <summary>
		/// The top section has no header height. Every other section gets 33.
		/// </summary>
		public override nfloat GetHeightForHeader (UITableView tableView, nint section)
		{
			if(section == 0)
				return 0;
			return 33;
		}

		/// <summary>
		/// Heights are 251 for the top cell, 40 for the collapsed "view more" row and 61 for all
		/// other rows.
		/// </summary>
		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			if(indexPath.Section == 0)
			{
				return 251;
			}
			else if(indexPath.Section == 1 && shoppingListsDelegate.ShouldShowViewMore() && !shoppingListsDelegate.IsViewMoreTapped() && indexPath.Row == 2)
			{
				return 40;
			}
			return 61;
		}

		public override UIView GetViewForHeader (UITableView tableView, nint section)
		{
			TableViewHeaderView tableViewHeader;
			// Section 1 is titled for shopping lists only when lists exist. Otherwise it holds the
			// orders, which share the title used by the later sections.
			if(section == 1)
			{
				if(shoppingListsDelegate.NumberOfShoppingLists() != 0)
				{
					tableViewHeader = new TableViewHeaderView(GroceryResources.SHOPPINGLIST_HEADER_TITLE);
				}
				else
				{
					tableViewHeader = new TableViewHeaderView(GroceryResources.Avocado_My_Recent_Orders_Title);
				}
			}
			else
			{
				tableViewHeader = new TableViewHeaderView(GroceryResources.Avocado_My_Recent_Orders_Title);
			}
			tableViewHeader.Initialise();
			return tableViewHeader;
		}

		/// <summary>
		/// Tapping the "view more" row expands the list. Any other list row opens that list by its
		/// row. Order rows open an order only when orders exist, so the empty-state row does
		/// nothing. The index path is returned unchanged, so the selection itself goes ahead.
		/// </summary>
		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			if(indexPath.Section == 1)
			{
				if(shoppingListsDelegate.NumberOfShoppingLists() != 0)
				{
					if(indexPath.Row == 2 && shoppingListsDelegate.ShouldShowViewMore() && !shoppingListsDelegate.IsViewMoreTapped())
					{
						shoppingListsDelegate.ViewMoreTapped();
					}
					else
					{
						shoppingListsDelegate.PushShoppingListPLP(indexPath.Row);
					}
				}
				else
				{
					if (previousOrderTableViewDelegate!=null && previousOrderTableViewDelegate.GetPreviousOrders().Count > 0)
					{
						previousOrderTableViewDelegate.PushPreviousOrderPlp(indexPath.Row);
					}
				}
			}
			else if (indexPath.Section == 2)
			{
				if (previousOrderTableViewDelegate!=null && previousOrderTableViewDelegate.GetPreviousOrders().Count > 0)
				{
					previousOrderTableViewDelegate.PushPreviousOrderPlp(indexPath.Row);
				}
			}

			return indexPath;
		}

		#endregion
		 
		/// <summary>
		/// Returns 0 when the delegate has no order list and 1 when it is empty, which leaves a row
		/// for the empty-state cell. Otherwise it returns the count capped at 5, so 3 orders give 3
		/// rows and 8 give 5.
		/// </summary>
		private int RowsInOrdersSection()
		{
			if (previousOrderTableViewDelegate.GetPreviousOrders() != null)
			{
				if(previousOrderTableViewDelegate.GetPreviousOrders().Count == 0)
				{
					return 1;
				}
				else if(previousOrderTableViewDelegate.GetPreviousOrders().Count <=5)
				{
					return previousOrderTableViewDelegate.GetPreviousOrders().Count;
				}
				return 5;
			}
			else return 0;
		}

		/// <summary>
		/// A fresh status cell is loaded for each call. Interaction is turned off so it can't be
		/// selected, and it receives the provider state and the empty flag to decide what to show.
		/// </summary>
		UITableViewCell GetPreviousOrderErrorCell(UITableView tableView, bool noPreviousOrders)
		{
			PreviousOrderErrorCell previousOrderCell = (PreviousOrderErrorCell)UIViewExtensions.LoadViewFromNib("PreviousOrderErrorCell", tableView);
			previousOrderCell.UserInteractionEnabled = false;
			previousOrderCell.Initialize ();
			previousOrderCell.ShowActivityIndicator (previousOrderTableViewDelegate.PendingOrderProviderState (), noPreviousOrders);
			return previousOrderCell;
		}
	}
}
