using System;
using NorleVio.Grocery.RestResults.Tactical;

namespace NorleVio.Grocery.Entity.Template
{
	/// <summary>
	/// A department of the range tree.
	/// </summary>
	public class DepartmentEntity : RangeBase
	{
		#region Constructors

		public DepartmentEntity()
		{
		}

		#endregion
	}
}
