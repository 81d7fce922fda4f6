using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product the customer usually buys; the usuals cache's table.
	/// </summary>
	public class UsualProductEntity : ProductEntity
	{
		#region Constructors

		/// <summary>
		/// Declares no members of its own beyond ProductEntity's.
		/// </summary>
		public UsualProductEntity()
		{
		}

		#endregion
	}
}
