using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Removes products from the customer's favourites: base product ids, comma separated.
	/// </summary>
	public class DeleteFavouriteCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String FavouritesBaseProductIds { get; set; }

		#endregion

		#region Constructors

		public DeleteFavouriteCmdParamVO()
		{
		}

		public DeleteFavouriteCmdParamVO(String favouritesBaseProductIds)
		{
			FavouritesBaseProductIds = favouritesBaseProductIds;
		}

		#endregion
	}
}
