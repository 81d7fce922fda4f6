using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product of a special offers menu; the special offer products cache's table.
	/// </summary>
	public class ProductBySpecialOffersEntity : ProductEntity
	{
		#region Constructors

		public ProductBySpecialOffersEntity()
		{
		}

		#endregion
	}
}
