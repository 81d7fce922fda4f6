/*
 * Asks the server to amend one order, identified by its number, through the
 * GroceryManagerAmendOrder command; it keeps no entity of its own. Every request asks for
 * surcharge messages. On status 0 those messages are handed to the surcharge controller before
 * state returns to Idle and listeners are notified. Other statuses set Error, and a null response
 * is ignored.
 */
using NorleVio.Core;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.ActionVOs;

using NorleVio.Grocery.Entity.Tactical;





using NorleVio.Grocery.RestResults.Tactical;

using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;

using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class AmendOrderProvider : Provider
	{
		const string CommandName = "GroceryManagerAmendOrder";

		string orderNumber;
		public string OrderNumber { get { return orderNumber; } }

		public AmendOrderProvider(string orderNumber) 
		{
			this.orderNumber = orderNumber;
		}

		#region implemented abstract members of Provider

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			return new AmendOrderCmdParamVO (orderNumber) {
                IsSurchargeMessageRequired = true
            };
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
					AmendOrderCmdResponse cmdResponse = response.ResponseVO as AmendOrderCmdResponse;
                    GroceryIOC.Resolve<ISurchargeController> ().UpdateSurchargeManager (cmdResponse.BasketSurchargeMsg,cmdResponse.BasketSurchargeHelpMsg); 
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
