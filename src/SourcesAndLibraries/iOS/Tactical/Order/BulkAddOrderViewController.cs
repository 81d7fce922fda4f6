/*
 * Gathers every product of a previous order so they can be added to the basket together.
 * InitializeController subscribes to the provider and starts an update. Each successful update
 * either requests the next page or, once paging is finished, passes the full product list to the
 * bulk-add interface. A provider error is reported through the same interface, and Dispose
 * unsubscribes.
 */
using UIKit;
using NorleVio.Grocery.Entity.Tactical;
using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using Galtatia.Common.Providers;
using Grocery.Common;
using Galtatia.iOS.UI;
using NorleVio.ADMS;
using NorleVio.Core;
using Galtatia.Common;
using NorleVio.Grocery.Services.Tactical;

namespace Grocery.iOS
{
	public class BulkAddOrderViewController : UIViewController
	{
		/// <summary>
		/// The nib name "BulkAddOrderViewController" is passed to the base constructor, and no
		/// bundle is given.
		/// </summary>
		public BulkAddOrderViewController (PreviousOrderProvider provider, IBulkAddOrderInterface bulkAddInterface) : base ("BulkAddOrderViewController", null)
		{
			previousOrderProvider = provider;
			bulkAddOrderInterface = bulkAddInterface;
		}
		
		/// <summary>
		/// Subscribes before updating so the first ProviderUpdated is not missed. An update already
		/// in progress is not started again.
		/// </summary>
		public void InitializeController ()
		{
			UpdateProviderHandlers (true);
			
			if (previousOrderProvider.State () != ProviderState.Updating)
				previousOrderProvider.Update (false);
		}

		/// <summary>
		/// Runs the same step as a provider update: with pages left, the products are delivered
		/// through a later ProviderUpdated.
		/// </summary>
		public void AddProductsToBasket ()
		{
			GettingAllProductsForBulkAdd ();
		}

		public bool CheckPageAvailability ()
		{
			return previousOrderProvider.ShouldPage ();
		}


		/// <summary>
		/// Handlers are removed before the provider is cleared, because UpdateProviderHandlers does
		/// nothing once previousOrderProvider is null.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				UpdateProviderHandlers (false);
				previousOrderProvider = null;
			}
			
			base.Dispose (disposing);
		}
		
		/// <summary>
		/// The providerHandlersAdded flag makes repeated calls with the same argument do nothing,
		/// so handlers are never added twice or removed when absent.
		/// </summary>
		private void UpdateProviderHandlers (bool add)
		{
			if (previousOrderProvider != null && providerHandlersAdded != add)
			{
				if (add)
				{
					previousOrderProvider.ProviderUpdated += HandleProviderUpdated;
					previousOrderProvider.ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					previousOrderProvider.ProviderUpdated -= HandleProviderUpdated;
					previousOrderProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}
				
				providerHandlersAdded = add;
			}
		}

		protected void HandleProviderUpdated (ActionResponse response)
		{
			GettingAllProductsForBulkAdd ();
		}

		/// <summary>
		/// This forms a loop with HandleProviderUpdated: each loaded page raises ProviderUpdated,
		/// which calls this again, until ShouldPage is false.
		/// </summary>
		public void GettingAllProductsForBulkAdd ()
		{
			if (previousOrderProvider.ShouldPage ())
				previousOrderProvider.LoadNextPage ();
			else {
				// The as cast yields null if ProductList returns something other than a
				// List<ProductEntity>, and that null is passed on.
				List<ProductEntity> allProductList  = previousOrderProvider.ProductList () as List<ProductEntity>;
				bulkAddOrderInterface.DidFinishOfCollectOrderProductList (allProductList);
			}
		}
		
		protected void HandleProviderUpdateError (ActionResponse response)
		{
			bulkAddOrderInterface.DidFailOfCollectOrderProductList ();
		}

		private PreviousOrderProvider previousOrderProvider;
		private IBulkAddOrderInterface bulkAddOrderInterface;
		private bool providerHandlersAdded = false;	
	}
}
