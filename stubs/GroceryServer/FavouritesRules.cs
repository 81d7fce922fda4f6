// Part of the working replacement of the grocery back end: the customer's favourites and usuals.
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	public class FavouritesRules
	{
		#region Constants

		const int WhyNotTryMaximum = 4;
		const int UsualOrdersMinimum = 2;

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public FavouritesRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<FavouritesCmdParamVO>("Favourites", Favourites);
			server.Register<UsualsCmdParamVO>("Usuals", Usuals);
			server.Register<DeleteFavouriteCmdParamVO>("DeleteFavourite", DeleteFavourite);
		}

		#endregion

		#region Rules

		/// <summary>
		/// The favourite products (by base product id, in the customer's order); the last page ends with up to 4 products
		/// to try from the favourites' departments, counted in no total.
		/// </summary>
		DataCmdResponseVO Favourites(Session session, FavouritesCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<FavouritesCmdResponse>();
			}
			List<CatalogueItem> favourites = FavouriteItems(session.Customer);
			FavouritesCmdResponse response = ProductLists.SortFilterPage<FavouritesCmdResponse>(state, session, favourites, param, ProductLists.PageSize, null, "You have no favourites yet.");
			if (response.StatusCode == Status.Success && Math.Max(param.PageNumber, 1) == response.TotalPageCount)
			{
				foreach (CatalogueItem item in WhyNotTry(favourites))
				{
					ProductEntity product = ProductLists.ListProduct(state, session, item, null);
					product.IsWhyNotTry = true;
					response.ProductList.Add(product);
				}
			}
			return response;
		}

		/// <summary>
		/// The products bought in at least 2 of the customer's orders (cancelled ones left out), most often bought first.
		/// </summary>
		DataCmdResponseVO Usuals(Session session, UsualsCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<UsualsCmdResponse>();
			}
			List<String> usuals = session.Customer.Orders.Where(o => o.Status != Order.Cancelled)
				.SelectMany(o => o.Lines.Select(l => l.ProductId).Distinct())
				.GroupBy(id => id)
				.Where(g => g.Count() >= UsualOrdersMinimum)
				.OrderByDescending(g => g.Count())
				.Select(g => g.Key)
				.ToList();
			return ProductLists.SortFilterPage<UsualsCmdResponse>(state, session, ProductLists.Items(state, usuals), param, ProductLists.PageSize, null, "You have no usuals yet.");
		}

		/// <summary>
		/// Removes the base product ids ("b1,b2,...") from the favourites; ids not there are passed over.
		/// </summary>
		DataCmdResponseVO DeleteFavourite(Session session, DeleteFavouriteCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<DeleteFavouriteCmdResponse>();
			}
			String[] ids = (param.FavouritesBaseProductIds ?? String.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => id.Trim()).ToArray();
			if (ids.Length == 0)
			{
				return Reply.InvalidInput<DeleteFavouriteCmdResponse>("Please choose the favourites to delete.");
			}
			session.Customer.Favourites.RemoveAll(id => ids.Contains(id));
			return new DeleteFavouriteCmdResponse();
		}

		#endregion

		#region Helpers

		List<CatalogueItem> FavouriteItems(Customer customer)
		{
			return customer.Favourites.SelectMany(b => state.Products.Where(p => p.Product.BaseProductId == b)).ToList();
		}

		/// <summary>
		/// Available products of the favourites' departments that are not favourites, catalogue order.
		/// </summary>
		List<CatalogueItem> WhyNotTry(List<CatalogueItem> favourites)
		{
			HashSet<String> departments = new HashSet<String>(favourites.Select(f => state.DepartmentOf(f.ShelfId)).Where(d => d != null).Select(d => d.Id));
			return state.Products.Where(p => p.Product.IsAvailable && !favourites.Contains(p))
				.Where(p => { RangeNode department = state.DepartmentOf(p.ShelfId); return department != null && departments.Contains(department.Id); })
				.Take(WhyNotTryMaximum)
				.ToList();
		}

		#endregion
	}
}
