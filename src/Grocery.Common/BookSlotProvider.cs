/*
 * Reserves one slot through the Provider base. One of the two Initialise methods must be called
 * before the command is built, since CreateDataCmdParam reads slot.SlotId. That choice then fixes
 * both the command parameters and the action name. The reply sets the provider's state and raises
 * the success or error event.
 */
using System;
using Galtatia.Common.Providers;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// Reserves the delivery or collection slot it was initialised with.
	/// </summary>
	public class BookSlotProvider : Provider, IBookSlotProvider
	{
		const string ReserveDeliverySlotActionName = "SlotManagerReserveDeliverySlot";
		const string ReserveCollectionSlotActionName = "SlotManagerReserveCollectionSlot";

		Slot slot;
		bool collectionSlot;
		string slotTypeId;
		string virtualStoreId;
		string postcode;

		public BookSlotProvider()
		{
		}

		#region IBookSlotProvider

		public void InitialiseWithDeliverySlot(Slot slot, string slotTypeId)
		{
			this.slot = slot;
			this.slotTypeId = slotTypeId;
			// Clearing the flag switches a reused provider back to delivery; the collection fields
			// keep their old values but are no longer read.
			collectionSlot = false;
		}

		public void InitialiseWithCollectionSlot(Slot slot, string virtualStoreId, string postcode)
		{
			this.slot = slot;
			this.virtualStoreId = virtualStoreId;
			this.postcode = postcode;
			collectionSlot = true;
		}

		#endregion

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			if (collectionSlot)
			{
				return new ReserveCollectionSlotCmdParamVO(slot.SlotId, virtualStoreId, postcode);
			}

			return new ReserveDeliverySlotCmdParamVO(slot.SlotId, slotTypeId);
		}

		protected override string ActionNameForCommand()
		{
			return collectionSlot ? ReserveCollectionSlotActionName : ReserveDeliverySlotActionName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null response is ignored: no state change and no event.
			if (response != null)
			{
				base.HandleCommandResponse(response);

				// Status 0 counts as success; any other code sets Error and passes the same
				// response to the error event.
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
