/*
 * Builds the rows shown under the search field as the customer types. PredictiveSearch trims the
 * term, cancels any suggestion request still in flight and shows the local rows at once: the typed
 * term plus matching history terms. Unless suggestions are disabled or the term is empty, it then
 * sends the suggestion command. HandlePredictiveSearchResponse rebuilds the local rows and adds
 * the server's terms that are not already there. PredictiveItemsUpdated is raised each time the
 * list is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Controller;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// The predictive search list under the search field: first the text typed ("Search for "term""), then the
	/// history's terms that contain it, then the terms the back end suggests (PredictiveSearchControllerPredictiveSearch).
	/// </summary>
	public class PredictiveSearchController : IPredictiveSearchController
	{
		#region Constants

		const string PredictiveSearchActionName = "PredictiveSearchControllerPredictiveSearch";
		const string TypedTermFormat = "Search for \"{0}\"";

		#endregion

		#region Fields

		bool disablePredictiveSearch;
		string searchTerm = String.Empty;
		/// <summary>
		/// -1 means no request in flight. It is set from ExecuteCommand and put back to -1 when the
		/// request is cancelled or answered.
		/// </summary>
		int predictiveRequestId = -1;
		List<PredictiveResultItem> predictiveItems = new List<PredictiveResultItem>();

		#endregion

		#region Events

		public event PredictiveSearchUpdated PredictiveItemsUpdated;

		#endregion

		#region Constructor

		public PredictiveSearchController()
		{
		}

		#endregion

		#region IPredictiveSearchController

		public void Initialise(bool disablePredictiveSearch = false)
		{
			this.disablePredictiveSearch = disablePredictiveSearch;
		}

		public void ReloadPredictiveItems()
		{
			PredictiveSearch(searchTerm);
		}

		public IEnumerable<PredictiveResultItem> PredictiveSearchResults()
		{
			return predictiveItems;
		}

		public void PredictiveSearch(string searchTerm)
		{
			this.searchTerm = (searchTerm ?? String.Empty).Trim();
			// Only one suggestion request is kept: the previous term's is cancelled before a new
			// one is sent.
			if (predictiveRequestId != -1)
			{
				Controller.Instance().CancelCommand(predictiveRequestId);
				predictiveRequestId = -1;
			}

			// The local rows are shown before the server answers. An empty term clears the list
			// and still raises the event.
			predictiveItems = LocalItems();
			OnPredictiveItemsUpdated();

			if (!disablePredictiveSearch && this.searchTerm.Length > 0)
			{
				predictiveRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(PredictiveSearchActionName,
					new PredictiveSearchCmdParamVO(this.searchTerm), HandlePredictiveSearchResponse, true));
			}
		}

		#endregion

		#region Private

		List<PredictiveResultItem> LocalItems()
		{
			List<PredictiveResultItem> items = new List<PredictiveResultItem>();
			if (searchTerm.Length == 0)
			{
				return items;
			}
			items.Add(new PredictiveResultItem(String.Format(TypedTermFormat, searchTerm), false));

			ISearchHistoryController searchHistoryController = GroceryIOC.Resolve<ISearchHistoryController>();
			// Keeps history terms that contain the typed text anywhere, ignoring case, in history
			// order, capped at the history controller's result maximum.
			IEnumerable<SearchHistoryItem> historyItems = searchHistoryController.SearchHistoryItems()
				.Where(i => i.SearchTerm.IndexOf(searchTerm, StringComparison.CurrentCultureIgnoreCase) >= 0)
				.Take(searchHistoryController.SearchHistoryResultMaximum());
			foreach (SearchHistoryItem historyItem in historyItems)
			{
				items.Add(new PredictiveResultItem(historyItem.SearchTerm, true));
			}
			return items;
		}

		void HandlePredictiveSearchResponse(ActionResponse response)
		{
			predictiveRequestId = -1;
			PredictiveSearchCmdResponse responseVO = response.ResponseVO as PredictiveSearchCmdResponse;
			// On a failed reply the local rows already shown are kept.
			if (response.ResponseVO.StatusCode != 0 || responseVO == null || responseVO.PredictiveTerms == null)
			{
				return;
			}

			List<PredictiveResultItem> items = LocalItems();
			foreach (string term in responseVO.PredictiveTerms)
			{
				// Drops suggestions equal, ignoring case, to a row already present. For example,
				// the suggestion "Milk" is skipped when history gave "milk".
				if (!items.Any(i => String.Equals(i.Term, term, StringComparison.CurrentCultureIgnoreCase)))
				{
					items.Add(new PredictiveResultItem(term, false));
				}
			}
			predictiveItems = items;
			OnPredictiveItemsUpdated();
		}

		void OnPredictiveItemsUpdated()
		{
			if (PredictiveItemsUpdated != null)
			{
				PredictiveItemsUpdated();
			}
		}

		#endregion
	}
}
