/*
 * Returns one CollectionPointEntity, whereas ListCollectionPointsCmdResponse returns a list of
 * them.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The collection point with its address.
	/// </summary>
	public class CollectionPointAddressCmdResponse : DataCmdResponseVO
	{
		#region Properties

		/// <summary>
		/// Null until set; the constructor takes no arguments, so the command assigns it
		/// afterwards.
		/// </summary>
		public CollectionPointEntity CollectionPoint { get; set; }

		#endregion

		#region Constructors

		public CollectionPointAddressCmdResponse()
		{
		}

		#endregion
	}
}
