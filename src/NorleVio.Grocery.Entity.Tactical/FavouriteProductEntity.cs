using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product of the customer's favourites (IsWhyNotTry marks a suggestion); the favourites cache's table.
	/// </summary>
	public class FavouriteProductEntity : ProductEntity
	{
		#region Constructors

		public FavouriteProductEntity()
		{
		}

		#endregion
	}
}
