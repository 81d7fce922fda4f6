using System;
using System.Collections.Generic;

namespace NorleVio.Grocery.RestResults.Tactical
{
	/// <summary>
	/// One node of the range tree (super department, department, aisle): Ranges holds its children, none for an aisle.
	/// </summary>
	public class RangeBase
	{
		#region Properties

		public String Id { get; set; }
		public String Name { get; set; }
		public List<RangeBase> Ranges { get; set; }

		#endregion

		#region Constructors

		public RangeBase()
		{
		}

		#endregion
	}
}
