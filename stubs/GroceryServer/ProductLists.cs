// Part of the working replacement of the grocery back end: the paging, sorting and filtering of the product lists.
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.Common;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	/// <summary>
	/// The product lists: filter, then sort, then one page of 20; an empty list answers 2230 with no products.
	/// </summary>
	public static class ProductLists
	{
		#region Constants

		public const int PageSize = 20;
		const String FilteredOutMessage = "No products match the filters you chose.";

		#endregion

		#region Lists

		/// <summary>
		/// A sorted and filtered page of the items. The availability of each filter is that of the whole list before
		/// the filters. Quantities: the product's quantity in the list (e.g. ordered), else in the session's basket.
		/// </summary>
		public static T SortFilterPage<T>(State state, Session session, List<CatalogueItem> items, SortFilterProductListCmdParamVO param, int pageSize, Dictionary<String, int> quantities, String emptyMessage) where T : SortFilterProductListCmdResponse, new()
		{
			HashSet<String> favourites = FavouritesOf(session);
			List<CatalogueItem> filtered = items.Where(i => (!param.SpecialOffer || !String.IsNullOrEmpty(i.Product.OfferID))
				&& (!param.NewProduct || i.Product.IsProductNew)
				&& (!param.Favourite || favourites.Contains(i.Product.BaseProductId))).ToList();

			T response = Page<T>(state, session, Sorted(filtered, param.SortOrder), param.PageNumber, pageSize, quantities, items.Count == 0 ? emptyMessage : FilteredOutMessage);
			response.SpecialOfferAvailable = items.Any(i => !String.IsNullOrEmpty(i.Product.OfferID));
			response.NewProductAvailable = items.Any(i => i.Product.IsProductNew);
			response.FavouriteAvailable = items.Any(i => favourites.Contains(i.Product.BaseProductId));
			return response;
		}

		/// <summary>
		/// Page PageNumber (from 1) of the items, with the totals of the whole list; a page past the end is empty.
		/// </summary>
		public static T Page<T>(State state, Session session, List<CatalogueItem> items, int pageNumber, int pageSize, Dictionary<String, int> quantities, String emptyMessage) where T : PagedProductListCmdResponse, new()
		{
			T response = items.Count == 0 ? Reply.WithStatus<T>(Status.EmptyList, emptyMessage) : new T();
			int page = Math.Max(pageNumber, 1);
			response.ProductList = items.Skip((page - 1) * pageSize).Take(pageSize).Select(i => ListProduct(state, session, i, quantities)).ToList();
			response.TotalProductCount = items.Count;
			response.TotalPageCount = (int)Math.Ceiling(items.Count / (double)pageSize);
			return response;
		}

		/// <summary>
		/// 3/4 by price, 5/6 by name, up or down; any other order keeps the list's own order.
		/// </summary>
		public static List<CatalogueItem> Sorted(List<CatalogueItem> items, SortOrder sortOrder)
		{
			switch (sortOrder)
			{
				case SortOrder.PriceAscending:
					return items.OrderBy(i => i.Product.Price).ToList();
				case SortOrder.PriceDescending:
					return items.OrderByDescending(i => i.Product.Price).ToList();
				case SortOrder.NameAscending:
					return items.OrderBy(i => i.Product.Name, StringComparer.OrdinalIgnoreCase).ToList();
				case SortOrder.NameDescending:
					return items.OrderByDescending(i => i.Product.Name, StringComparer.OrdinalIgnoreCase).ToList();
				default:
					return items;
			}
		}

		/// <summary>
		/// The product as a list shows it: its quantity in the list when given, else in the caller's basket.
		/// </summary>
		public static ProductEntity ListProduct(State state, Session session, CatalogueItem item, Dictionary<String, int> quantities)
		{
			ProductEntity product = RangeRules.ProductView<ProductEntity>(state, session.Basket, item);
			int quantity;
			if (quantities == null || !quantities.TryGetValue(item.Product.ProductId, out quantity))
			{
				BasketLine line = session.Basket.LineFor(item.Product.ProductId);
				quantity = line == null ? 0 : line.Quantity;
			}
			product.Quantity = quantity;
			return product;
		}

		/// <summary>
		/// The catalogue items of the product ids, in that order (unknown ids left out).
		/// </summary>
		public static List<CatalogueItem> Items(State state, IEnumerable<String> productIds)
		{
			return productIds.Select(id => state.ProductWithId(id)).Where(i => i != null).ToList();
		}

		/// <summary>
		/// The base product ids of the signed-in customer's favourites (none when signed out).
		/// </summary>
		public static HashSet<String> FavouritesOf(Session session)
		{
			return new HashSet<String>(session.SignedIn ? session.Customer.Favourites : new List<String>());
		}

		#endregion
	}
}
