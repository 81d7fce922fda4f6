using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the collection slots of one week (0 to 3) at a collection point.
	/// </summary>
	public class CollectionSlotCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String VirtualStoreID { get; set; }
		public String Postcode { get; set; }
		public int WeekNumber { get; set; }
		public bool IsDateFormattingRequired { get; set; }

		#endregion

		#region Constructors

		public CollectionSlotCmdParamVO()
		{
		}

		public CollectionSlotCmdParamVO(String virtualStoreId, String postcode)
		{
			VirtualStoreID = virtualStoreId;
			Postcode = postcode;
		}

		#endregion
	}
}
