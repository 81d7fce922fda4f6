/*
 * Sends the ClubcardPoint command with a postcode and a clubcard number. On success it keeps the
 * response's ClubcardPoint as the provider's entity, then raises the update callback; on failure
 * it raises the error callback.
 */
using System;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// The points of a Clubcard and what they are worth; the back end answers 2275 when the postcode is not the card holder's.
	/// </summary>
	public class ClubcardPointProvider : EntityProvider<ClubcardPointEntity>
	{
		const string CommandName = "ClubcardPoint";

		string postcode;
		string clubcardNumber;

		public ClubcardPointProvider(string postcode, string clubcardNumber)
		{
			// Both values are sent exactly as given; nothing here trims or checks them.
			this.postcode = postcode;
			this.clubcardNumber = clubcardNumber;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ClubcardPointCmdParamVO(postcode, clubcardNumber);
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

				// Any nonzero code, such as the 2275 named above, goes to the error branch, and
				// the entity keeps its earlier value.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					// The entity is set before OnProviderUpdated, so listeners of that callback
					// already see the new points.
					ClubcardPointCmdResponse responseVO = response.ResponseVO as ClubcardPointCmdResponse;
					entity = responseVO.ClubcardPoint;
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
