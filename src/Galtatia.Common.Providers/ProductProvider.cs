/*
 * Holds a product list for derived providers and ties it to the basket. The basket controller
 * resolved at construction reports product changes by id; the handlers turn each id into its index
 * in productList and raise the item events with that index. A change to the whole basket is
 * forwarded as ProviderBasketRefresh. CleanUp must be called to detach from the basket controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grocery.Common;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.Logger;
using NorleVio.Grocery.Entity.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Base of the providers of a product list: holds the products, and forwards the basket's changes to the
	/// products of the list (ProviderItemUpdating/Updated with the product's index, ProviderBasketRefresh).
	/// </summary>
	public abstract class ProductProvider : Provider, IProductProvider
	{
		#region Fields

		/// <summary>
		/// Starts empty, never null, so the count and lookup methods work before any command has
		/// answered.
		/// </summary>
		protected List<ProductEntity> productList = new List<ProductEntity>();
		protected bool includeOffers;
		/// <summary>
		/// May be null when nothing is registered for IBasketController; every use below checks for
		/// that.
		/// </summary>
		IBasketController basketController;

		#endregion

		#region Events

		public event ProviderUpdateHandler ProviderBasketRefresh;
		public event ProviderItemHandler ProviderItemUpdating;
		public event ProviderItemHandler ProviderItemUpdated;

		#endregion

		#region Constructor

		public ProductProvider(bool includeOffers)
		{
			this.includeOffers = includeOffers;
			// Subscribing here means the basket controller holds a reference to this provider
			// until CleanUp removes the handlers.
			basketController = GroceryIOC.Resolve<IBasketController>();
			if (basketController != null)
			{
				basketController.BasketItemUpdating += HandleBasketItemUpdating;
				basketController.BasketItemUpdated += HandleBasketItemUpdated;
				basketController.BasketItemsUpdated += HandleBasketItemsUpdated;
			}
		}

		#endregion

		#region IProductProvider

		public int ProductCount()
		{
			return productList.Count;
		}

		public IEnumerable<ProductEntity> ProductList()
		{
			return productList;
		}

		/// <summary>
		/// Returns the first product whose id matches, or null when none does.
		/// </summary>
		public ProductEntity ProductWithId(String productId)
		{
			return productList.FirstOrDefault(i => i.ProductId == productId);
		}

		public bool IsDataAvailable()
		{
			// False while a command is running, and also false when the list is empty.
			return state != ProviderState.Updating && productList.Count > 0;
		}

		public bool IncludeOffers()
		{
			return includeOffers;
		}

		/// <summary>
		/// The weight of the product in the basket, else the product's own weight.
		/// </summary>
		public float CatchWeightForProductWithId(string productId)
		{
			// Example: if the basket gives 1.2, then 1.2 is returned. If it gives 0 or less and
			// the product's CatchWeight is 0.5, then 0.5 is returned. If the product is not in the
			// list, the result is the basket's value, which may be 0 or less.
			float catchWeight = 0;
			if (basketController != null)
			{
				catchWeight = basketController.CatchWeightForProductWithId(productId);
			}
			if (catchWeight <= 0)
			{
				ProductEntity product = ProductWithId(productId);
				if (product != null)
				{
					catchWeight = product.CatchWeight;
				}
			}
			return catchWeight;
		}

		public void CleanUp()
		{
			if (basketController != null)
			{
				basketController.BasketItemUpdating -= HandleBasketItemUpdating;
				basketController.BasketItemUpdated -= HandleBasketItemUpdated;
				basketController.BasketItemsUpdated -= HandleBasketItemsUpdated;
				basketController = null;
			}
			// The handlers are removed before Cancel, so no basket event reaches the provider
			// after it has been cancelled.
			Cancel();
		}

		#endregion

		#region IEntityListProvider

		public bool IsEntityListAvailable()
		{
			// Unlike IsDataAvailable, this needs the Idle state and accepts an empty list.
			return state == ProviderState.Idle && productList != null;
		}

		public IEnumerable<ProductEntity> EntityList()
		{
			return productList;
		}

		public int Count()
		{
			return productList.Count;
		}

		#endregion

		#region Basket changes

		int IndexOfProductWithId(String productId)
		{
			// Returns -1 when no product has the id; the handlers then raise nothing.
			return productList.FindIndex(i => i.ProductId == productId);
		}

		void HandleBasketItemUpdating(String productId)
		{
			int index = IndexOfProductWithId(productId);
			// The index is the product's position in the current productList, so listeners must
			// read it against that same list.
			if (index != -1 && ProviderItemUpdating != null)
			{
				// An exception thrown by a listener is logged and not rethrown, so it does not
				// reach the basket controller that raised the event.
				try
				{
					ProviderItemUpdating(index);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in ProductProvider ProviderItemUpdating event :{0}", ex.Message));
				}
			}
		}

		void HandleBasketItemUpdated(String productId)
		{
			int index = IndexOfProductWithId(productId);
			if (index != -1 && ProviderItemUpdated != null)
			{
				try
				{
					ProviderItemUpdated(index);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in ProductProvider ProviderItemUpdated event :{0}", ex.Message));
				}
			}
		}

		/// <summary>
		/// Raised for any change to the whole basket, without looking up whether the products of
		/// this list are affected.
		/// </summary>
		void HandleBasketItemsUpdated(ActionResponse response)
		{
			if (ProviderBasketRefresh != null)
			{
				try
				{
					ProviderBasketRefresh(response);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in ProductProvider ProviderBasketRefresh event :{0}", ex.Message));
				}
			}
		}

		#endregion
	}
}
