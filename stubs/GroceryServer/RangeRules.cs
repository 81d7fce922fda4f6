// Part of the working replacement of the grocery back end: the range tree, shelves, products, search and the offers menu.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;
using NorleVio.Grocery.Entity.Template;
using NorleVio.Grocery.RestResults.Tactical;

namespace GroceryServer
{
	public class RangeRules
	{
		#region Constants

		const int SearchPageSize = 20;
		const int PredictiveTermsMaximum = 10;
		const String ExtendedInfoUrlFormat = "https://mobile.shop.example/groceryapi/ProductExtendedInfo.aspx?SEARCHTEXT={0}&isanonymous=y";

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public RangeRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<RangeCmdParamVO>("GetSuperDepartments", GetSuperDepartments);
			server.Register<ProductDetailCmdParamVO>("ProductDetails", ProductDetails);
			server.Register<ProductSearchCmdParamVO>("SearchManagerProductSearch", ProductSearch);
			server.Register<ListSpecialOffersMenuCmdParamVO>("ListSpecialOffersMenu", ListSpecialOffersMenu);
			server.Register<ShelfCmdParamVO>("Shelf", Shelf);
			server.Register<RestOfShelfCmdParamVO>("RestOfShelf", RestOfShelf);
			server.Register<SearchCmdParamVO>("SearchManagerSearch", Search);
			server.Register<PredictiveSearchCmdParamVO>("PredictiveSearchControllerPredictiveSearch", PredictiveSearch);
			server.Register<ProductCacheRequestCmdParamVO>("ProductCacheRequest", ProductCacheRequest);
		}

		#endregion

		#region Rules

		/// <summary>
		/// The range tree: super departments, departments and aisles (the app opens an aisle's shelf of products).
		/// </summary>
		DataCmdResponseVO GetSuperDepartments(Session session, RangeCmdParamVO param)
		{
			RangeCmdResponse response = new RangeCmdResponse();
			response.ProductCategoriesVersion = state.CategoriesVersion;
			response.Ranges = new List<Department>();
			foreach (RangeNode superDepartment in state.Ranges)
			{
				Department department = new Department { Id = superDepartment.Id, Name = superDepartment.Name, Ranges = new List<RangeBase>() };
				foreach (RangeNode child in superDepartment.Ranges)
				{
					DepartmentEntity node = new DepartmentEntity { Id = child.Id, Name = child.Name, Ranges = new List<RangeBase>() };
					foreach (RangeNode aisle in child.Ranges)
					{
						node.Ranges.Add(new AisleEntity { Id = aisle.Id, Name = aisle.Name });
					}
					department.Ranges.Add(node);
				}
				response.Ranges.Add(department);
			}
			return response;
		}

		DataCmdResponseVO ProductDetails(Session session, ProductDetailCmdParamVO param)
		{
			CatalogueItem item = state.ProductWithId(param.ProductId);
			if (item == null)
			{
				return Reply.WithStatus<ProductDetailCmdResponse>((int)ResponseCode.ERRPROD_INVALID, "Sorry, this product could not be found.");
			}
			ProductDetailCmdResponse response = new ProductDetailCmdResponse();
			response.ProductDetail = ProductView<ProductDetailEntity>(state, session.Basket, item);
			response.ProductDetail.ExtendedInfoUrl = String.Format(ExtendedInfoUrlFormat, item.Product.ProductId);
			return response;
		}

		/// <summary>
		/// Products whose barcode or id is the search text, else whose name has a word starting with each word of it; one page.
		/// </summary>
		DataCmdResponseVO ProductSearch(Session session, ProductSearchCmdParamVO param)
		{
			String text = (param.SearchText ?? String.Empty).Trim();
			List<CatalogueItem> hits = state.Products.Where(p => p.Product.EANBarcode == text || p.Product.ProductId == text).ToList();
			if (hits.Count == 0)
			{
				String[] words = text.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				hits = state.Products.Where(p => words.Length > 0 && words.All(w => NameHasWord(p.Product.Name, w))).ToList();
			}

			int page = Math.Max(param.PageNumber, 1);
			List<CatalogueItem> pageHits = hits.Skip((page - 1) * SearchPageSize).Take(SearchPageSize).ToList();
			if (pageHits.Count == 0)
			{
				return Reply.WithStatus<ProductSearchCmdResponse>(Status.EmptyList, String.Format("Sorry, no products match \"{0}\".", text));
			}

			ProductSearchCmdResponse response = new ProductSearchCmdResponse();
			response.ProductList = pageHits.Select(p => ProductView<ProductEntity>(state, session.Basket, p)).ToList();
			return response;
		}

