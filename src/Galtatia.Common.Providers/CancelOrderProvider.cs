/*
 * Sends the CancelOrder command for one order number. The outcome comes back through the
 * provider's update callback or error callback, chosen by the response's status code.
 */
using System;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Cancels an order still to come.
	/// </summary>
	public class CancelOrderProvider : Provider
	{
		const string CommandName = "CancelOrder";

		string orderNumber;

		public CancelOrderProvider(string orderNumber)
		{
			this.orderNumber = orderNumber;
		}

		public string OrderNo
		{
			get { return orderNumber; }
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new CancelOrderCmdParamVO(orderNumber);
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null response is ignored, so the state is left as it was and no callback fires.
			if (response != null)
			{
				base.HandleCommandResponse(response);

				// Only status code 0 counts as success; any other code sets Error and raises the
				// error callback.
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
