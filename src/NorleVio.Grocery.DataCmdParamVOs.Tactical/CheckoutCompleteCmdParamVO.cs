using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Tells that the checkout finished: the basket and the held slot become an order (or the amended order is updated).
	/// </summary>
	public class CheckoutCompleteCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public bool AmendCoupons { get; set; }

		#endregion

		#region Constructors

		public CheckoutCompleteCmdParamVO()
		{
		}

		public CheckoutCompleteCmdParamVO(bool amendCoupons)
		{
			AmendCoupons = amendCoupons;
		}

		#endregion
	}
}
