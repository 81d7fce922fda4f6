using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product with its details, as the product page reads it: ExtendedInfoUrl is the page of its extended information.
	/// </summary>
	public class ProductDetailEntity : ProductEntity
	{
		#region Properties

		public String ExtendedInfoUrl { get; set; }

		#endregion

		#region Constructors

		public ProductDetailEntity()
		{
		}

		#endregion
	}
}
