using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The address now in use: whether a collection point serves it.
	/// </summary>
	public class ChangeDeliveryAddressCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public String ClickAndCollectAvailable { get; set; }

		#endregion

		#region Constructors

		public ChangeDeliveryAddressCmdResponse()
		{
		}

		#endregion
	}
}
