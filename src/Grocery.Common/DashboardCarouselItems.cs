/*
 * Connects one product provider to a carousel displayer. Once RegisterForEvents has run, each
 * successful provider update hands the displayer a list of the products, and each failed update
 * tells the displayer the fetch failed. SendFavouritesReq starts an update unless one is already
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtatia.Common.Providers;
using Grocery.Dashboard;
using NorleVio.Core.ActionVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// Feeds the dashboard's product carousel from one product provider (the customer's favourites unless another
	/// is given): asks it for its products and hands them, or the failure, to the carousel.
	/// </summary>
	public class DashboardCarouselItems
	{
		#region Fields

		readonly IProductProvider productProvider;
		readonly IDashboardCarouselItemDisplayer displayer;
		/// <summary>
		/// The flag makes register and unregister idempotent, so repeated calls neither attach the
		/// handlers twice nor detach handlers that were never attached.
		/// </summary>
		bool eventsRegistered;

		#endregion

		#region Constructors

		/// <summary>
		/// Without an explicit provider, the carousel uses the favourites provider from the grocery
		/// controller.
		/// </summary>
		public DashboardCarouselItems(IDashboardCarouselItemDisplayer displayer)
			: this(GroceryIOC.Resolve<IGroceryController>().FavouritesProvider(), displayer)
		{
		}

		public DashboardCarouselItems(IProductProvider productProvider, IDashboardCarouselItemDisplayer displayer)
		{
			this.productProvider = productProvider;
			this.displayer = displayer;
		}

		#endregion

		#region Events

		public void RegisterForEvents()
		{
			if (!eventsRegistered)
			{
				productProvider.ProviderUpdated += HandleProviderUpdated;
				productProvider.ProviderUpdateError += HandleProviderUpdateError;
				eventsRegistered = true;
			}
		}

		public void UnregisterForEvents()
		{
			if (eventsRegistered)
			{
				productProvider.ProviderUpdated -= HandleProviderUpdated;
				productProvider.ProviderUpdateError -= HandleProviderUpdateError;
				eventsRegistered = false;
			}
		}

		#endregion

		#region Request

		public void SendFavouritesReq(bool forceApi)
		{
			// While the provider is already updating, the request is dropped, including its
			// forceApi value; the running update's result still reaches the handlers.
			if (productProvider.State() != ProviderState.Updating)
			{
				productProvider.Update(forceApi);
			}
		}

		void HandleProviderUpdated(ActionResponse response)
		{
			// ToList builds a new List from the provider's current products, so the displayer gets
			// its own list object.
			displayer.AddProducts(productProvider.ProductList().ToList());
		}

		void HandleProviderUpdateError(ActionResponse response)
		{
			displayer.FetchProductsFailed();
		}

		#endregion
	}
}
