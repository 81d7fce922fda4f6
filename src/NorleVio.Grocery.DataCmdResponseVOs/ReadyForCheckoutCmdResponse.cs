/*
 * Reply to the check made before checkout, adding two flags to the DataCmdResponseVO base.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Whether the basket can go to checkout.
	/// </summary>
	public class ReadyForCheckoutCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Both flags stay false, the C# default, until the command sets them.
		/// </summary>
		public bool IsSlotBooked { get; set; }
		public bool IsBasketEmpty { get; set; }

		#endregion

		#region Constructors

		public ReadyForCheckoutCmdResponse()
		{
		}

		#endregion
	}
}
