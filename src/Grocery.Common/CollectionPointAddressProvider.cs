/*
 * Fetches one collection point's address for a virtual store id and postcode given at
 * construction, through the EntityProvider base. The base asks this class for the command name and
 * parameters, and sends the response to HandleCommandResponse. That method sets the provider state
 * and entity and raises the updated or error event.
 */
using System;
using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The address of a collection point.
	/// </summary>
	public class CollectionPointAddressProvider : EntityProvider<CollectionPointEntity>
	{
		const string CommandName = "CollectionPointAddress";

		string virtualStoreId;
		string postcode;

		public CollectionPointAddressProvider(string virtualStoreId, string postcode)
		{
			this.virtualStoreId = virtualStoreId;
			this.postcode = postcode;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new CollectionPointAddressCmdParamVO(virtualStoreId, postcode);
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null response is ignored: the state, the entity and the events are left untouched.
			if (response != null)
			{
				// The base handling runs before this class sets the state and entity.
				base.HandleCommandResponse(response);

				// Status 0 stores the response's CollectionPoint as the entity and returns the
				// provider to Idle. Any other code sets Error and raises the error event, leaving
				// the previous entity in place.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					CollectionPointAddressCmdResponse responseVO = response.ResponseVO as CollectionPointAddressCmdResponse;
					entity = responseVO.CollectionPoint;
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
