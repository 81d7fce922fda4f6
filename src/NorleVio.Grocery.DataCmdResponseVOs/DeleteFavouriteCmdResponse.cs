using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Whether the products were removed from the favourites.
	/// </summary>
	public class DeleteFavouriteCmdResponse : DataCmdResponseVO
	{
		#region Constructors

		public DeleteFavouriteCmdResponse()
		{
		}

		#endregion
	}
}
