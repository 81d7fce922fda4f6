/*
 * Sends the DeleteFavourite command with one comma-separated string of base product ids. It
 * reports the outcome through the update or error callback, chosen by the status code.
 */
using System;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Removes products from the customer's favourites: their base product ids, comma separated.
	/// </summary>
	public class DeleteFavouriteProvider : Provider
	{
		const string CommandName = "DeleteFavourite";

		string favouritesBaseProductIds;

		public DeleteFavouriteProvider(string favouritesBaseProductIds)
		{
			// The string is passed on unchanged, so joining the ids with commas is left to the
			// caller.
			this.favouritesBaseProductIds = favouritesBaseProductIds;
		}

		public string FavouritesBaseProductIds
		{
			get { return favouritesBaseProductIds; }
			// The setter lets the ids change after construction, and the next command built uses
			// the current value.
			set { favouritesBaseProductIds = value; }
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new DeleteFavouriteCmdParamVO(favouritesBaseProductIds);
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

				// Only status 0 is success and leads to Idle and OnProviderUpdated; any other
				// status leads to Error and OnProviderUpdateError.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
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
