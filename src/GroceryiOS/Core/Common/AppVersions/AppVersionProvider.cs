/*
 * Fetches the app version record for one application and platform name pair by sending the
 * GroceryManagerGetAppVersion command. The two names given to the constructor go into every
 * command parameter built. On status 0 the response's GetAppVersion becomes the entity before
 * listeners are notified; any other status sets Error and raises the error event, and a null
 * response is ignored.
 */
using NorleVio.Core;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.ActionVOs;

using NorleVio.Common.Entity.Tactical;
using NorleVio.Common.DataCmdParamVOs.Tactical;
using NorleVio.Common.DataCmdResponseVOs;


using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class AppVersionProvider : EntityProvider<GetAppVersionEntity>
	{
		const string CommandName = "GroceryManagerGetAppVersion";

		string applicationName;
		string platformName;

		public AppVersionProvider (string applicationName, string platformName) 
		{
			this.applicationName = applicationName;
			this.platformName = platformName;
		}

		#region implemented abstract members of Provider
		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			return new GetAppVersionCmdParamVO (applicationName, platformName);
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) 
			{
				base.HandleCommandResponse (response);
				if (response.ResponseVO.StatusCode == 0) 
				{
					state = ProviderState.Idle;
					GetAppVersionCmdResponse cmdResponse = response.ResponseVO as GetAppVersionCmdResponse;
					entity = cmdResponse.GetAppVersion;  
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
