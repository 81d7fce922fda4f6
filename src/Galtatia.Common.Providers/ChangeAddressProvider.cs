/*
 * Sends the ChangeAddress command with one address id. It reports success or failure through the
 * provider callbacks, chosen by the response status code.
 */
using System;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers
{
	/// <summary>
	/// Makes one of the customer's addresses the delivery address; the answer is a ChangeDeliveryAddressCmdResponse.
	/// </summary>
	public class ChangeAddressProvider : Provider
	{
		const string CommandName = "ChangeAddress";

		string addressId;

		public ChangeAddressProvider(string addressId)
		{
			this.addressId = addressId;
		}

		/// <summary>
		/// The setter lets the id change after construction. The next CreateDataCmdParam reads
		/// whatever value is current at that point.
		/// </summary>
		public string AddrestId
		{
			get { return addressId; }
			set { addressId = value; }
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ChangeAddressCmdParamVO(addressId);
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			if (response != null)
			{
				// The base handling runs before the state is set here, so the state the base
				// leaves is overwritten by the branch below.
				base.HandleCommandResponse(response);

				// Status code 0 sets Idle and raises the update callback. Any other code sets
				// Error and raises the error callback.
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
