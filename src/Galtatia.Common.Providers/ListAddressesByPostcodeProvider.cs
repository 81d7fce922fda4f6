/*
 * Sends the ListAddressesByPostcode command for one postcode. On success it stores the whole API
 * result, not a single address, as the entity and raises the update callback; on failure it raises
 * the error callback.
 */
using System;
using NorleVio.Grocery.RestResults.Tactical;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The addresses of a postcode: its town, house names and property types.
	/// </summary>
	public class ListAddressesByPostcodeProvider : EntityProvider<ListAddressesByPostcodeResult>
	{
		const string CommandName = "ListAddressesByPostcode";

		string postcode;

		public ListAddressesByPostcodeProvider(string postcode)
		{
			// The postcode is passed on as given; Validator.IsPostcode is not applied here.
			this.postcode = postcode;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ListAddressesByPostcodeCmdParamVO(postcode);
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

				// On a nonzero status the earlier entity, if any, is left in place.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					ListAddressesByPostcodeCmdResponse responseVO = response.ResponseVO as ListAddressesByPostcodeCmdResponse;
					// The entity is set before OnProviderUpdated, so listeners read the new result
					// inside that callback.
					entity = responseVO.ListAddressesByPostcodeApiResult;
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
