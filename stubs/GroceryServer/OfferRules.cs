// Part of the working replacement of the grocery back end: the products on offer.
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;

namespace GroceryServer
{
	public class OfferRules
	{
		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public OfferRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<ProductsForSpecialOfferCmdParamVO>("ProductsForSpecialOffer", ProductsForSpecialOffer);
			server.Register<OffersByIdCmdParamVO>("OffersById", OffersById);
		}

		#endregion

		#region Rules

		/// <summary>
		/// The products on the offers of an offers menu entry, sorted, filtered and paged.
		/// </summary>
		DataCmdResponseVO ProductsForSpecialOffer(Session session, ProductsForSpecialOfferCmdParamVO param)
		{
			OffersMenuItem menuItem = state.OffersMenu.FirstOrDefault(m => m.Id == param.OfferId);
			List<CatalogueItem> items = menuItem == null ? new List<CatalogueItem>() : state.Products.Where(p => menuItem.OfferIDs.Contains(p.Product.OfferID)).ToList();
			return ProductLists.SortFilterPage<ProductsForSpecialOfferCmdResponse>(state, session, items, param, ProductLists.PageSize, null, "There are no products on this offer.");
		}

		/// <summary>
		/// Every product on the offer, by name.
		/// </summary>
		DataCmdResponseVO OffersById(Session session, OffersByIdCmdParamVO param)
		{
			List<CatalogueItem> items = state.Products.Where(p => !String.IsNullOrEmpty(param.OfferId) && p.Product.OfferID == param.OfferId)
				.OrderBy(p => p.Product.Name, StringComparer.OrdinalIgnoreCase)
				.ToList();
			OffersByIdCmdResponse response = items.Count == 0 ? Reply.WithStatus<OffersByIdCmdResponse>(Status.EmptyList, "There are no products on this offer.") : new OffersByIdCmdResponse();
			response.ProductList = items.Select(i => ProductLists.ListProduct(state, session, i, null)).ToList();
			return response;
		}

		#endregion
	}
}
