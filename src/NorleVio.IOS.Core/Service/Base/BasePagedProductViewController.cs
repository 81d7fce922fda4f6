/*
 * Adds paging to the product list. It asks the provider for the next page and shows a second table
 * section while more pages can load. Later pages are reloaded in place so the scroll position
 * holds, while the first page is treated as a full refresh. The provider is cast to
 * PagedProductProvider for all paging calls. isLoadingStarted is false from a page request until
 * the provider's update or error arrives, and the table source reads it through
 * IsLoadedTableContent.
 */
using NorleVio.Grocery.Contracts;
using Foundation;
using Grocery.Common;
using Galtatia.Common.Providers;
using NorleVio.Grocery.Entity.Tactical;
using UIKit;
using CoreGraphics;
using NorleVio.Core.ActionVOs;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
	public class BasePagedProductViewController : BaseProductViewController, PagedProductTableViewSource.IPagedProductTableViewSource, ProductTableViewSource.IProductTableView 
	{
		private int currentPageNumber;
		/// <summary>
		/// 2 while the provider says more pages can load, otherwise 1; NumberOfSection reports it
		/// to the table.
		/// </summary>
		private int numberOfSections = 2;
		private bool isLoadingStarted = true;

		public BasePagedProductViewController(IPagedProductProvider productProvider, string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBar, bool showSearch, bool showBasket)
			: base(productProvider, nibName, bundle, groceryNavBar, showSearch, showBasket)
		{
		}

		protected override UITableViewSource CreateTableViewSource()
		{
			if (productTableView.Source != null) 
			{
				productTableView.Source.Dispose ();
				productTableView.Source = null;
			}
			return new PagedProductTableViewSource(this);
		}

		protected override void HandleProviderUpdated(ActionResponse response)
		{
			ShowProgress (false, false);

			if ((productProvider as PagedProductProvider).ShouldPage())
			{
				numberOfSections = 2;
			}
			else
			{
				numberOfSections = 1;
			}

			isLoadingStarted = true;

			// Pages after the first keep the current offset so appended rows don't jump the list
			// back to the top. Page 1 uses the base behaviour: a new source and a scroll to the
			// top.
			if ((productProvider as PagedProductProvider).CurrentPage() > 1)
			{
				var offset = productTableView.ContentOffset;
				productTableView.ReloadData();
				productTableView.ContentOffset = offset;			
			}
			else
			{
				base.HandleProviderUpdated (response);
			}
		}

		protected override void HandleProviderUpdateError(ActionResponse response)
		{
			// After a failed page there is only one section, so no further page loads are offered.
			numberOfSections = 1;
			isLoadingStarted = true;
			productTableView.ReloadData ();
		}

		protected override void HandleProviderUpdating ()
		{
			// Progress is shown only for the first page, so later pages load without blocking the
			// list.
			if ((productProvider as PagedProductProvider).UpdatingPage() <= 1)
			{
				base.HandleProviderUpdating ();
			}
		}

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning();
		}

		#region PagedProductTableViewSource.IPagedProductTableViewSource

		public void LoadNextPage()
		{
			// The section count and loading flag are updated and the table reloaded before the
			// request goes out, so the table shows the loading state at once; the page number is
			// read back after the request starts.
			if ((productProvider as PagedProductProvider).ShouldPage())
			{
				numberOfSections = 2;
			}
			else
			{
				numberOfSections = 1;
			}
			isLoadingStarted = false;
			productTableView.ReloadData ();

			(productProvider as PagedProductProvider).LoadNextPage();
			currentPageNumber = (productProvider as PagedProductProvider).CurrentPage();
		}

		public int CurrentPageNumber()
		{
			return currentPageNumber;
		}

		public void ReducePageNumber()
		{
			currentPageNumber--;
		}

		public bool IsLoadedTableContent()
		{
			return isLoadingStarted;
		}

		#endregion

		#region ProductDetailView.IDelegate
		public override int NumberOfSection ()
		{
			return numberOfSections;
		}

		public virtual int DefaultNumberOfSection ()
		{
			return 1;
		}

		#endregion
	}
}
