using System;
using NorleVio.Grocery.RestResults.Tactical;

namespace NorleVio.Grocery.Entity.Template
{
	/// <summary>
	/// An aisle of the range tree.
	/// </summary>
	public class AisleEntity : RangeBase
	{
		#region Constructors

		public AisleEntity()
		{
		}

		#endregion
	}
}
