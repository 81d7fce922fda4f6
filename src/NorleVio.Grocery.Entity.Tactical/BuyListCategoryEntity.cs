using System;
using System.Collections.Generic;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One category of a seasonal buy list and its products.
	/// </summary>
	public class BuyListCategoryEntity
	{
		#region Properties

		public String Name { get; set; }
		public List<ProductEntity> Products { get; set; }

		#endregion

		#region Constructors

		public BuyListCategoryEntity()
		{
		}

		#endregion
	}
}
