/*
 * Fetches the customer's orders with the ListPendingOrders command and keeps them in two lists:
 * previous orders in the inherited entity list and pending orders in a list of its own. On a reply
 * with status 0, both lists are replaced with copies of the reply's lists and the provider becomes
 * idle. Any other status sets the error state and raises the error event.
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
	/// The customer's orders: the previous ones (the entity list) and those still to come.
	/// </summary>
	public class ListPendingOrders : EntityListProvider<PreviousOrderEntity>, IListPendingOrdersProvider
	{
		const string CommandName = "ListPendingOrders";

		List<PendingOrderEntity> pendingOrderList = new List<PendingOrderEntity>();

		public ListPendingOrders()
		{
		}

		#region IListPendingOrdersProvider

		public IEnumerable<PreviousOrderEntity> PreviousOrders()
		{
			return entityList;
		}

		public IEnumerable<PendingOrderEntity> PendingOrders()
		{
			return pendingOrderList;
		}

		#endregion

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ListPendingOrdersCmdParamVO();
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null reply is ignored, and the state and both lists stay as they were.
			if (response != null)
			{
				// Base handling runs first, before this class sets the state and the lists.
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					ListPendingOrdersCmdResponse responseVO = response.ResponseVO as ListPendingOrdersCmdResponse;
					// New lists are built, so enumerations handed out earlier go on seeing the old
					// orders.
					entityList = new List<PreviousOrderEntity>(responseVO.PreviousOrders);
					pendingOrderList = new List<PendingOrderEntity>(responseVO.PendingOrders);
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
