// Part of the working replacement of the grocery back end: the customer's shopping lists and the buy lists.
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	public class ShoppingListRules
	{
		#region Constants

		const String ChristmasListName = "My Christmas List";

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public ShoppingListRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<ListShoppingListsCmdParamVO>("ShoppingListsControllerListShoppingLists", ListShoppingLists);
			server.Register<ShoppingListProductsCmdParamVO>("ShoppingListProducts", ShoppingListProducts);
			server.Register<DashboardShoppingListProductsCmdParamVO>("DashboardShoppingListProducts", DashboardShoppingListProducts);
			server.Register<BuyListCmdParamVO>("BuyListControllerBuyList", BuyList);
		}

		#endregion

		#region Rules

		/// <summary>
		/// The customer's shopping lists with their item counts, and the id of last Christmas's list.
		/// </summary>
		DataCmdResponseVO ListShoppingLists(Session session, ListShoppingListsCmdParamVO param)
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<ListShoppingListsCmdResponse>();
			}
			List<ShoppingList> lists = session.Customer.ShoppingLists;
			ListShoppingListsCmdResponse response = lists.Count == 0 ? Reply.WithStatus<ListShoppingListsCmdResponse>(Status.EmptyList, "You have no shopping lists.") : new ListShoppingListsCmdResponse();
			response.ShoppingLists = lists.Select(l => new ShoppingListEntity { ShoppingListId = l.ShoppingListId, Name = l.Name, ItemsCount = l.ProductIds.Count }).ToList();
			ShoppingList christmasList = lists.FirstOrDefault(l => l.Name == ChristmasListName);
			response.PreviousXmasListID = christmasList == null ? String.Empty : christmasList.ShoppingListId;
			return response;
		}

		DataCmdResponseVO ShoppingListProducts(Session session, ShoppingListProductsCmdParamVO param)
		{
			return ListProducts<ShoppingListProductsCmdResponse>(session, param.ShoppingListId, param.PageNumber);
		}

		DataCmdResponseVO DashboardShoppingListProducts(Session session, DashboardShoppingListProductsCmdParamVO param)
		{
			return ListProducts<DashboardShoppingListProductsCmdResponse>(session, param.ShoppingListId, param.PageNumber);
		}

		/// <summary>
		/// The buy list's categories and their products, as the catalogue has them (no basket quantities).
		/// </summary>
		DataCmdResponseVO BuyList(Session session, BuyListCmdParamVO param)
		{
			BuyList buyList = state.BuyLists.FirstOrDefault(b => b.BuyListId == param.BuyListId);
			List<BuyListCategoryEntity> categories = new List<BuyListCategoryEntity>();
			if (buyList != null)
			{
				foreach (ProductGroup group in buyList.Categories)
				{
					List<ProductEntity> products = ProductLists.Items(state, group.ProductIds).Select(i => RangeRules.ProductView<ProductEntity>(state, new Basket(), i)).ToList();
					if (products.Count > 0)
					{
						categories.Add(new BuyListCategoryEntity { Name = group.Name, Products = products });
					}
				}
			}
			if (categories.Count == 0)
			{
				return Reply.WithStatus<BuyListCmdResponse>(Status.BuyListEmpty, "There are no products on this list.");
			}

			BuyListCmdResponse response = new BuyListCmdResponse();
			response.BuyListName = buyList.Name;
			response.BuyListDescription = buyList.Description;
			response.BuyListImagePath = buyList.ImagePath ?? String.Empty;
			response.Categories = categories;
			return response;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// A page of the products of one of the customer's shopping lists: 2100 for a list not theirs, 2230 when empty.
		/// </summary>
		T ListProducts<T>(Session session, String shoppingListId, int pageNumber) where T : PagedProductListCmdResponse, new()
		{
			if (!session.SignedIn)
			{
				return Reply.SignInNeeded<T>();
			}
			ShoppingList list = session.Customer.ShoppingLists.FirstOrDefault(l => l.ShoppingListId == shoppingListId);
			if (list == null)
			{
				return Reply.InvalidInput<T>("Sorry, this shopping list could not be found.");
			}
			return ProductLists.Page<T>(state, session, ProductLists.Items(state, list.ProductIds), pageNumber, ProductLists.PageSize, null, "There are no products on this list.");
		}

		#endregion
	}
}
