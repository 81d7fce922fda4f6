/*
 * Bundles the three values a collection slot reservation needs; the full constructor fills all of
 * them at once, the empty one leaves each null.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reserves a collection slot at a collection point.
	/// </summary>
	public class ReserveCollectionSlotCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String SlotId { get; set; }
		public String VirtualStoreId { get; set; }
		public String Postcode { get; set; }

		#endregion

		#region Constructors

		public ReserveCollectionSlotCmdParamVO()
		{
		}

		/// <summary>
		/// Arguments go in the order slot, virtual store, postcode, and none of them is checked.
		/// </summary>
		public ReserveCollectionSlotCmdParamVO(String slotId, String virtualStoreId, String postcode)
		{
			SlotId = slotId;
			VirtualStoreId = virtualStoreId;
			Postcode = postcode;
		}

		#endregion
	}
}
