/*
 * Sends the ListDeliveryAddresses command, which takes no arguments. On success it replaces the
 * provider's list with a copy of the response's addresses and raises the update callback; on a
 * nonzero status it raises the error callback.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The customer's delivery addresses.
	/// </summary>
	public class ListDeliveryAddressesProvider : EntityListProvider<DeliveryAddressEntity>
	{
		const string CommandName = "ListDeliveryAddresses";

		public ListDeliveryAddressesProvider()
		{
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			// The parameter object is built empty, because the command needs no input from this
			// provider.
			return new ListDeliveryAddressesCmdParamVO();
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			if (response != null)
			{
				base.HandleCommandResponse(response);

				// On a nonzero status the earlier list stays as it was, and only the error
				// callback fires.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					ListDeliveryAddressesCmdResponse responseVO = response.ResponseVO as ListDeliveryAddressesCmdResponse;
					// The list is rebuilt from the response on each success rather than added to.
					entityList = new List<DeliveryAddressEntity>(responseVO.DeliveryAddressList);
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
