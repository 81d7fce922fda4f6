/*
 * Fetches the special offers menu and keeps its items for MenuItems. The overrides give the base
 * provider the command name and empty parameters. HandleCommandResponse reads the reply: status 0
 * copies the reply's items into entityList, sets the state Idle and raises the updated event, and
 * any other status sets Error and raises the error event.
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
	/// The items of the special offers menu.
	/// </summary>
	public class OffersMenuProvider : EntityListProvider<ListSpecialOffersMenuEntity>, IOffersMenuProvider
	{
		const string CommandName = "ListSpecialOffersMenu";

		public OffersMenuProvider()
		{
		}

		#region IOffersMenuProvider

		public List<ListSpecialOffersMenuEntity> MenuItems()
		{
			// Returns the field itself, not a copy. A successful reply replaces it with a new
			// list, so a caller holding the old list keeps the old items.
			return entityList;
		}

		#endregion

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ListSpecialOffersMenuCmdParamVO();
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null reply changes nothing: state and list stay as they were.
			if (response != null)
			{
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					ListSpecialOffersMenuCmdResponse responseVO = response.ResponseVO as ListSpecialOffersMenuCmdResponse;
					entityList = new List<ListSpecialOffersMenuEntity>(responseVO.ListSpecialOffersMenuList);
					OnProviderUpdated(response);
				}
				else
				{
					state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
			}
		}

		#endregion
	}
}
