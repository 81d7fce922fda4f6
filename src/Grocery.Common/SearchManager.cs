/*
 * Runs the product search through one shared instance that is created under a lock. Search stores
 * the trimmed term and barcode flag, cancels the current request, clears sort and filters and asks
 * for page 1 through the paged base. CreateDataCmdParam sends the term with the page, sort and
 * filter settings. Word searches are added to the search history; barcode searches are not.
 * SlowSearchItems is separate from the paged list: it sends one first-page search per term,
 * gathers their products without duplicates and raises SlowSearchUpdated when every request has
 * answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Controller;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The product search (SearchManagerSearch): the products matching the words typed or the barcode scanned, a page
	/// at a time, sorted and filtered. Each word search goes into the search history.
	/// </summary>
	public class SearchManager : SortFilterPagedProductProvider, ISearchController
	{
		#region Constants

		const string SearchActionName = "SearchManagerSearch";

		#endregion

		#region Fields

		/// <summary>
		/// volatile together with the second null check in Instance means the lock is only taken
		/// while instance is still null.
		/// </summary>
		static volatile SearchManager instance;
		static object syncRoot = new Object();

		string searchTerm = String.Empty;
		bool isBarcode;

		List<int> slowSearchRequestIds = new List<int>();
		List<ProductEntity> slowSearchResults = new List<ProductEntity>();

		#endregion

		#region Events

		public event SlowSearchCompleteHandler SlowSearchUpdated;

		#endregion

		#region Singleton

		protected SearchManager() : base(true)
		{
		}

		public static SearchManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new SearchManager();
						}
					}
				}
				return instance;
			}
		}

		#endregion

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			SearchCmdParamVO paramVO = new SearchCmdParamVO(searchTerm, isBarcode);
			SetListParams(paramVO);
			return paramVO;
		}

		protected override string ActionNameForCommand()
		{
			return SearchActionName;
		}

		#endregion

		#region ISearchController

		public string SearchTerm()
		{
			return searchTerm;
		}

		/// <summary>
		/// A new search: the first page of what matches, with no sort order or filter.
		/// </summary>
		public void Search(string searchTerm, bool isBarcode = false)
		{
			// The term and flag are set before Update, because CreateDataCmdParam reads them when
			// the request is built.
			this.searchTerm = (searchTerm ?? String.Empty).Trim();
			this.isBarcode = isBarcode;

			Cancel();
			ResetSortFilter();
			Update(true);

			if (!isBarcode)
			{
				// A blank term still reaches the history controller; SearchHistoryController's
				// AddSearchHistoryItem ignores blank terms.
				GroceryIOC.Resolve<ISearchHistoryController>().AddSearchHistoryItem(this.searchTerm);
			}
		}

		/// <summary>
		/// Searches each term for its first page; when all have answered, SlowSearchUpdated gets their products.
		/// </summary>
		public void SlowSearchItems(List<string> slowSearchItems)
		{
			// Starts a new batch: the previous batch's outstanding requests are cancelled, and ids
			// and results are cleared.
			foreach (int requestId in slowSearchRequestIds)
			{
				Controller.Instance().CancelCommand(requestId);
			}
			slowSearchRequestIds = new List<int>();
			slowSearchResults = new List<ProductEntity>();

			foreach (string item in slowSearchItems)
			{
				SearchCmdParamVO paramVO = new SearchCmdParamVO(item, false);
				paramVO.PageNumber = 1;
				slowSearchRequestIds.Add(Controller.Instance().ExecuteCommand(new ActionRequest(SearchActionName, paramVO, HandleSlowSearchResponse, true)));
			}
			// An empty term list sends nothing, so the event is raised here with no products.
			// Otherwise it waits for the replies.
			if (slowSearchRequestIds.Count == 0)
			{
				OnSlowSearchUpdated();
			}
		}

		#endregion

		#region Slow search

		void HandleSlowSearchResponse(ActionResponse response)
		{
			// Each reply removes its id, failed or not, so the event fires once the last request
			// of the batch has answered.
			slowSearchRequestIds.Remove(response.RequestId);

			PagedProductListCmdResponse responseVO = response.ResponseVO as PagedProductListCmdResponse;
			if (response.ResponseVO.StatusCode == 0 && responseVO != null && responseVO.ProductList != null)
			{
				foreach (ProductEntity product in responseVO.ProductList)
				{
					// Products are kept once by ProductId across all terms, and the first one
					// wins. A product matching both "milk" and "semi skimmed" appears once.
					if (!slowSearchResults.Any(i => i.ProductId == product.ProductId))
					{
						slowSearchResults.Add(product);
					}
				}
			}

			if (slowSearchRequestIds.Count == 0)
			{
				OnSlowSearchUpdated();
			}
		}

		void OnSlowSearchUpdated()
		{
			if (SlowSearchUpdated != null)
			{
				SlowSearchUpdated(slowSearchResults);
			}
		}

		#endregion
	}
}
