using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a seasonal buy list: its details and its products by category.
	/// </summary>
	public class BuyListCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String BuyListId { get; set; }

		#endregion

		#region Constructors

		public BuyListCmdParamVO()
		{
		}

		public BuyListCmdParamVO(String buyListId)
		{
			BuyListId = buyListId;
		}

		#endregion
	}
}
