/*
 * Table source for a favourites list that supports selecting several rows while the table is in
 * edit mode. It builds on the paged product source: selections are recorded in a public list of
 * index paths, and the editing delegate is notified on each select and deselect. In edit mode
 * WillDisplay drives paging itself and reapplies recorded selection to rows coming on screen.
 * Outside edit mode taps are undone at once and display is handed to the base class.
 */
using System;
using Foundation;
using UIKit;
using NorleVio.Grocery.Mobile.iOS;
using NorleVio.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using NorleVio.Core.ActionVOs;
using System.Collections.Generic;
using Grocery.Common;
using AssetsLibrary;
using NorleVio.Grocery.Web.iOS;
using NorleVio.Core;

namespace Grocery.iOS
{
	public class FavouritesPagedTableViewSource : PagedProductTableViewSource
	{
		private FavouriteTableViewEditingDelegate favouriteTableViewEditingDelegate;

		/// <summary>
		/// Index paths are added in the order rows are selected. Contains and Remove use
		/// NSIndexPath equality, and the list is emptied only by
		/// ResetIndexpathsForSelectedRowsList.
		/// </summary>
		public List<NSIndexPath> indexpathsForSelectedRows = new List<NSIndexPath>();
		public FavouritesPagedTableViewSource(IPagedProductTableViewSource tableViewSourceHandler, FavouriteTableViewEditingDelegate favouriteTableViewEditingDelegate):base(tableViewSourceHandler)
		{
			this.favouriteTableViewEditingDelegate = favouriteTableViewEditingDelegate;	
		}
			
		public override UITableViewCellEditingStyle EditingStyleForRow (UITableView tableView, NSIndexPath indexPath)
		{
		
			// In UIKit, combining Delete and Insert shows selection circles for multiple selection
			// in editing mode, instead of delete or insert controls.
			return UITableViewCellEditingStyle.Delete | UITableViewCellEditingStyle.Insert;
		}
		
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			if (tableView.Editing) {
				indexpathsForSelectedRows.Add(indexPath);
				favouriteTableViewEditingDelegate.Selected();
			}
			else {
				// Outside edit mode the tap is undone without animation, so no row stays
				// highlighted.
				tableView.DeselectRow(indexPath, false);
			}
		}
		public override void RowDeselected (UITableView tableView, NSIndexPath indexPath)
		{
			
			if (tableView.Editing) {
				
					// Remove drops only the first matching entry, so a path recorded twice still
					// counts as selected once.
					indexpathsForSelectedRows.Remove(indexPath);
					favouriteTableViewEditingDelegate.DeSelected();
				}
			
		}
		
		public override nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			if (tableView.Editing) {
				return base.GetHeightForRow (tableView, indexPath);
			}
			
			return base.GetHeightForRow (tableView, indexPath);
		}
		
		protected override bool IsEditable ()
		{
			return true;
		}


		protected override bool ShouldShowWhyNotTryProducts()
		{
			// The suggested-products block is hidden while the delegate reports edit mode.
			return !favouriteTableViewEditingDelegate.IsInEditMode();
		}

		public override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
		{
			if(tableView.Editing)
			{
				//set up the paging
				if((ProductProvider as IPagedProductProvider).ShouldPage())
				{
					// Example: 40 products, PagingOffset 1 and 3 suggestions give a threshold of
					// 40 - (1 + 3) = 36, so showing row 36 or later can start a page load.
					int pageThreshold = ProductProvider.ProductCount() - (PagingOffset + favouriteTableViewEditingDelegate.WhyNotTryCount());
					if(pageThreshold <= indexPath.Row && (tableViewSourceHandler as IPagedProductTableViewSource).IsLoadedTableContent())
					{
						if ((tableViewSourceHandler as IPagedProductTableViewSource).CurrentPageNumber() == (ProductProvider as IPagedProductProvider).CurrentPage())
						{   
							//if the view needs reloaded we need to reduce the page number we are currently on by one so that it will reload.
							(tableViewSourceHandler as IPagedProductTableViewSource).ReducePageNumber();
							// PagingOffset is inherited from the base source and feeds the
							// threshold on later calls.
							PagingOffset = 4;   //now load this many products above the threshold to let table view scroll back to where it was
						}
						else
						{
							PagingOffset = 1; //by default load the next one.
							(tableViewSourceHandler as IPagedProductTableViewSource).LoadNextPage();
						}
					}
				}

				// Selection from the list is reapplied to the row being shown. Both the cell's
				// look and the table's own selection are set so that they agree.
				if(indexpathsForSelectedRows != null && indexpathsForSelectedRows.Count != 0)
				{
					if (indexpathsForSelectedRows.Contains(indexPath))
					{
						cell.SetSelected(true, false);
						tableView.SelectRow (indexPath, false, UITableViewScrollPosition.None);
					}
				}
				
			}
			else
			{
				base.WillDisplay(tableView, cell, indexPath);
			}
			
		}
		
		/// <summary>
		/// Clears the recorded selection without changing which rows the table shows as selected.
		/// </summary>
		public void ResetIndexpathsForSelectedRowsList()
		{
			indexpathsForSelectedRows.Clear();
		}
	}
}
