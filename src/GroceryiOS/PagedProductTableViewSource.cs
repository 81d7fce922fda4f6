/*
 * Triggers loading of further product pages as rows near the end of the list come into view. When
 * the provider allows paging, the shown row is within PagingOffset of the last product and the
 * handler reports its content as loaded, it does one of two things. If the handler's page number
 * already matches the provider's current page, it reduces the page number and widens the trigger
 * to four rows. Otherwise it resets the trigger to one row and asks for the next page.
 */
using UIKit;
using NorleVio.Grocery.Entity.Tactical;
using Grocery.Common;
using Foundation;
using CoreGraphics;
using Grocery.Core.Entity.Tactical;
using Galtatia.iOS.UI;
using Grocery.Resources;



namespace Grocery.iOS
{
	public class PagedProductTableViewSource : ProductTableViewSource
	{
		protected int PagingOffset = 1;

		public PagedProductTableViewSource (IPagedProductTableViewSource tableViewSourceHandler) : base (tableViewSourceHandler)
		{
		}

		public override void WillDisplay (UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
		{
			var currentPagingHandler = ProductProvider as IPagedProductProvider;

			if (currentPagingHandler.ShouldPage ())
            {
				// With 20 products and PagingOffset 1, rows 19 and later trigger paging; with
				// PagingOffset 4, row 16 and later do.
				if (ProductProvider.ProductCount () - PagingOffset <= indexPath.Row && (tableViewSourceHandler as IPagedProductTableViewSource).IsLoadedTableContent ()) {
					if (ProductProvider.ProductCount () == 0)
						return;

					if ((tableViewSourceHandler as IPagedProductTableViewSource).CurrentPageNumber () == (ProductProvider as IPagedProductProvider).CurrentPage ())
					{
						(tableViewSourceHandler as IPagedProductTableViewSource).ReducePageNumber ();
						PagingOffset = 4;
                    } 
                    else
                    {
						PagingOffset = 1;
						(tableViewSourceHandler as IPagedProductTableViewSource).LoadNextPage();
                    }
                }
            }
		}

        #region Inner classes
        public interface IPagedProductTableViewSource : IProductTableView
		{
			void LoadNextPage();
            bool IsLoadedTableContent();
            int CurrentPageNumber();
            void ReducePageNumber();
			int DefaultNumberOfSection();

		}
        #endregion
	}
}
