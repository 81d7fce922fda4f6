/*
 * Fetches the signed-in customer's shopping lists with one command and keeps them as the entity
 * list, along with the PreviousXmasListID the reply carries. HandleCommandResponse treats status 0
 * with a reply of the expected type as success: it sets the state Idle, stores the lists and that
 * id, and raises the updated event. Anything else sets Error, empties the list and raises the
 * error event, leaving the stored id as it was.
 */
using System;
using System.Collections.Generic;
using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The signed-in customer's shopping lists (ShoppingListsControllerListShoppingLists).
	/// </summary>
	public class ShoppingListsController : EntityListProvider<ShoppingListEntity>, IShoppingListsController
	{
		#region Constants

		const string ListShoppingListsActionName = "ShoppingListsControllerListShoppingLists";

		//The hub shows this many rows of lists before a "view more" row
		const int ListsShownBeforeViewMore = 3;

		#endregion

		#region Fields

		string previousXmasListId = String.Empty;

		#endregion

		#region Constructor

		public ShoppingListsController()
		{
		}

		#endregion

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ListShoppingListsCmdParamVO();
		}

		protected override string ActionNameForCommand()
		{
			return ListShoppingListsActionName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			base.HandleCommandResponse(response);

			ListShoppingListsCmdResponse responseVO = response.ResponseVO as ListShoppingListsCmdResponse;
			if (response.ResponseVO.StatusCode == 0 && responseVO != null)
			{
				state = ProviderState.Idle;
				// A reply without lists gives an empty list, not null, so Count and ShowViewMore
				// still work.
				entityList = responseVO.ShoppingLists ?? new List<ShoppingListEntity>();
				// A missing id is stored as an empty string rather than null.
				previousXmasListId = responseVO.PreviousXmasListID ?? String.Empty;
				OnProviderUpdated(response);
			}
			else
			{
				state = ProviderState.Error;
				entityList = new List<ShoppingListEntity>();
				OnProviderUpdateError(response);
			}
		}

		#endregion

		#region IShoppingListsController

		public bool ShowViewMore()
		{
			// For example, four lists gives true and three gives false.
			return Count() > ListsShownBeforeViewMore;
		}

		public string PreviousXmasListID()
		{
			return previousXmasListId;
		}

		#endregion
	}
}
