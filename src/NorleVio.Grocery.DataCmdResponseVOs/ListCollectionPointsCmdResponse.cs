using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The collection points near a postcode, nearest first.
	/// </summary>
	public class ListCollectionPointsCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public List<CollectionPointEntity> CollectionPointList { get; set; }

		#endregion

		#region Constructors

		public ListCollectionPointsCmdResponse()
		{
		}

		#endregion
	}
}
