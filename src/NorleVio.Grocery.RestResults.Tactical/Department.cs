using System;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// A super department: a top node of the range tree.
	/// </summary>
	public class Department : RangeBase
	{
		#region Constructors

		public Department()
		{
		}

		#endregion
	}
}
