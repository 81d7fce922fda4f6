/*
 * Identifies a collection point by its virtual store id together with the customer's postcode.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the address of a collection point.
	/// </summary>
	public class CollectionPointAddressCmdParamVO : DataCmdParamVO
	{
		#region Properties

		/// <summary>
		/// It is cased VirtualStoreId here but VirtualStoreID in CollectionSlotCmdParamVO, so the
		/// JSON keys differ.
		/// </summary>
		public String VirtualStoreId { get; set; }
		public String Postcode { get; set; }

		#endregion

		#region Constructors

		public CollectionPointAddressCmdParamVO()
		{
		}

		public CollectionPointAddressCmdParamVO(String virtualStoreId, String postcode)
		{
			VirtualStoreId = virtualStoreId;
			Postcode = postcode;
		}

		#endregion
	}
}
