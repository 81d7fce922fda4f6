using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Whether the collection slot was reserved.
	/// </summary>
	public class ReserveCollectionSlotCmdResponse : DataCmdResponseVO
	{
		#region Constructors

		public ReserveCollectionSlotCmdResponse()
		{
		}

		#endregion
	}
}