		DataCmdResponseVO ListSpecialOffersMenu(Session session, ListSpecialOffersMenuCmdParamVO param)
		{
			ListSpecialOffersMenuCmdResponse response = new ListSpecialOffersMenuCmdResponse();
			response.ListSpecialOffersMenuList = state.OffersMenu.Select(m => new ListSpecialOffersMenuEntity { Id = m.Id, Name = m.Name }).ToList();
			return response;
		}

		/// <summary>
		/// The products of a shelf (or of every shelf under an aisle or department), sorted and filtered, all on page 1.
		/// </summary>
		DataCmdResponseVO Shelf(Session session, ShelfCmdParamVO param)
		{
			RangeNode shelf = state.RangeWithId(param.ShelfId);
			if (shelf == null)
			{
				return Reply.InvalidInput<ShelfCmdResponse>("Sorry, this shelf could not be found.");
			}
			param.PageNumber = 1;
			return ProductLists.SortFilterPage<ShelfCmdResponse>(state, session, state.ProductsUnder(shelf), param, int.MaxValue, null, "There are no products on this shelf.");
		}

		/// <summary>
		/// The available products of the shelf, a page at a time.
		/// </summary>
		DataCmdResponseVO RestOfShelf(Session session, RestOfShelfCmdParamVO param)
		{
			RangeNode shelf = state.RangeWithId(param.ShelfId);
			List<CatalogueItem> items = shelf == null ? new List<CatalogueItem>() : state.ProductsUnder(shelf).Where(p => p.Product.IsAvailable).ToList();
			return ProductLists.Page<RestOfShelfCmdResponse>(state, session, items, param.PageNumber, ProductLists.PageSize, null, "There are no other products on this shelf.");
		}

		/// <summary>
		/// A barcode matches one product's EAN exactly; text matches names having a word starting with each of its words.
		/// </summary>
		DataCmdResponseVO Search(Session session, SearchCmdParamVO param)
		{
			String text = (param.SearchText ?? String.Empty).Trim();
			List<CatalogueItem> hits;
			if (param.IsBarcode)
			{
				hits = state.Products.Where(p => p.Product.EANBarcode == text).ToList();
			}
			else
			{
				String[] words = text.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				hits = state.Products.Where(p => words.Length > 0 && words.All(w => NameHasWord(p.Product.Name, w))).ToList();
			}
			return ProductLists.SortFilterPage<SortFilterProductListCmdResponse>(state, session, hits, param, ProductLists.PageSize, null, String.Format("Sorry, no products match \"{0}\".", text));
		}

		/// <summary>
		/// Words of product names starting with the typed term, then names containing it; at most 10.
		/// </summary>
		DataCmdResponseVO PredictiveSearch(Session session, PredictiveSearchCmdParamVO param)
		{
			String term = (param.SearchTerm ?? String.Empty).Trim();
			List<String> terms = new List<String>();
			if (term.Length > 0)
			{
				IEnumerable<String> words = state.Products.SelectMany(p => p.Product.Name.Split(' '))
					.Where(w => w.StartsWith(term, StringComparison.OrdinalIgnoreCase))
					.OrderBy(w => w, StringComparer.OrdinalIgnoreCase);
				IEnumerable<String> names = state.Products.Select(p => p.Product.Name)
					.Where(n => n.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0);
				terms = words.Concat(names).Distinct(StringComparer.OrdinalIgnoreCase).Take(PredictiveTermsMaximum).ToList();
			}
			PredictiveSearchCmdResponse response = new PredictiveSearchCmdResponse();
			response.PredictiveTerms = terms;
			return response;
		}

		/// <summary>
		/// The product as it stands now, with its quantity in the caller's basket.
		/// </summary>
		DataCmdResponseVO ProductCacheRequest(Session session, ProductCacheRequestCmdParamVO param)
		{
			CatalogueItem item = state.ProductWithId(param.ProductId);
			if (item == null)
			{
				return Reply.WithStatus<ProductCacheRequestCmdResponse>((int)ResponseCode.ERRPROD_INVALID, "Sorry, this product could not be found.");
			}
			ProductCacheRequestCmdResponse response = new ProductCacheRequestCmdResponse();
			response.Product = ProductLists.ListProduct(state, session, item, null);
			return response;
		}

		#endregion

		#region Products

		static bool NameHasWord(String name, String word)
		{
			return name.Split(' ').Any(w => w.StartsWith(word, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A copy of the catalogue's product as the caller sees it: whether more can be added to its basket or some removed.
		/// </summary>
		public static T ProductView<T>(State state, Basket basket, CatalogueItem item) where T : ProductEntity
		{
			T product = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(item.Product));
			BasketLine line = basket.LineFor(item.Product.ProductId);
			int quantity = line == null ? 0 : line.Quantity;
			product.AddEnabled = quantity < BasketRules.Limit(item) ? "Y" : "N";
			product.DeleteEnabled = quantity > 0 ? "Y" : "N";
			return product;
		}

		#endregion
	}
}
