using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product of one offer; the offer products cache's table.
	/// </summary>
	public class ListProductsByOfferEntity : ProductEntity
	{
		#region Constructors

		public ListProductsByOfferEntity()
		{
		}

		#endregion
	}
}
