/*
 * Sends the ListCollectionPoints command, with or without a postcode. On success it replaces the
 * provider's list with a copy of the response's collection points and raises the update callback;
 * any other status raises the error callback.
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
	/// The collection points near a postcode, nearest first; without a postcode, near the customer's delivery address.
	/// </summary>
	public class ListCollectionPointsProvider : EntityListProvider<CollectionPointEntity>
	{
		const string CommandName = "ListCollectionPoints";

		/// <summary>
		/// Starts as an empty string, so the parameterless constructor sends an empty postcode
		/// rather than null.
		/// </summary>
		string postcode = string.Empty;

		public ListCollectionPointsProvider()
		{
		}

		public ListCollectionPointsProvider(string postcode)
		{
			// Passing null here replaces the empty default, and null is then sent as the postcode.
			this.postcode = postcode;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ListCollectionPointsCmdParamVO(postcode);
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

				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					ListCollectionPointsCmdResponse responseVO = response.ResponseVO as ListCollectionPointsCmdResponse;
					// A new list is built from the response's points, so the provider holds its
					// own list object and replaces any list from an earlier call.
					entityList = new List<CollectionPointEntity>(responseVO.CollectionPointList);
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
