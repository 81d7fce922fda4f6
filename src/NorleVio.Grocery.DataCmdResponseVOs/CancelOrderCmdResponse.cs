/*
 * Declares no properties of its own, so whatever it reports comes from the DataCmdResponseVO
 * members it inherits.
 */
using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Whether the order was cancelled.
	/// </summary>
	public class CancelOrderCmdResponse : DataCmdResponseVO
	{
		#region Constructors

		public CancelOrderCmdResponse()
		{
		}

		#endregion
	}
}
