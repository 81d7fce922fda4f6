using System;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The products of one of the customer's orders, a page at a time, sorted and filtered; each product's Quantity
	/// is the quantity ordered.
	/// </summary>
	public class PreviousOrderProvider : SortFilterPagedProductProvider
	{
		const string CommandName = "PreviousOrder";

		string orderNumber;
		string orderReference;

		public PreviousOrderProvider(string orderNumber, string orderReference) : base(true)
		{
			this.orderNumber = orderNumber;
			this.orderReference = orderReference;
		}

		#region Provider

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			PreviousOrderCmdParamVO paramVO = new PreviousOrderCmdParamVO(orderNumber, orderReference);
			SetListParams(paramVO);
			return paramVO;
		}

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		#endregion
	}
}
