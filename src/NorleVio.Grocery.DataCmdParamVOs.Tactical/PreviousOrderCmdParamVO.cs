using System;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for a page of the products of an order.
	/// </summary>
	public class PreviousOrderCmdParamVO : SortFilterProductListCmdParamVO
	{
		#region Properties

		public String OrderNumber { get; set; }
		public String OrderReference { get; set; }

		#endregion

		#region Constructors

		public PreviousOrderCmdParamVO()
		{
		}

		public PreviousOrderCmdParamVO(String orderNumber, String orderReference)
		{
			OrderNumber = orderNumber;
			OrderReference = orderReference;
		}

		#endregion
	}
}
